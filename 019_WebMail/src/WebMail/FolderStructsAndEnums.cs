/*
 * Numbers folder kinds, folder sync modes and message sensitivity; the fixed folders run from
 * Inbox=1 to Quarantine=6, and Custom jumps to 10.
 */
using Microsoft.Win32;

namespace WebMail
{
	#region FolderType
	public enum FolderType : int {Inbox=1, SentItems, Drafts, Trash, Spam, Quarantine, Custom=10};
	#endregion

	#region FolderSyncType
	public enum FolderSyncType : int {DontSync, NewHeadersOnly, AllHeadersOnly, NewEntireMessages, AllEntireMessages, DirectMode};
	#endregion

	#region WebMailSensitivity
	public enum WebMailSensitivity : int {None, Confidential, Private, Personal};
	#endregion
}
