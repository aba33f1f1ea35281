using System.Web.UI;

namespace WebMail.PDA
{
	// The mail, contact and settings screens of the small-screen site (pdawebmail.aspx.cs loads them from
	// Controls\*.ascx): their code and markup are not part of this site, so the screens list, content, new,
	// allfolders, delete, contacts and settings have no page behind them. Only the classes the shell casts to exist.

	public class MessagesList : UserControl
	{
	}

	public class MessageView : UserControl
	{
	}

	public class NewMessage : UserControl
	{
	}

	public class Folders : UserControl
	{
	}

	public class DeleteMsg : UserControl
	{
	}

	public class Contacts : UserControl
	{
	}

	public class PDASettings : UserControl
	{
	}
}
