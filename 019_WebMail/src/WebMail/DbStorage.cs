/*
 * Reads and writes the folder rows of one account in webmail_folders, opening a new database
 * worker through DbConnector.Open for each statement. GetFolders turns each row into a Folder in
 * stored order. UpdateFolderCounts saves server counts and then copies them onto the Folder
 * object. CreateDefaultFolders inserts the four standard folders of a new account. A failed query
 * (null table) or statement (false) becomes a WebMailDatabaseException, and the account given at
 * construction, by DbStorageCreator, scopes the reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;

namespace WebMail
{
	/// <summary>
	/// A mail folder of an account as the site keeps it (table webmail_folders).
	/// </summary>
	public class Folder
	{
		public long ID { get; internal set; }
		public FolderType Type { get; internal set; }
		public string Name { get; internal set; }
		/// <summary>
		/// The folder's name on the mail server.
		/// </summary>
		public string FullPath { get; internal set; }
		public FolderSyncType SyncType { get; internal set; }
		public int MessageCount { get; internal set; }
		public int UnreadCount { get; internal set; }
	}

	public class FolderCollection : List<Folder>
	{
	}

	/// <summary>
	/// What the site keeps in its database for one mail account.
	/// </summary>
	public class DbStorage
	{
		private readonly Account _account;

		internal DbStorage(Account account)
		{
			_account = account;
		}

		public Account Account { get { return _account; } }

		public FolderCollection GetFolders()
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@acct", _account.ID.ToString(CultureInfo.InvariantCulture));
			// fld_order sets the order and id_folder breaks ties; CreateDefaultFolders writes
			// fld_order 0 to 3, so Inbox comes first, then Sent Items, Drafts and Trash.
			DataTable table = DbConnector.Open().ExecuteQuery("SELECT id_folder, type, name, full_path, sync_type, message_count, unread_count FROM webmail_folders WHERE id_acct = @acct ORDER BY fld_order, id_folder", pars);
			// Only a failed query gives null; an account with no folders gives an empty table and
			// so an empty collection, not an exception.
			if (table == null)
			{
				throw new WebMailDatabaseException("The folders could not be read.");
			}
			FolderCollection folders = new FolderCollection();
			foreach (DataRow row in table.Rows)
			{
				// The stored integers are cast to the enums without checking that they name a
				// defined member; a NULL in a column read with Convert.ToInt32 or ToInt64 throws
				// InvalidCastException, because DBNull cannot be converted.
				folders.Add(new Folder {
					ID = Convert.ToInt64(row["id_folder"]),
					Type = (FolderType)Convert.ToInt32(row["type"]),
					Name = row["name"].ToString(),
					FullPath = row["full_path"].ToString(),
					SyncType = (FolderSyncType)Convert.ToInt32(row["sync_type"]),
					MessageCount = Convert.ToInt32(row["message_count"]),
					UnreadCount = Convert.ToInt32(row["unread_count"])
				});
			}
			return folders;
		}

		/// <summary>
		/// Keeps the message counts the mail server gave for the folder.
		/// </summary>
		public void UpdateFolderCounts(Folder folder, int messageCount, int unreadCount)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", folder.ID.ToString(CultureInfo.InvariantCulture));
			pars.Add("@count", messageCount.ToString(CultureInfo.InvariantCulture));
			pars.Add("@unread", unreadCount.ToString(CultureInfo.InvariantCulture));
			if (!DbConnector.Open().ExecuteNonQuery("UPDATE webmail_folders SET message_count = @count, unread_count = @unread WHERE id_folder = @id", pars))
			{
				throw new WebMailDatabaseException("The folder " + folder.Name + " could not be saved.");
			}
			// The object changes only after the database write succeeds, so after an exception it
			// still holds the old counts; MailProcessor.Synchronize reads MessageCount as the last
			// count it knows.
			folder.MessageCount = messageCount;
			folder.UnreadCount = unreadCount;
		}

		internal static void CreateDefaultFolders(int accountId, FolderSyncType syncType)
		{
			// Each entry is type code, display name and server path; the Inbox path is INBOX, the
			// name IMAP reserves for the inbox.
			string[][] folders = {
				new string[] { ((int)FolderType.Inbox).ToString(CultureInfo.InvariantCulture), "Inbox", "INBOX" },
				new string[] { ((int)FolderType.SentItems).ToString(CultureInfo.InvariantCulture), "Sent Items", "Sent Items" },
				new string[] { ((int)FolderType.Drafts).ToString(CultureInfo.InvariantCulture), "Drafts", "Drafts" },
				new string[] { ((int)FolderType.Trash).ToString(CultureInfo.InvariantCulture), "Trash", "Trash" }
			};
			for (int i = 0; i < folders.Length; i++)
			{
				NameValueCollection pars = new NameValueCollection();
				pars.Add("@acct", accountId.ToString(CultureInfo.InvariantCulture));
				pars.Add("@type", folders[i][0]);
				pars.Add("@name", folders[i][1]);
				pars.Add("@path", folders[i][2]);
				pars.Add("@syncType", ((int)syncType).ToString(CultureInfo.InvariantCulture));
				// The loop index becomes fld_order, so the array order is the display order.
				pars.Add("@order", i.ToString(CultureInfo.InvariantCulture));
				// Each folder is inserted by a separate call, so if a later insert fails the
				// folders inserted before it are not removed here.
				if (!DbConnector.Open().ExecuteNonQuery("INSERT INTO webmail_folders (id_acct, type, name, full_path, sync_type, fld_order) VALUES (@acct, @type, @name, @path, @syncType, @order)", pars))
				{
					throw new WebMailDatabaseException("The folders of the account could not be created.");
				}
			}
		}
	}

	public static class DbStorageCreator
	{
		/// <summary>
		/// No other setup: the storage only keeps the account.
		/// </summary>
		public static DbStorage CreateDatabaseStorage(Account account)
		{
			return new DbStorage(account);
		}
	}
}
