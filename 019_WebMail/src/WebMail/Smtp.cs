using System;
using MailBee.Mime;
using MailKit.Net.Smtp;
using MailKit.Security;

namespace WebMail
{
	/// <summary>
	/// A message of an account on its way out.
	/// </summary>
	public class WebMailMessage
	{
		private readonly Account _account;

		public WebMailMessage(Account account)
		{
			_account = account;
		}

		public Account Account { get { return _account; } }

		public MailMessage MailBeeMessage { get; private set; }

		/// <summary>
		/// The folder the message was taken from (Drafts), or null.
		/// </summary>
		public Folder Folder { get; private set; }

		public bool FromDrafts { get; private set; }

		public void Init(MailMessage mailBeeMessage, bool fromDrafts, Folder folder)
		{
			MailBeeMessage = mailBeeMessage;
			FromDrafts = fromDrafts;
			Folder = folder;
		}
	}

	/// <summary>
	/// Sends mail through the account's SMTP server (through the served MailKit).
	/// </summary>
	public static class Smtp
	{
		public static void SendMail(Account account, WebMailMessage message)
		{
			try
			{
				using (SmtpClient client = new SmtpClient())
				{
					client.Connect(account.MailOutgoingHost, account.MailOutgoingPort, SecureSocketOptions.None);
					if (account.MailOutgoingAuthentication == SMTPAuthType.AuthLogin)
					{
						client.Authenticate(account.MailOutgoingLogin, account.MailOutgoingPassword);
					}
					else if (account.MailOutgoingAuthentication == SMTPAuthType.AuthCurrentUser)
					{
						client.Authenticate(account.MailIncomingLogin, account.MailIncomingPassword);
					}
					client.Send(message.MailBeeMessage.ToMimeMessage());
					client.Disconnect(true);
				}
			}
			catch (Exception e)
			{
				throw new WebMailException(e);
			}
		}
	}
}
