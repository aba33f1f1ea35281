/*
 * Exception type for calendar database failures, passing a message, an inner exception or both to
 * WebMailDatabaseException.
 */
using WebMail;

public class CalendarDatabaseException : WebMailDatabaseException
{
	public CalendarDatabaseException()
	{
	}

	public CalendarDatabaseException(string message)
		: base(message)
	{
	}

	public CalendarDatabaseException(string message, System.Exception inner)
		: base(message, inner)
	{
	}

	/// <summary>
	/// With a null inner exception the message falls back to the WebMailException resource string.
	/// </summary>
	public CalendarDatabaseException(System.Exception inner)
		: base((inner != null) ? inner.Message : new WebmailResourceManagerCreator().CreateResourceManager().GetString("WebMailException"), inner)
	{
	}
}
