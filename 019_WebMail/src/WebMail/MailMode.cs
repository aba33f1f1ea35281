using System;

namespace WebMail
{
	#region MailMode
	/// <summary>
	///  Defines possible mail modes in which WebMail can operate.
	/// </summary>
	[Flags] public enum MailMode : int 
	{	
		/// <summary>
		/// No additional options. Messages are deleted after checking.
		/// </summary>
		DeleteMessagesFromServer = 0,
		
		/// <summary>
		/// Messages aren't deleted after checking but remains on the server all times.
		/// Since this mode is POP3 specific (IMAP solution was found)
		/// WebMail has to keep headers of all messages in its own database to avoid repeated downloading.
		/// </summary>
		LeaveMessagesOnServer = 1, 
		
		/// <summary>
		/// Q273649 Outlook Express 5.0 or Outlook 98 Does Not Display Larger IMAP4 Message
		/// When this mode is selected messages should be properly synchronized.
		/// </summary>
		KeepMessagesOnServer = 2, 
		
		/// <summary>
		/// Messages will be deleted from the server when they are being removed from the trash folder or
		/// removed permanently by user (using Delete key for example).
		/// </summary>
		DeleteMessageWhenItsRemovedFromTrash = 3,
		
		/// <summary>
		/// Combination of KeepMessagesOnServer and DeleteMessageWhenItsRemovedFromTrash options.
		/// </summary>
		KeepMessagesOnServerAndDeleteMessageWhenItsRemovedFromTrash = 4
	}
	#endregion

}
