using System;
using Ixmeren.TraceLib;

namespace WebMail
{
	/// <summary>
	/// The site's log: hands on to the trace library, which AllaVoAdmin.SetDebugLoggingInfo points at a folder.
	/// </summary>
	public static class Log
	{
		public static void WriteLine(string where, string text)
		{
			Logger.LogDiagnostic(string.Format("WebMail {0}: {1}", where, text));
		}

		public static void WriteException(Exception ex)
		{
			Logger.LogException("WebMail", ex);
		}
	}
}
