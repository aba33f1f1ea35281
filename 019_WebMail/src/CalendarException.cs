/*
 * Exception type for calendar failures, passing a message and inner exception on to
 * WebMailException.
 */
using WebMail;

public class CalendarException : WebMailException
{
	public CalendarException()
	{
	}

	public CalendarException(string message)
		: base(message)
	{
	}

	public CalendarException(string message, System.Exception inner)
		: base(message, inner)
	{
	}

	/// <summary>
	/// Uses the inner exception's message, or the WebMailException resource string when inner is
	/// null.
	/// </summary>
	public CalendarException(System.Exception inner)
		: base((inner != null) ? inner.Message : new WebmailResourceManagerCreator().CreateResourceManager().GetString("WebMailException"), inner)
	{
	}
}
