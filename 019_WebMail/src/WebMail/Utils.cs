using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace WebMail
{
	public static class Constants
	{
		/// <summary>
		/// The earliest date the site stores.
		/// </summary>
		public static readonly DateTime MinDate = new DateTime(1753, 1, 1);
	}

	public static class Utils
	{
		/// <summary>
		/// Text made safe to stand inside a JavaScript string in single or double quotes.
		/// </summary>
		public static string EncodeJsSaveString(string text)
		{
			if (text == null)
			{
				return string.Empty;
			}
			return text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("</", "<\\/");
		}

		/// <summary>
		/// Lower-case hex MD5 of the UTF-8 text.
		/// </summary>
		public static string GetMD5DigestHexString(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
			}
		}

		/// <summary>
		/// A password as it may travel (auto-login cookie): Base64 of its UTF-8 bytes.
		/// </summary>
		public static string EncodePassword(string password)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(password ?? string.Empty));
		}

		/// <summary>
		/// Text read from the database; the site stores text as it is, so it comes back unchanged (null as empty).
		/// </summary>
		public static string ConvertFromDBString(Account acct, string text)
		{
			return text ?? string.Empty;
		}

		public static string EncodeHtml(string text)
		{
			return HttpUtility.HtmlEncode(text ?? string.Empty);
		}

		public static string DecodeHtml(string text)
		{
			return HttpUtility.HtmlDecode(text ?? string.Empty);
		}
	}

	/// <summary>
	/// Checks a login form field; on failure ErrorMessage names the resource string to show.
	/// </summary>
	public static class Validation
	{
		public enum ValidationTask
		{
			Email,
			Password
		}

		[ThreadStatic]
		private static string _errorMessage;

		[ThreadStatic]
		private static string _corrected;

		public static string ErrorMessage
		{
			get { return _errorMessage; }
		}

		/// <summary>
		/// The checked value, trimmed.
		/// </summary>
		public static string Corrected
		{
			get { return _corrected; }
		}

		public static bool CheckIt(ValidationTask task, string value)
		{
			_corrected = (value ?? string.Empty).Trim();
			_errorMessage = string.Empty;
			switch (task)
			{
				case ValidationTask.Email:
					if (_corrected.Length == 0)
					{
						_errorMessage = "WarningEmailFieldBlank";
						return false;
					}
					int at = _corrected.IndexOf('@');
					if (at <= 0 || at != _corrected.LastIndexOf('@') || at == _corrected.Length - 1 || _corrected.IndexOfAny(new char[] { ' ', '<', '>', ',', ';', '"' }) >= 0)
					{
						_errorMessage = "WarningCorrectEmail";
						return false;
					}
					return true;
				default:
					if ((value ?? string.Empty).Length == 0)
					{
						_errorMessage = "WarningPassBlank";
						return false;
					}
					return true;
			}
		}
	}
}
