/*
 * Derives numeric codes of up to seven digits for a challenge-response exchange. GenerateChallenge
 * mixes the current UTC ticks into its input, so each call differs. GenerateResponse hashes
 * username, the challenge zero-padded to seven digits and account, so both sides with the same
 * three values get the same number.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace EncoreClientLibrary.Classes
{
    public static class HashHelper
    {
        private const ulong OutputMaxValue = 9999999; // ensure only 7 digits
        private const ulong GeneratedMaxValue = 0xffffff;

        public static int GenerateChallenge(string account, string username)
        {
            return GenerateHash(string.Format("{0}-{1}-{2}", account, DateTime.UtcNow.Ticks, username));
        }

        public static int GenerateResponse(string account, string username, int challenge)
        {
            return GenerateHash(string.Format("{0}-{1,0:D7}-{2}", username, challenge, account));
        }

        private static int GenerateHash(string toHash)
        {
            SHA256 sha = SHA256.Create();
            byte[] hashedBytes = System.Text.Encoding.UTF8.GetBytes(toHash);

            // Takes the first 8 hash bytes as a ulong, keeps the low 24 bits (0 to 16777215) and
            // scales them to 0..9999999; 8388608 gives 4999999. The product stays far below the
            // ulong range.
            ulong returnValue = BitConverter.ToUInt64(sha.ComputeHash(hashedBytes), 0) & GeneratedMaxValue;
            returnValue = returnValue * OutputMaxValue / GeneratedMaxValue;
            return (int)returnValue;
        }
    }
}
