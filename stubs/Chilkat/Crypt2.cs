// Stand-in for Chilkat.Crypt2 of the Chilkat .NET library (not served by NuGet): only the string decoding callers use.
// Written from the callers' use; the decoders are the served MimeKit's, the charsets .NET's.
using System;
using System.Text;
using MimeKit.Encodings;

namespace Chilkat
{
    public class Crypt2
    {
        /// <summary>
        /// The library's licence call. No licence is held for it here, so it always answers false.
        /// </summary>
        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        /// <summary>
        /// Decodes text in the encoding ("base64" or "quoted-printable") and reads the bytes in the charset.
        /// Returns an empty string for another encoding, an unknown charset or text that does not decode.
        /// </summary>
        public string DecodeString(string encodedText, string charset, string encoding)
        {
            IMimeDecoder decoder;
            switch ((encoding ?? string.Empty).ToLowerInvariant())
            {
                case "base64":
                    decoder = new Base64Decoder();
                    break;
                case "quoted-printable":
                    decoder = new QuotedPrintableDecoder();
                    break;
                default:
                    return string.Empty;
            }

            try
            {
                Encoding textEncoding = Encoding.GetEncoding(charset);
                byte[] input = Encoding.ASCII.GetBytes(encodedText ?? string.Empty);
                byte[] output = new byte[decoder.EstimateOutputLength(input.Length)];
                int length = decoder.Decode(input, 0, input.Length, output);
                return textEncoding.GetString(output, 0, length);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
