// Stand-in for MicroCHAP (MicroCHAP.SignatureService), which no registry serves: only the members
// Ixmeren.PacketStore calls. The signature is an HMAC-SHA256 over the challenge and the URL.
using System.Security.Cryptography;
using System.Text;

namespace MicroCHAP
{
    public class SignatureService
    {
        private readonly byte[] _secret;

        /// <summary>
        /// A null secret signs with an empty key, as a client made without a secret does.
        /// </summary>
        public SignatureService(string secret)
        {
            _secret = Encoding.UTF8.GetBytes(secret ?? string.Empty);
        }

        /// <summary>
        /// Gives the lower-case hex HMAC-SHA256 of the challenge followed by the URL, keyed with the secret,
        /// so the store can recompute it from the nonce and the URL it was called on.
        /// </summary>
        public string CreateSignature(string challenge, string url)
        {
            using (var hmac = new HMACSHA256(_secret))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(challenge + url));
                var signature = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    signature.Append(b.ToString("x2"));
                }
                return signature.ToString();
            }
        }
    }
}
