using SimpleImpersonation;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Turns the stored NetworkCredentials setting (a Blobber blob) into credentials for network
    /// shares.
    /// </summary>
    public static class NetworkHelper
    {
        /// <summary>
        /// Null when no credentials are stored or the blob cannot be read.
        /// </summary>
        public static UserCredentials GetCredentials(string networkCredentials)
        {
            if (string.IsNullOrEmpty(networkCredentials))
            {
                return null;
            }

            var (result, domain, username, password) = Blobber.DecryptBlob(networkCredentials);

            return result ? new UserCredentials(domain, username, password) : null;
        }
    }
}
