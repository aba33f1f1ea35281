/*
 * Checks an IMAP account for new mail. Connect opens the connection and logs in, Synchronize walks
 * the stored folders, and Disconnect closes the connection; Synchronize uses the client, so
 * Connect must come first. For each synced folder it asks the server for its counts and raises
 * MessageDownloaded once for each message number above the stored MessageCount. It then saves the
 * new counts through DbStorage, so the next check starts from them. Errors leave as
 * WebMailException.
 */
using System;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace WebMail
{
	public class CheckMailEventArgs : EventArgs
	{
		public CheckMailEventArgs(string folderName, int msgsNumber, int msgsCount)
		{
			FolderName = folderName;
			MsgsNumber = msgsNumber;
			MsgsCount = msgsCount;
		}

		public string FolderName { get; private set; }

		/// <summary>
		/// The number of the message reached in the folder.
		/// </summary>
		public int MsgsNumber { get; private set; }

		public int MsgsCount { get; private set; }
	}

	public class DeleteMessageEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Checks the mail of an account on its IMAP server (through the served MailKit). Folders in direct mode keep
	/// their messages on the server: checking refreshes their counts and reports each new message.
	/// </summary>
	public class MailProcessor
	{
		private readonly DbStorage _storage;
		private ImapClient _client;

		public MailProcessor(DbStorage storage)
		{
			_storage = storage;
		}

		public event DownloadedMessageHandler MessageDownloaded;

		public void Connect()
		{
			Account account = _storage.Account;
			if (account.MailIncomingProtocol != IncomingMailProtocol.Imap4)
			{
				throw new WebMailException("Only IMAP accounts can be checked.");
			}
			try
			{
				_client = new ImapClient();
				// MailKit reads Timeout in milliseconds: 30 seconds for each network operation.
				_client.Timeout = 30000;
				_client.Connect(account.MailIncomingHost, account.MailIncomingPort, SecureSocketOptions.None);
				_client.Authenticate(account.MailIncomingLogin, account.MailIncomingPassword);
			}
			catch (Exception e)
			{
				// Disconnect disposes the half-built client and sets it to null, so a failed
				// Connect leaves no client behind.
				Disconnect();
				throw new WebMailException(e);
			}
		}

		public void Synchronize(FolderCollection folders)
		{
			try
			{
				foreach (Folder folder in folders)
				{
					// Folders set to DontSync get no server call, and their stored counts stay
					// unchanged.
					if (folder.SyncType == FolderSyncType.DontSync)
					{
						continue;
					}
					IMailFolder serverFolder = _client.GetFolder(folder.FullPath);
					// STATUS fills Count and Unread on the server folder without opening it.
					serverFolder.Status(StatusItems.Count | StatusItems.Unread);
					int known = folder.MessageCount;
					for (int number = known + 1; number <= serverFolder.Count; number++)
					{
						if (MessageDownloaded != null)
						{
							MessageDownloaded(this, new CheckMailEventArgs(folder.Name, number, serverFolder.Count));
						}
					}
					// The counts are saved only after every event for the folder has run; if
					// saving throws, the next check reports the same numbers again.
					_storage.UpdateFolderCounts(folder, serverFolder.Count, serverFolder.Unread);
				}
			}
			catch (WebMailException)
			{
				// A WebMailException passes on unchanged, and any other exception is wrapped once
				// below.
				throw;
			}
			catch (Exception e)
			{
				throw new WebMailException(e);
			}
		}

		public void Disconnect()
		{
			if (_client != null)
			{
				// Disconnect(true) sends LOGOUT only while connected. A failure there is logged,
				// not thrown, so the client is still disposed and nulled, and Disconnect can be
				// called again.
				if (_client.IsConnected)
				{
					try
					{
						_client.Disconnect(true);
					}
					catch (Exception e)
					{
						Log.WriteException(e);
					}
				}
				_client.Dispose();
				_client = null;
			}
		}
	}
}
