using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EncoreUtils
{
    /// <summary>
    /// Encrypts the passwords and ids the product stores: AES-256 in CBC mode with a fresh random
    /// IV, then an HMAC-SHA256 over IV and cipher text; the result is base64 of IV | cipher | MAC.
    /// Values kept in the user database and job files (bUserDatabase) use a key of their own.
    /// </summary>
    public class H2OEncryptor
    {
        private const string KEY_PHRASE = "EncoreUtils.H2OEncryptor";
        private const int KEY_ITERATIONS = 10000;
        private const int IV_LENGTH = 16;
        private const int MAC_LENGTH = 32;
        private static readonly byte[] m_abyApplicationKeys = DeriveKeys("application");
        private static readonly byte[] m_abyUserDatabaseKeys = DeriveKeys("user database");

        public string EncryptString(string strPlain, bool bUserDatabase = false)
        {
            byte[] abyKeys = bUserDatabase ? m_abyUserDatabaseKeys : m_abyApplicationKeys;
            using (Aes aes = Aes.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                aes.Key = SubArray(abyKeys, 0, 32);
                aes.GenerateIV();
                ms.Write(aes.IV, 0, IV_LENGTH);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] abyPlain = Encoding.UTF8.GetBytes(strPlain);
                    byte[] abyCipher = encryptor.TransformFinalBlock(abyPlain, 0, abyPlain.Length);
                    ms.Write(abyCipher, 0, abyCipher.Length);
                }
                byte[] abyMac = ComputeMac(abyKeys, ms.ToArray());
                ms.Write(abyMac, 0, MAC_LENGTH);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Throws CryptographicException when the text was not made by EncryptString with the same
        /// flag or has been altered. An empty text gives an empty string.
        /// </summary>
        public string DecryptString(string strEncrypted, bool bUserDatabase = false)
        {
            if (string.IsNullOrEmpty(strEncrypted))
            {
                return string.Empty;
            }
            byte[] abyKeys = bUserDatabase ? m_abyUserDatabaseKeys : m_abyApplicationKeys;
            byte[] abyData = Convert.FromBase64String(strEncrypted);
            if (abyData.Length < IV_LENGTH + 16 + MAC_LENGTH)
            {
                throw new CryptographicException("Encrypted text is too short");
            }
            int iSigned = abyData.Length - MAC_LENGTH;
            byte[] abyMac = ComputeMac(abyKeys, SubArray(abyData, 0, iSigned));
            int iDifference = 0;
            for (int i = 0; i < MAC_LENGTH; i++)
            {
                iDifference |= abyMac[i] ^ abyData[iSigned + i];
            }
            if (iDifference != 0)
            {
                throw new CryptographicException("Encrypted text failed its check");
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = SubArray(abyKeys, 0, 32);
                aes.IV = SubArray(abyData, 0, IV_LENGTH);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] abyPlain = decryptor.TransformFinalBlock(abyData, IV_LENGTH, iSigned - IV_LENGTH);
                    return Encoding.UTF8.GetString(abyPlain);
                }
            }
        }

        /// <summary>
        /// An encrypted form of a mailbox id, used as a session id.
        /// </summary>
        public string EncryptID(int iID)
        {
            return EncryptString(iID.ToString(CultureInfo.InvariantCulture));
        }

        private static byte[] DeriveKeys(string strPurpose)
        {
            // 32 bytes of AES key followed by 32 bytes of MAC key.
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(KEY_PHRASE, Encoding.UTF8.GetBytes("H2O " + strPurpose), KEY_ITERATIONS))
            {
                return derive.GetBytes(64);
            }
        }

        private static byte[] ComputeMac(byte[] abyKeys, byte[] abyData)
        {
            using (HMACSHA256 hmac = new HMACSHA256(SubArray(abyKeys, 32, 32)))
            {
                return hmac.ComputeHash(abyData);
            }
        }

        private static byte[] SubArray(byte[] abySource, int iOffset, int iLength)
        {
            byte[] abyResult = new byte[iLength];
            Buffer.BlockCopy(abySource, iOffset, abyResult, 0, iLength);
            return abyResult;
        }
    }
}
