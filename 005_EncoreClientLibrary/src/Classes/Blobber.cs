/*
 * Packs a domain, user name and password into one AES-encrypted Base64 string and unpacks it
 * again. Both methods use the same two built-in constants as key and IV. They report failure
 * through the bool in the returned tuple instead of throwing.
 */
using EncoreUtils;
using System;
using System.IO;
using System.Security.Cryptography;

namespace EncoreClientLibrary.Classes
{
    public static class Blobber
    {
        #region Constants

        /// <summary>
        /// These are the Base64 key and IV shared by both methods. Changing either one makes
        /// existing blobs undecryptable.
        /// </summary>
        const string RAW1 = "0kgFpGNaYRGIsJeNzGi2gGYFuYzxxUmtnOMutsWsdcM=";
        const string RAW2 = "JI1Hjxp5Ht6MCPIRG67eVA==";

        #endregion

        public static (bool, string) EncryptBlob(string domain, string username, string password)
        {
            bool result = false;
            string encryptedString = String.Empty;
            try
            {
                // Each field is Base64-encoded so it cannot contain the ':' separator. The fresh
                // GUID in front makes two blobs of the same credentials differ.
                string StringToEncrypt = $"{Guid.NewGuid()}:{domain.ConvertToBase64()}:{username.ConvertToBase64()}:{password.ConvertToBase64()}";

                byte[] encrypted;

                using (var cipher = new AesCryptoServiceProvider())
                {
                    using (var encryptor = cipher.CreateEncryptor(Convert.FromBase64String(RAW1), Convert.FromBase64String(RAW2)))
                    {
                        using (var msEncrypt = new MemoryStream())
                        {
                            using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                            {
                                using (var swEncrypt = new StreamWriter(csEncrypt))
                                {
                                    swEncrypt.Write(StringToEncrypt);
                                }

                                // The ciphertext is read only after the StreamWriter is disposed,
                                // because disposing it closes the CryptoStream and writes the
                                // final padded block.
                                encrypted = msEncrypt.ToArray();
                                result = true;
                            }
                        }
                    }
                }

                if (result)
                {
                    encryptedString = Convert.ToBase64String(encrypted);
                }
            }
            catch
            {

            }

            // Any exception leaves the result as false with an empty string.
            return (result, encryptedString);
        }

        public static (bool, string, string, string) DecryptBlob(string blob)
        {
            bool result = false;
            string domain = String.Empty;
            string username = String.Empty;
            string password = String.Empty;
            try
            {
                string decryptedString;

                using (var cipher = new AesCryptoServiceProvider())
                {
                    using (var decryptor = cipher.CreateDecryptor(Convert.FromBase64String(RAW1), Convert.FromBase64String(RAW2)))
                    {
                        using (var msDecrypt = new MemoryStream(Convert.FromBase64String(blob)))
                        {
                            using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                            {
                                using (var srDecrypt = new StreamReader(csDecrypt))
                                {
                                    decryptedString = srDecrypt.ReadToEnd();
                                    result = true;
                                }
                            }
                        }
                    }
                }

                if (result)
                {
                    // Exactly four parts are expected, and the GUID in part 0 is ignored. Any
                    // other count returns false with empty fields, and so does a blob that cannot
                    // be decrypted or is not valid Base64, through the catch.
                    var dparts = decryptedString.Split(':');
                    if (dparts.Length == 4)
                    {
                        domain = dparts[1].ConvertFromBase64();
                        username = dparts[2].ConvertFromBase64();
                        password = dparts[3].ConvertFromBase64();
                    }
                    else
                    {
                        result = false;
                    }

                }
            }
            catch
            {

            }

            return (result, domain, username, password);
        }
    }
}
