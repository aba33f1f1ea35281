using System;

namespace WebMail
{
	#region Structs

	/// <summary>
	/// Defines information needed for folder renaming.
	/// </summary>
	public struct RenameFolderStruct
	{
		/// <summary>
		/// Path to the old folder
		/// </summary>
		public string oldPath;

		/// <summary>
		/// New path of the folder
		/// </summary>
		public string newPath;
	}
	#endregion

	/// <summary>
	/// Values count up from zero in the order listed. Add new pages at the end so the existing
	/// numbers stay put.
	/// </summary>
	public enum WMStartPage : int {Mailbox, NewMessage, Settings, Contacts, Calendar};


	#region Enums

	#region IncomingMailProtocol

	/// <summary>
	/// Pop3 is 0 and Imap4 is 1, so an unset value means POP3.
	/// </summary>
	public enum IncomingMailProtocol : int {Pop3, Imap4};

	#endregion

	#region SMTPAuthType

	/// <summary>
	/// This enum specifies which of the following proccesses will be used during a sending of each outgoing mail message.
	/// </summary>
	public enum SMTPAuthType : int {NoAuth, AuthLogin, AuthCurrentUser};

	#endregion

	#region SupportedDatabase

	/// <summary>
	/// Specifies which of the the supported databases is being used.
	/// </summary>
	public enum SupportedDatabase : int {MsSqlServer = 1, SqLite = 3};

	#endregion

	#region SaveMail
	/// <summary>
	/// Describes how messages should be saved to the Sent folder:
	/// Always - always
	/// DefaultOn  - only if user said yes
	/// DefaultOff - only if user said no
	/// </summary>
	public enum SaveMail : int {Always, DefaultOn, DefaultOff};
	#endregion
	#region SendingMethod
	/// <summary>
	/// Local is 0, so an unset sending method means local.
	/// </summary>
	public enum SendingMethod : int {Local, Specified};
	#endregion

	#region SortOrder
	/// <summary>
	/// Ascending is 0, so a default value sorts ascending.
	/// </summary>
	public enum SortOrder : int {Ascending, Descending};
	#endregion

	#region TimeFormats
	/// <summary>
	/// Describes how the time will be displayed:
	/// F24 - 24 hour format
	/// F12 - 12-hour format
	/// </summary>
	public enum TimeFormats : int {F24, F12};
	#endregion

	#region EditorType
	/// <summary>
	/// It is used to identify whether HTML editor
	/// or plain text editor is used.
	/// </summary>
	public enum EditorType : int {Plain, HTML};
	#endregion

	#region Layout
	[Flags]
	public enum Layout : int {Side, Bottom};
	#endregion

	#endregion
}
