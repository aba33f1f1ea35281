/*
 * Loads, creates, updates and deletes site users (webmail_users) with their settings row
 * (webmail_user_settings), and creates and lists their mail accounts. The constructor is private,
 * so User objects come only from LoadUser and CreateUser, the only places that set the id. Each
 * database call opens its own worker through DbConnector.Open. A failure reported as a null table,
 * false or an id of 0 or less becomes a WebMailDatabaseException. CreateAccount chains three
 * steps: the account insert, DbStorage.CreateDefaultFolders and Account.GetAccount.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;

namespace WebMail
{
	/// <summary>
	/// A user of the site (table webmail_users) with its settings and mail accounts.
	/// </summary>
	public class User
	{
		private int _id;
		/// <summary>
		/// These settings keep the UserSettings defaults until LoadUser finds a stored settings
		/// row.
		/// </summary>
		private UserSettings _settings = new UserSettings();

		private User()
		{
		}

		public int ID { get { return _id; } }

		public UserSettings Settings { get { return _settings; } }

		/// <summary>
		/// The user with that id; null if there is none.
		/// </summary>
		public static User LoadUser(int id)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", id.ToString(CultureInfo.InvariantCulture));
			// The LEFT JOIN still finds a user without a settings row, with NULL in every settings
			// column. The deleted = 0 filter means a user flagged as deleted gives null, the same
			// as a missing id.
			DataTable table = DbConnector.Open().ExecuteQuery("SELECT u.id_user, s.def_skin, s.auto_checkmail_interval, s.allow_change_account_settings, s.def_timezone, s.def_time_fmt, s.contacts_per_page FROM webmail_users u LEFT JOIN webmail_user_settings s ON s.id_user = u.id_user WHERE u.id_user = @id AND u.deleted = 0", pars);
			if (table == null)
			{
				throw new WebMailDatabaseException("The user could not be read.");
			}
			if (table.Rows.Count == 0)
			{
				return null;
			}
			DataRow row = table.Rows[0];
			User user = new User();
			user._id = Convert.ToInt32(row["id_user"]);
			// A NULL def_skin is read as "no settings row", so the defaults stay (empty skin, 20
			// contacts per page). UpdateUser never writes NULL there, so any row it saved passes
			// this check.
			if (row["def_skin"] != DBNull.Value)
			{
				user._settings.DefaultSkin = row["def_skin"].ToString();
				user._settings.AutoCheckmailInterval = Convert.ToInt32(row["auto_checkmail_interval"]);
				// The flag is stored as an integer, and any nonzero value reads as true;
				// UpdateUser writes 1 or 0.
				user._settings.AllowChangeAccountSettings = Convert.ToInt32(row["allow_change_account_settings"]) != 0;
				// Convert.ToInt16 throws OverflowException for a stored value outside -32768 to
				// 32767.
				user._settings.DefaultTimeZone = Convert.ToInt16(row["def_timezone"]);
				user._settings.DefaultTimeFormat = (TimeFormats)Convert.ToInt32(row["def_time_fmt"]);
				user._settings.ContactsPerPage = Convert.ToInt32(row["contacts_per_page"]);
			}
			return user;
		}

		/// <summary>
		/// A new user with the default settings.
		/// </summary>
		public static User CreateUser()
		{
			// Only the deleted flag is given, so every other column takes its table default. The
			// call returns the new row id, and a value of 0 or less means the insert failed.
			int id = DbConnector.Open().ExecuteNonQueryAndGetLastID("INSERT INTO webmail_users (deleted) VALUES (0)", null);
			if (id <= 0)
			{
				throw new WebMailDatabaseException("The user could not be created.");
			}
			User user = new User();
			user._id = id;
			// Reading the site settings can throw WebMailSettingsException when the data folder is
			// not found.
			user._settings.DefaultSkin = new SettingsCreator().Create().Webmail.DefaultSkin;
			// Writing the settings row here means a later LoadUser finds the site's default skin
			// instead of the empty default.
			user.UpdateUser();
			return user;
		}

		/// <summary>
		/// Writes the settings back.
		/// </summary>
		public void UpdateUser()
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", _id.ToString(CultureInfo.InvariantCulture));
			// A null skin is stored as empty text, so def_skin stays non-NULL, and LoadUser uses
			// that to tell a stored row from a missing one.
			pars.Add("@skin", _settings.DefaultSkin ?? string.Empty);
			pars.Add("@interval", _settings.AutoCheckmailInterval.ToString(CultureInfo.InvariantCulture));
			pars.Add("@allowChange", _settings.AllowChangeAccountSettings ? "1" : "0");
			pars.Add("@timezone", _settings.DefaultTimeZone.ToString(CultureInfo.InvariantCulture));
			pars.Add("@timeFormat", ((int)_settings.DefaultTimeFormat).ToString(CultureInfo.InvariantCulture));
			pars.Add("@contactsPerPage", _settings.ContactsPerPage.ToString(CultureInfo.InvariantCulture));
			// SQLite's INSERT OR REPLACE deletes a row that conflicts on a unique key and inserts
			// this one, so every settings column is written each time, not only the changed ones.
			if (!DbConnector.Open().ExecuteNonQuery("INSERT OR REPLACE INTO webmail_user_settings (id_user, def_skin, auto_checkmail_interval, allow_change_account_settings, def_timezone, def_time_fmt, contacts_per_page) VALUES (@id, @skin, @interval, @allowChange, @timezone, @timeFormat, @contactsPerPage)", pars))
			{
				throw new WebMailDatabaseException("The user settings could not be saved.");
			}
		}

		/// <summary>
		/// Deletes the user with its settings and accounts.
		/// </summary>
		public void Delete()
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", _id.ToString(CultureInfo.InvariantCulture));
			// The folders go first, because their subquery finds accounts by user; once the
			// accounts are deleted it would match none. The rows are removed outright, while
			// LoadUser and GetUserAccounts only filter out rows flagged deleted.
			if (!DbConnector.Open().ExecuteNonQuery("DELETE FROM webmail_folders WHERE id_acct IN (SELECT id_acct FROM webmail_accounts WHERE id_user = @id); DELETE FROM webmail_accounts WHERE id_user = @id; DELETE FROM webmail_user_settings WHERE id_user = @id; DELETE FROM webmail_users WHERE id_user = @id", pars))
			{
				throw new WebMailDatabaseException("The user could not be deleted.");
			}
		}

		public AccountCollection GetUserAccounts()
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", _id.ToString(CultureInfo.InvariantCulture));
			// The WHERE fragment goes to Account.LoadAll, which lists the default account first
			// (def_acct 1 sorts above 0) and then orders by id.
			return Account.LoadAll("WHERE id_user = @id AND deleted = 0 ORDER BY def_acct DESC, id_acct", pars);
		}

		/// <summary>
		/// Adds a mail account to the user, with its default folders (Inbox, Sent Items, Drafts, Trash).
		/// </summary>
		public Account CreateAccount(bool defaultAccount, bool deleted, string email, IncomingMailProtocol incomingMailProtocol,
			string incomingMailHost, string incomingMailLogin, string incomingMailPassword, int incomingMailPort,
			string outgoingMailHost, string outgoingMailLogin, string outgoingMailPassword, int outgoingMailPort,
			SMTPAuthType outgoingMailAuthentication, string friendlyName, DefaultOrder defaultOrder, bool getMailAtLogin,
			MailMode mailMode, int mailsOnServerDays, string signature, SignatureType signatureType, SignatureOptions signatureOptions,
			string delimiter, int mailboxSize, FolderSyncType syncType, int idDomain, bool mailingList, int mailboxLimit, string imapNamespace)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@user", _id.ToString(CultureInfo.InvariantCulture));
			pars.Add("@defAcct", defaultAccount ? "1" : "0");
			pars.Add("@deleted", deleted ? "1" : "0");
			pars.Add("@email", email);
			pars.Add("@protocol", ((int)incomingMailProtocol).ToString(CultureInfo.InvariantCulture));
			pars.Add("@incHost", incomingMailHost);
			pars.Add("@incLogin", incomingMailLogin);
			pars.Add("@incPass", incomingMailPassword);
			pars.Add("@incPort", incomingMailPort.ToString(CultureInfo.InvariantCulture));
			pars.Add("@outHost", outgoingMailHost);
			pars.Add("@outLogin", outgoingMailLogin);
			pars.Add("@outPass", outgoingMailPassword);
			pars.Add("@outPort", outgoingMailPort.ToString(CultureInfo.InvariantCulture));
			pars.Add("@outAuth", ((int)outgoingMailAuthentication).ToString(CultureInfo.InvariantCulture));
			// Null optional texts are stored as empty text, and a null delimiter as "."; email,
			// hosts, logins and passwords are passed as given.
			pars.Add("@friendly", friendlyName ?? string.Empty);
			pars.Add("@order", ((int)defaultOrder).ToString(CultureInfo.InvariantCulture));
			pars.Add("@getMail", getMailAtLogin ? "1" : "0");
			pars.Add("@mode", ((int)mailMode).ToString(CultureInfo.InvariantCulture));
			pars.Add("@days", mailsOnServerDays.ToString(CultureInfo.InvariantCulture));
			pars.Add("@signature", signature ?? string.Empty);
			pars.Add("@signatureType", ((int)signatureType).ToString(CultureInfo.InvariantCulture));
			pars.Add("@signatureOptions", ((int)signatureOptions).ToString(CultureInfo.InvariantCulture));
			pars.Add("@delimiter", delimiter ?? ".");
			pars.Add("@size", mailboxSize.ToString(CultureInfo.InvariantCulture));
			pars.Add("@syncType", ((int)syncType).ToString(CultureInfo.InvariantCulture));
			pars.Add("@domain", idDomain.ToString(CultureInfo.InvariantCulture));
			pars.Add("@mailingList", mailingList ? "1" : "0");
			pars.Add("@limit", mailboxLimit.ToString(CultureInfo.InvariantCulture));
			pars.Add("@namespace", imapNamespace ?? string.Empty);
			int id = DbConnector.Open().ExecuteNonQueryAndGetLastID("INSERT INTO webmail_accounts (id_user, def_acct, deleted, email, mail_protocol, mail_inc_host, mail_inc_login, mail_inc_pass, mail_inc_port, mail_out_host, mail_out_login, mail_out_pass, mail_out_port, mail_out_auth, friendly_nm, def_order, getmail_at_login, mail_mode, mails_on_server_days, signature, signature_type, signature_opt, delimiter, mailbox_size, sync_type, id_domain, mailing_list, mailbox_limit, imap_namespace) VALUES (@user, @defAcct, @deleted, @email, @protocol, @incHost, @incLogin, @incPass, @incPort, @outHost, @outLogin, @outPass, @outPort, @outAuth, @friendly, @order, @getMail, @mode, @days, @signature, @signatureType, @signatureOptions, @delimiter, @size, @syncType, @domain, @mailingList, @limit, @namespace)", pars);
			// A returned id of 0 or less means the insert failed, and no folders are created then.
			if (id <= 0)
			{
				throw new WebMailDatabaseException("The account " + email + " could not be created.");
			}
			// The default folders take the account's sync type, so Synchronize checks them unless
			// it is DontSync.
			DbStorage.CreateDefaultFolders(id, syncType);
			// The account is read back from the database by its new id and this user's id, so the
			// result holds the stored values.
			return Account.GetAccount(id, _id, true);
		}
	}

	/// <summary>
	/// Settings of one user (table webmail_user_settings).
	/// </summary>
	public class UserSettings
	{
		public UserSettings()
		{
			DefaultSkin = string.Empty;
			// A new settings object starts with 20 contacts per page; the skin is empty until
			// LoadUser or CreateUser sets one.
			ContactsPerPage = 20;
		}

		public string DefaultSkin { get; set; }

		/// <summary>
		/// Minutes between automatic mail checks; 0 is never.
		/// </summary>
		public int AutoCheckmailInterval { get; set; }

		public bool AllowChangeAccountSettings { get; set; }

		/// <summary>
		/// The user's offset from UTC in minutes.
		/// </summary>
		public short DefaultTimeZone { get; set; }

		public TimeFormats DefaultTimeFormat { get; set; }

		public int ContactsPerPage { get; set; }
	}
}
