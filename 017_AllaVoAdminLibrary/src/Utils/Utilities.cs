/*
 * Converts between text and Base64 through ASCII bytes, so only 7-bit characters survive a round
 * trip.
 */
using System;
using System.Text;

namespace AllaVoAdminLibrary.Utils
{
    public class Utilities
    {
        public static string EncodeToBase64(string toEncode)
        {
            // ASCII encodes each character outside 0 to 127 as '?', for example "Hi" becomes bytes
            // 0x48 0x69, giving "SGk=".
            byte[] encodedBytes = Encoding.ASCII.GetBytes(toEncode);
            string encodedString = Convert.ToBase64String(encodedBytes);
            return encodedString;
        }

        public static string DecodeFromBase64(string encodedData)
        {
            // This throws FormatException when the input is not valid Base64.
            byte[] encodedDataAsBytes = Convert.FromBase64String(encodedData);
            string returnValue = Encoding.ASCII.GetString(encodedDataAsBytes);
            return returnValue;
        }
    }

}
