/*
 * Declares the handler signatures for message-download progress and for message deletion; each
 * takes a sender and its event data.
 */
namespace WebMail
{
	#region DownloadedMessageHandler
	public delegate void DownloadedMessageHandler(object sender, CheckMailEventArgs e);
	#endregion

	#region DeleteMessageHanlder
	public delegate void DeleteMessageHanlder(object sender, DeleteMessageEventArgs e);
	#endregion
}
