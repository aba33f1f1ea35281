/*
 * Runs a mail check for the session's account, then sends the browser to the message list. The
 * type query value picks the scope: with 1, every account of the same user that has GetMailAtLogin
 * set is synchronized and the session account is then reloaded; with 0, or a value that does not
 * parse, only the session account is checked. Each check connects a MailProcessor, synchronizes
 * all stored folders and disconnects, while the download handler logs progress. Without a session
 * account the page redirects to the login page with error 1.
 */
using System;
using System.Web.UI;

namespace WebMail.PDA
{
	public class pda_check_mail : System.Web.UI.Page
	{
		protected int Type;
		protected string folderName = string.Empty;
		protected int  msgNumber;
		protected int  msgsCount = 3;

		protected void Page_Load(object sender, EventArgs e)
		{
			// A missing, non-numeric or out-of-range value becomes 0, so the single-account check
			// is the fallback.
			try { Type = int.Parse( Request["type"] ); }
			catch (System.FormatException) { Type = 0; }
			catch (System.ArgumentNullException) { Type = 0; }
			catch (System.OverflowException) { Type = 0; }

			var account = Session["account"] as Account;
			if(account != null)
			{
				if(Type == 1)
				{
					// to check common inbox
					if(account.UserOfAccount != null)
					{
						foreach(Account acct in account.UserOfAccount.GetUserAccounts())
						{
							if(acct.GetMailAtLogin) {
								CheckMailForAccount(acct);
							}
						}
						account = Account.GetAccount(account.ID, account.UserOfAccount.ID);
					}
				}
				else			
				if(Type == 0)
				{
					// to check user's account
					CheckMailForAccount(account);
				}

				if(!account.Equals(Session["account"]))
				{
					Session["account"] = account;
				}
				Response.Redirect("webmail.aspx?screen=list");
			} else {
				Response.Redirect("default.aspx?error=1");
			}
		}

		/// <summary>
		/// Synchronizes messages.
		/// </summary>
		/// <param name="acct">Account for checking.</param>
		protected void CheckMailForAccount(Account acct)
		{
			if (acct != null)
			{
				try
				{
					var dbStorage = DbStorageCreator.CreateDatabaseStorage(acct);
					var mailProcessor = new MailProcessor(dbStorage);

					var resourceManagerCreator = new WebmailResourceManagerCreator();
					resourceManagerCreator.CreateResourceManager();

					try
					{
						mailProcessor.MessageDownloaded += new DownloadedMessageHandler(mp_MessageDownloaded);
						mailProcessor.Connect();
						mailProcessor.Synchronize(dbStorage.GetFolders());
					}
					finally
					{
						// Unsubscribing and disconnecting in finally runs even when Connect or
						// Synchronize throws, so the handler is removed and the connection closed
						// on every path.
						mailProcessor.MessageDownloaded -= new DownloadedMessageHandler(mp_MessageDownloaded);
                        mailProcessor.Disconnect();
					}
				}
				catch(WebMailException e)
				{
					Log.WriteException(e);
				}
			}
		}

		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
		}

		private void mp_MessageDownloaded(object sender, CheckMailEventArgs e)
		{
			folderName = e.FolderName;
			msgNumber = e.MsgsNumber;
			msgsCount = e.MsgsCount;
			Log.WriteLine("mp_MessageDownloaded", string.Format("Folder: '{0}'; MessageCount: {1}; MessageNumber: {2}", 
				folderName, msgsCount, msgNumber));
		}
	}
}
