using Ixmeren.TraceLib;
using System;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// A simple Fowler/Noll/Vo hash implementation to validate IPs
    /// Hashed values can only ever be validated and verified, never extracted from a hash value
    /// </summary>
    public static class FNVHelper
    {

        private const string JOURNALING_OFFSET_BASE = "14701473819929688401";
        private const string JOURNALING_PRIME = "1099511628427";

        private const string TEMPORARY_OFFSET_BASE = "13782245376815728871";
        private const string TEMPORARY_PRIME = "1191522628697";

        /// <summary>
        /// Generate a FNV hash of a string using a specific base offset and prime
        /// </summary>
        private static string FNVHash(string toHash, string offsetBase, string prime)
        {
            ulong uHashValue = ulong.Parse(offsetBase);

            // Characters are hashed from last to first: for "ab", 'b' is mixed in before 'a'.
            // ulong multiplication wraps modulo 2^64.
            int length = toHash.Length;

            for (int i = 1; i <= length; ++i)
            {
                char chByte = toHash[length - i];

                uHashValue = uHashValue ^ chByte;

                uHashValue *= ulong.Parse(prime);
            }

            // Uppercase hex with no leading zeros. The Validate methods compare by exact string,
            // so a stored key must use this same format.
            return uHashValue.ToString("X");
        }

        /// <summary>
        /// Create an FNV hash for a hidden (stealth-mode) journaling endpoint
        /// </summary>
        public static string CreateJournalingKey(string toHash)
        {
            return FNVHash(toHash, JOURNALING_OFFSET_BASE, JOURNALING_PRIME);
        }

        /// <summary>
        /// Validate a hashed IP for a hidden (stealth-mode) journaling endpoint
        /// </summary>
        public static bool ValidateJournalingKey(string toHash, string hashValue)
        {
            bool bValid = false;
            // A null input throws inside the hash. That exception is logged and the method returns
            // false.
            try
            {
                if (CreateJournalingKey(toHash) == hashValue)
                {
                    bValid = true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("ValidateJournalingKey", ex);
            }
            return bValid;
        }


        /// <summary>
        /// Create an FNV hash for the temporary accounts service
        /// </summary>
        public static string CreateTemporaryAccountsKey(string toHash)
        {
            return FNVHash(toHash, TEMPORARY_OFFSET_BASE, TEMPORARY_PRIME);
        }

        /// <summary>
        /// Validate a hashed value for the temporary accounts service
        /// </summary>
        public static bool ValidateTemporaryAccountsKey(string toHash, string hashValue)
        {
            bool bValid = false;
            // As with journaling keys, a null input is logged and the method returns false.
            try
            {
                if (CreateTemporaryAccountsKey(toHash) == hashValue)
                {
                    bValid = true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("ValidateTemporaryAccountsKey", ex);
            }
            return bValid;
        }

    }
}
