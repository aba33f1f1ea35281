/*
 * Reads mail accounts from webmail_accounts through DbConnector and writes them back. Every query
 * is SelectColumns plus a WHERE clause; LoadFirst or LoadAll runs it and turns each row into an
 * Account through Parse. The GetAccount overloads find an account by login, by id or by address
 * and password, and LoginAccount turns a failed password check into a WebMailException. Update
 * writes the editable fields back, optionally checking first that the address is unused. Delete
 * removes the account's folders and row, then the owning user once it has no account left, which
 * UserOfAccount loads lazily.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;

namespace WebMail
{
	public enum DefaultOrder : int { DateDesc = 0, DateAsc = 1 }

	/// <summary>
	/// A mail account of a site user (table webmail_accounts): its address and the servers it reads and sends
	/// mail through.
	/// </summary>
	[Serializable]
	public class Account : IComparable
	{
		/// <summary>
		/// The trailing space lets a WHERE clause be appended directly. Parse reads columns by
		/// name, so every column it reads must be listed here, though their order does not matter.
		/// </summary>
		private const string SelectColumns = "SELECT id_acct, id_user, def_acct, email, mail_protocol, mail_inc_host, mail_inc_login, mail_inc_pass, mail_inc_port, mail_out_host, mail_out_login, mail_out_pass, mail_out_port, mail_out_auth, friendly_nm, getmail_at_login, sync_type, delimiter FROM webmail_accounts ";

		/// <summary>
		/// These fields are set only by Parse. Those without a setter (ids, default flag, logins,
		/// protocol, sync type, delimiter) stay as loaded, and Update never writes them.
		/// </summary>
		private int _id;
		private int _idUser;
		private bool _defaultAccount;
		private string _email = string.Empty;
		private IncomingMailProtocol _mailIncomingProtocol;
		private string _mailIncomingHost = string.Empty;
		private string _mailIncomingLogin = string.Empty;
		private string _mailIncomingPassword = string.Empty;
		private int _mailIncomingPort;
		private string _mailOutgoingHost = string.Empty;
		private string _mailOutgoingLogin = string.Empty;
		private string _mailOutgoingPassword = string.Empty;
		private int _mailOutgoingPort;
		private SMTPAuthType _mailOutgoingAuthentication;
		private string _friendlyName = string.Empty;
		private bool _getMailAtLogin;
		private FolderSyncType _syncType;
		/// <summary>
		/// "." holds only until Parse replaces it with the stored delimiter.
		/// </summary>
		private string _delimiter = ".";
		/// <summary>
		/// Not serialized, so after deserialization it is null and UserOfAccount reloads it from
		/// _idUser.
		/// </summary>
		[NonSerialized]
		private User _user;

		/// <summary>
		/// Instances come from Parse, so outside code gets accounts only through the static
		/// loaders.
		/// </summary>
		internal Account()
		{
		}

		public int ID { get { return _id; } }
		public int IDUser { get { return _idUser; } }
		public bool DefaultAccount { get { return _defaultAccount; } }
		public string Email { get { return _email; } set { _email = value; } }
		public string FriendlyName { get { return _friendlyName; } set { _friendlyName = value; } }
		public IncomingMailProtocol MailIncomingProtocol { get { return _mailIncomingProtocol; } }
		public string MailIncomingHost { get { return _mailIncomingHost; } set { _mailIncomingHost = value; } }
		public string MailIncomingLogin { get { return _mailIncomingLogin; } }
		public string MailIncomingPassword { get { return _mailIncomingPassword; } set { _mailIncomingPassword = value; } }
		public int MailIncomingPort { get { return _mailIncomingPort; } set { _mailIncomingPort = value; } }
		public string MailOutgoingHost { get { return _mailOutgoingHost; } set { _mailOutgoingHost = value; } }
		public string MailOutgoingLogin { get { return _mailOutgoingLogin; } }
		public string MailOutgoingPassword { get { return _mailOutgoingPassword; } set { _mailOutgoingPassword = value; } }
		public int MailOutgoingPort { get { return _mailOutgoingPort; } set { _mailOutgoingPort = value; } }
		public SMTPAuthType MailOutgoingAuthentication { get { return _mailOutgoingAuthentication; } set { _mailOutgoingAuthentication = value; } }
		public bool GetMailAtLogin { get { return _getMailAtLogin; } }
		public FolderSyncType SyncType { get { return _syncType; } }
		public string Delimiter { get { return _delimiter; } }

		/// <summary>
		/// The part of the address after '@'.
		/// </summary>
		public string DomainName
		{
			get
			{
				// LastIndexOf takes the last '@', so "a@b@host" gives "host"; an address without
				// '@' gives an empty string.
				int at = _email.LastIndexOf('@');
				return at >= 0 ? _email.Substring(at + 1) : string.Empty;
			}
		}

		public User UserOfAccount
		{
			get
			{
				// The loaded user is cached. If LoadUser returns null, the next call tries again.
				if (_user == null)
				{
					_user = User.LoadUser(_idUser);
				}
				return _user;
			}
		}

		/// <summary>
		/// The account whose incoming login is userName (the name the mail service knows the user by); null if none.
		/// </summary>
		public static Account GetAccount(string userName)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@login", userName);
			// Deleted accounts are skipped. With no ORDER BY, when several accounts share a login,
			// whichever row the database returns first wins.
			return LoadFirst(SelectColumns + "WHERE mail_inc_login = @login AND deleted = 0", pars);
		}

		public static Account GetAccount(int id, int idUser)
		{
			return GetAccount(id, idUser, false);
		}

		/// <summary>
		/// The account with that id; idUser -1 takes it whoever owns it, includeDeleted also finds deleted ones.
		/// </summary>
		public static Account GetAccount(int id, int idUser, bool includeDeleted)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", id.ToString(CultureInfo.InvariantCulture));
			pars.Add("@user", idUser.ToString(CultureInfo.InvariantCulture));
			// Ids travel as invariant-culture strings, and the CAST compares as integers. For
			// example, id 5 with idUser -1 matches account 5 of any owner, while idUser 3 matches
			// it only if id_user is 3.
			return LoadFirst(SelectColumns + "WHERE id_acct = @id AND (CAST(@user AS INTEGER) = -1 OR id_user = @user)" + (includeDeleted ? string.Empty : " AND deleted = 0"), pars);
		}

		/// <summary>
		/// The account of that address (or, when login is given and no address matches, of that login) if the
		/// password is its own; null otherwise.
		/// </summary>
		public static Account GetAccount(string email, string login, string password)
		{
			Account account = FindByEmailOrLogin(email, login);
			// A null password never matches, and == is an exact, case-sensitive comparison.
			if (account != null && password != null && account._mailIncomingPassword == password)
			{
				return account;
			}
			return null;
		}

		/// <summary>
		/// Signs a user in: the account of that address and password; a WebMailException with the text to show
		/// when there is none.
		/// </summary>
		public static Account LoginAccount(string email, string login, string password)
		{
			Account account = GetAccount(email, login, password);
			if (account == null)
			{
				// The log records the address given, not the login.
				Log.WriteLine("LoginAccount", string.Format("Login refused for '{0}'", email));
				throw new WebMailException(new WebmailResourceManagerCreator().CreateResourceManager().GetString("ErrorLoginFailed"));
			}
			return account;
		}

		private static Account FindByEmailOrLogin(string email, string login)
		{
			NameValueCollection pars = new NameValueCollection();
			// A null address is searched as an empty string.
			pars.Add("@email", email ?? string.Empty);
			// COLLATE NOCASE makes the address case-insensitive. When several accounts share it,
			// the ORDER BY picks the default account first, then the lowest id.
			Account account = LoadFirst(SelectColumns + "WHERE email = @email COLLATE NOCASE AND deleted = 0 ORDER BY def_acct DESC, id_acct", pars);
			// The login lookup runs only when no address matched and a login was given.
			if (account == null && !string.IsNullOrEmpty(login))
			{
				account = GetAccount(login);
			}
			return account;
		}

		/// <summary>
		/// Writes the changed fields back; validateEmail first makes sure no other account has the address.
		/// </summary>
		public void Update(bool validateEmail)
		{
			NameValueCollection pars = new NameValueCollection();
			// @id and @email are added first, so the COUNT check and the UPDATE share one
			// collection, which the later parameters extend.
			pars.Add("@id", _id.ToString(CultureInfo.InvariantCulture));
			pars.Add("@email", _email);
			if (validateEmail)
			{
				// id_acct <> @id leaves out this account's own row, so keeping one's own address
				// passes.
				object other = DbConnector.Open().ExecuteScalar("SELECT COUNT(*) FROM webmail_accounts WHERE email = @email COLLATE NOCASE AND id_acct <> @id AND deleted = 0", pars);
				// The DBNull test comes before Convert.ToInt32, which would throw on DBNull.
				if (other != DBNull.Value && Convert.ToInt32(other) > 0)
				{
					throw new WebMailException("Another account has the address " + _email + ".");
				}
			}
			pars.Add("@friendly", _friendlyName);
			pars.Add("@incHost", _mailIncomingHost);
			pars.Add("@incPass", _mailIncomingPassword);
			pars.Add("@incPort", _mailIncomingPort.ToString(CultureInfo.InvariantCulture));
			pars.Add("@outHost", _mailOutgoingHost);
			pars.Add("@outPass", _mailOutgoingPassword);
			pars.Add("@outPort", _mailOutgoingPort.ToString(CultureInfo.InvariantCulture));
			// The enum is stored as its integer.
			pars.Add("@outAuth", ((int)_mailOutgoingAuthentication).ToString(CultureInfo.InvariantCulture));
			// ExecuteNonQuery reports failure by returning false, which becomes a
			// WebMailDatabaseException.
			if (!DbConnector.Open().ExecuteNonQuery("UPDATE webmail_accounts SET email = @email, friendly_nm = @friendly, mail_inc_host = @incHost, mail_inc_pass = @incPass, mail_inc_port = @incPort, mail_out_host = @outHost, mail_out_pass = @outPass, mail_out_port = @outPort, mail_out_auth = @outAuth WHERE id_acct = @id", pars))
			{
				throw new WebMailDatabaseException("The account " + _email + " could not be saved.");
			}
		}

		/// <summary>
		/// Deletes the account with its folders, and its user when that has no account left.
		/// </summary>
		public void Delete()
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", _id.ToString(CultureInfo.InvariantCulture));
			ICalendarDB db = DbConnector.Open();
			// Both statements go in one call: the folders are deleted first, then the account row.
			if (!db.ExecuteNonQuery("DELETE FROM webmail_folders WHERE id_acct = @id; DELETE FROM webmail_accounts WHERE id_acct = @id", pars))
			{
				throw new WebMailDatabaseException("The account " + _email + " could not be deleted.");
			}
			// UserOfAccount can still load the user after the row is gone, because _idUser is kept
			// in memory. The user is deleted only when its account list comes back empty.
			User user = UserOfAccount;
			if (user != null && user.GetUserAccounts().Count == 0)
			{
				user.Delete();
			}
		}

		public int CompareTo(object obj)
		{
			Account other = obj as Account;
			// Any non-Account, null included, sorts before this one. Accounts are ordered by
			// address, ignoring case.
			return (other == null) ? 1 : string.Compare(_email, other._email, StringComparison.OrdinalIgnoreCase);
		}

		internal static Account LoadFirst(string sql, NameValueCollection pars)
		{
			// A null table means the read failed and throws. An empty table gives null.
			DataTable table = DbConnector.Open().ExecuteQuery(sql, pars);
			if (table == null)
			{
				throw new WebMailDatabaseException("The accounts could not be read.");
			}
			return table.Rows.Count > 0 ? Parse(table.Rows[0]) : null;
		}

		internal static AccountCollection LoadAll(string whereClause, NameValueCollection pars)
		{
			// whereClause is appended as it stands, so it must start with WHERE (or ORDER BY) or
			// be empty.
			DataTable table = DbConnector.Open().ExecuteQuery(SelectColumns + whereClause, pars);
			if (table == null)
			{
				throw new WebMailDatabaseException("The accounts could not be read.");
			}
			AccountCollection accounts = new AccountCollection();
			foreach (DataRow row in table.Rows)
			{
				accounts.Add(Parse(row));
			}
			return accounts;
		}

		private static Account Parse(DataRow row)
		{
			Account account = new Account();
			// Convert.ToInt32 throws on a DBNull column, while DBNull.ToString() gives an empty
			// string, so a null text column loads as "".
			account._id = Convert.ToInt32(row["id_acct"]);
			account._idUser = Convert.ToInt32(row["id_user"]);
			// Flags are stored as integers, and any nonzero value is true.
			account._defaultAccount = Convert.ToInt32(row["def_acct"]) != 0;
			account._email = row["email"].ToString();
			// The enum casts do not check the stored number, so an unknown value loads as an
			// unnamed enum value.
			account._mailIncomingProtocol = (IncomingMailProtocol)Convert.ToInt32(row["mail_protocol"]);
			account._mailIncomingHost = row["mail_inc_host"].ToString();
			account._mailIncomingLogin = row["mail_inc_login"].ToString();
			account._mailIncomingPassword = row["mail_inc_pass"].ToString();
			account._mailIncomingPort = Convert.ToInt32(row["mail_inc_port"]);
			account._mailOutgoingHost = row["mail_out_host"].ToString();
			account._mailOutgoingLogin = row["mail_out_login"].ToString();
			account._mailOutgoingPassword = row["mail_out_pass"].ToString();
			account._mailOutgoingPort = Convert.ToInt32(row["mail_out_port"]);
			account._mailOutgoingAuthentication = (SMTPAuthType)Convert.ToInt32(row["mail_out_auth"]);
			account._friendlyName = row["friendly_nm"].ToString();
			account._getMailAtLogin = Convert.ToInt32(row["getmail_at_login"]) != 0;
			account._syncType = (FolderSyncType)Convert.ToInt32(row["sync_type"]);
			account._delimiter = row["delimiter"].ToString();
			return account;
		}
	}
}
