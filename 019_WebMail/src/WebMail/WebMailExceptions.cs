using System;
using System.Runtime.Serialization;

namespace WebMail
{
	[Serializable]
	public class WebMailException : Exception
	{
		public WebMailException()
		{
		}

		public WebMailException(string message)
			: base(message)
		{
		}

		public WebMailException(string message, Exception inner)
			: base(message, inner)
		{
		}

		/// <summary>
		/// With a null inner, the message is the "WebMailException" resource string.
		/// </summary>
		public WebMailException(Exception inner)
			: base((inner != null) ? inner.Message : new WebmailResourceManagerCreator().CreateResourceManager().GetString("WebMailException"), inner)
		{
		}

		protected WebMailException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// A database the site works on failed.
	/// </summary>
	[Serializable]
	public class WebMailDatabaseException : WebMailException
	{
		public WebMailDatabaseException()
		{
		}

		public WebMailDatabaseException(string message)
			: base(message)
		{
		}

		public WebMailDatabaseException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public WebMailDatabaseException(Exception inner)
			: base(inner)
		{
		}

		protected WebMailDatabaseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

	/// <summary>
	/// The settings of the site cannot be read: the data folder is missing.
	/// </summary>
	[Serializable]
	public class WebMailSettingsException : WebMailException
	{
		public WebMailSettingsException(string message)
			: base(message)
		{
		}

		protected WebMailSettingsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
