using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EncoreUtils
{
    /// <summary>
    /// String and folder extensions shared by the libraries.
    /// </summary>
    public static class ClassExtensions
    {
        /// <summary>
        /// Base64 of the UTF-8 bytes of the text.
        /// </summary>
        public static string ConvertToBase64(this string strText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(strText));
        }

        /// <summary>
        /// Decodes base64 into UTF-8 text.
        /// </summary>
        public static string ConvertFromBase64(this string strBase64)
        {
            return ConvertFromBase64(strBase64, Encoding.UTF8.WebName);
        }

        /// <summary>
        /// Decodes base64 into text of the named character set (as in an RFC 2047 "B" word).
        /// </summary>
        public static string ConvertFromBase64(this string strBase64, string strCharset)
        {
            return Encoding.GetEncoding(strCharset).GetString(Convert.FromBase64String(strBase64));
        }

        public static string EscapeXML(this string strText)
        {
            return strText.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        public static string UnescapeXML(this string strText)
        {
            return strText.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }

        public static bool EqualsIgnoreCase(this string strText, string strOther)
        {
            return string.Equals(strText, strOther, StringComparison.OrdinalIgnoreCase);
        }

        public static bool StartsWithIgnoreCase(this string strText, string strStart)
        {
            return strText.StartsWith(strStart, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The files matching the pattern, oldest write first.
        /// </summary>
        public static IEnumerable<FileInfo> GetFilesOrderByLastWrite(this DirectoryInfo diFolder, string strPattern)
        {
            return diFolder.GetFiles(strPattern).OrderBy(fi => fi.LastWriteTimeUtc);
        }
    }
}
