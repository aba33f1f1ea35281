/*
 * Defines the address book's contact and group records, an abstract storage contract for them, a
 * factory and a storage class that reads and writes them with parameterized SQL.
 * AddressBookDbStorage opens a connection through DbConnector.Open for each statement, so callers
 * need no Connect or Disconnect step. Creating or updating a contact writes its row first and then
 * rewrites its group links with SetContactGroups, which needs the contact's IDAddr. Lookups by
 * string id are narrowed to the account's user when an account is given. Most results the
 * connector reports as failed (false, null or a non-positive new id) become a
 * WebMailDatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;

namespace WebMail
{
	/// <summary>
	/// One address book entry of a user.
	/// </summary>
	public class AddressBookContact
	{
		/// <summary>
		/// Callers get instances through CreateContact. Groups starts as an empty array rather than
		/// null, and DateModified starts at the current UTC time, so a new contact can be saved
		/// without setting either.
		/// </summary>
		protected AddressBookContact()
		{
			Groups = new AddressBookGroup[0];
			DateModified = DateTime.UtcNow;
		}

		public static AddressBookContact CreateContact()
		{
			return new AddressBookContact();
		}

		/// <summary>
		/// Database key. It stays 0 until CreateAddressBookContact stores the id returned by the
		/// insert.
		/// </summary>
		public virtual long IDAddr { get; set; }
		public virtual int IDUser { get; set; }
		public virtual string StrID { get; set; }
		public virtual DateTime DateModified { get; set; }
		public virtual AddressBookGroup[] Groups { get; set; }
		public virtual string FullName { get; set; }
		public virtual string Notes { get; set; }
		public virtual string HEmail { get; set; }
		public virtual string HStreet { get; set; }
		public virtual string HCity { get; set; }
		public virtual string HState { get; set; }
		public virtual string HZip { get; set; }
		public virtual string HCountry { get; set; }
		public virtual string HPhone { get; set; }
		public virtual string HFax { get; set; }
		public virtual string HMobile { get; set; }
		public virtual string HWeb { get; set; }
		public virtual string BEmail { get; set; }
		public virtual string BCompany { get; set; }
		public virtual string BStreet { get; set; }
		public virtual string BCity { get; set; }
		public virtual string BState { get; set; }
		public virtual string BZip { get; set; }
		public virtual string BCountry { get; set; }
		public virtual string BJobTitle { get; set; }
		public virtual string BDepartment { get; set; }
		public virtual string BOffice { get; set; }
		public virtual string BPhone { get; set; }
		public virtual string BFax { get; set; }
		public virtual string BWeb { get; set; }
		public virtual string OtherEmail { get; set; }
		/// <summary>
		/// The birthday is kept as three separate numbers. LoadContact reads them back with
		/// Convert.ToByte and Convert.ToInt16, so a stored day or month outside 0..255 makes
		/// loading throw.
		/// </summary>
		public virtual byte BirthdayDay { get; set; }
		public virtual byte BirthdayMonth { get; set; }
		public virtual short BirthdayYear { get; set; }
	}

	/// <summary>
	/// A named group of address book entries.
	/// </summary>
	public class AddressBookGroup
	{
		protected AddressBookGroup()
		{
		}

		public static AddressBookGroup CreateGroup()
		{
			return new AddressBookGroup();
		}

		public virtual int IDGroup { get; set; }
		public virtual int IDUser { get; set; }
		public virtual string GroupName { get; set; }
		public virtual string StrID { get; set; }
	}

	/// <summary>
	/// Where an account's address book is kept.
	/// </summary>
	public abstract class AddressBookStorage
	{
		/// <summary>
		/// May be null. OwnerCondition then drops the owner filter from string-id lookups.
		/// </summary>
		protected Account _account;

		protected AddressBookStorage(Account account)
		{
			_account = account;
		}

		public abstract void Connect();
		public abstract void Disconnect();
		public abstract AddressBookContact CreateAddressBookContact(AddressBookContact contact);
		public abstract AddressBookContact GetAddressBookContact(long id);
		/// <summary>
		/// The entry whose string id (vCard UID) is strID; null if none.
		/// </summary>
		public abstract AddressBookContact GetAddressBookContact(string strID);
		public abstract void UpdateAddressBookContact(AddressBookContact contact);
		public abstract void DeleteAddressBookContactsGroups(AddressBookContact[] contacts, AddressBookGroup[] groups);
		public abstract AddressBookGroup CreateAddressBookGroup(AddressBookGroup group);
		public abstract AddressBookGroup GetAddressBookGroup(int id);
		public abstract AddressBookGroup GetAddressBookGroup(string strID);
		public abstract void UpdateAddressBookGroup(AddressBookGroup group);
	}

	public static class AddressBookStorageCreator
	{
		/// <summary>
		/// The site keeps address books in its database (the LDAP storage is not built).
		/// </summary>
		public static AddressBookStorage CreateAddressBookStorage(Account account)
		{
			// Always database storage, whatever the account.
			return new AddressBookDbStorage(account);
		}
	}

	/// <summary>
	/// The address book in the site's database (tables addressbook_contacts, addressbook_groups,
	/// addressbook_group_contacts). Every call opens the database itself, so Connect and Disconnect have nothing to do.
	/// </summary>
	public class AddressBookDbStorage : AddressBookStorage
	{
		private const string ContactColumns = "id_addr, id_user, str_id, date_modified, fullname, notes, h_email, h_street, h_city, h_state, h_zip, h_country, h_phone, h_fax, h_mobile, h_web, b_email, b_company, b_street, b_city, b_state, b_zip, b_country, b_job_title, b_department, b_office, b_phone, b_fax, b_web, other_email, birthday_day, birthday_month, birthday_year";

		public AddressBookDbStorage(Account account)
			: base(account)
		{
		}

		public override void Connect()
		{
		}

		public override void Disconnect()
		{
		}

		public override AddressBookContact CreateAddressBookContact(AddressBookContact contact)
		{
			NameValueCollection pars = ContactParameters(contact);
			// The columns become "id_user, str_id, ..." and the Replace gives "@id_user, @str_id,
			// ...", so values line up with columns. id_addr is left out because the database
			// assigns it; the @id_addr parameter is passed but not referenced.
			string columns = ContactColumns.Substring("id_addr, ".Length);
			contact.IDAddr = DbConnector.Open().ExecuteNonQueryAndGetLastID("INSERT INTO addressbook_contacts (" + columns + ") VALUES (@" + columns.Replace(", ", ", @") + ")", pars);
			// A non-positive id counts as failure. Group links are written only after a real id
			// exists, since each link row keys on it.
			if (contact.IDAddr <= 0)
			{
				throw new WebMailDatabaseException("The contact could not be created.");
			}
			SetContactGroups(contact);
			return contact;
		}

		public override AddressBookContact GetAddressBookContact(long id)
		{
			NameValueCollection pars = new NameValueCollection();
			// Lookup by numeric id has no owner condition, unlike the string-id overload.
			pars.Add("@id", id.ToString(CultureInfo.InvariantCulture));
			return LoadContact("id_addr = @id", pars);
		}

		public override AddressBookContact GetAddressBookContact(string strID)
		{
			NameValueCollection pars = new NameValueCollection();
			// A null string id searches for an empty str_id.
			pars.Add("@strID", strID ?? string.Empty);
			return LoadContact("str_id = @strID" + OwnerCondition(pars), pars);
		}

		public override void UpdateAddressBookContact(AddressBookContact contact)
		{
			NameValueCollection pars = ContactParameters(contact);
			List<string> assignments = new List<string>();
			// Builds "id_user = @id_user, str_id = @str_id, ..." for every column but the key,
			// which is used only in the WHERE clause.
			foreach (string column in ContactColumns.Split(new string[] { ", " }, StringSplitOptions.None))
			{
				if (column != "id_addr")
				{
					assignments.Add(column + " = @" + column);
				}
			}
			// When the update reports failure, the exception is thrown before the group links are
			// touched.
			if (!DbConnector.Open().ExecuteNonQuery("UPDATE addressbook_contacts SET " + string.Join(", ", assignments.ToArray()) + " WHERE id_addr = @id_addr", pars))
			{
				throw new WebMailDatabaseException("The contact could not be saved.");
			}
			// Group membership is replaced as a whole to match contact.Groups, not merged.
			SetContactGroups(contact);
		}

		public override void DeleteAddressBookContactsGroups(AddressBookContact[] contacts, AddressBookGroup[] groups)
		{
			// Both arrays must be non-null, because foreach on a null array throws; null elements
			// inside them are skipped.
			foreach (AddressBookContact contact in contacts)
			{
				if (contact != null)
				{
					// Link rows are removed before the contact row, both in one command sharing
					// the @id parameter.
					Execute("DELETE FROM addressbook_group_contacts WHERE id_addr = @id; DELETE FROM addressbook_contacts WHERE id_addr = @id", contact.IDAddr);
				}
			}
			foreach (AddressBookGroup group in groups)
			{
				if (group != null)
				{
					// Deleting a group removes its links to every contact but leaves the contacts
					// themselves.
					Execute("DELETE FROM addressbook_group_contacts WHERE id_group = @id; DELETE FROM addressbook_groups WHERE id_group = @id", group.IDGroup);
				}
			}
		}

		public override AddressBookGroup CreateAddressBookGroup(AddressBookGroup group)
		{
			// GroupParameters also supplies @id, which the insert does not use. A non-positive new
			// id is treated as failure.
			group.IDGroup = DbConnector.Open().ExecuteNonQueryAndGetLastID("INSERT INTO addressbook_groups (id_user, group_nm, str_id) VALUES (@user, @name, @strID)", GroupParameters(group));
			if (group.IDGroup <= 0)
			{
				throw new WebMailDatabaseException("The group could not be created.");
			}
			return group;
		}

		public override AddressBookGroup GetAddressBookGroup(int id)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", id.ToString(CultureInfo.InvariantCulture));
			return LoadGroup("id_group = @id", pars);
		}

		public override AddressBookGroup GetAddressBookGroup(string strID)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@strID", strID ?? string.Empty);
			return LoadGroup("str_id = @strID" + OwnerCondition(pars), pars);
		}

		public override void UpdateAddressBookGroup(AddressBookGroup group)
		{
			// The row is matched on @id, i.e. group.IDGroup, so the group must already have been
			// created.
			if (!DbConnector.Open().ExecuteNonQuery("UPDATE addressbook_groups SET id_user = @user, group_nm = @name, str_id = @strID WHERE id_group = @id", GroupParameters(group)))
			{
				throw new WebMailDatabaseException("The group could not be saved.");
			}
		}

		/// <summary>
		/// String ids are looked up among the entries of the account's user.
		/// </summary>
		private string OwnerCondition(NameValueCollection pars)
		{
			// Without an account, a string id matches entries of any user.
			if (_account == null)
			{
				return string.Empty;
			}
			// The parameter is added to the caller's collection, so the returned text and its
			// value stay together; the caller must pass this same collection to the query.
			pars.Add("@owner", _account.IDUser.ToString(CultureInfo.InvariantCulture));
			return " AND id_user = @owner";
		}

		private static void Execute(string sql, long id)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", id.ToString(CultureInfo.InvariantCulture));
			if (!DbConnector.Open().ExecuteNonQuery(sql, pars))
			{
				throw new WebMailDatabaseException("The address book could not be changed.");
			}
		}

		private static void SetContactGroups(AddressBookContact contact)
		{
			// Deletes every link of the contact, then inserts one per group. For example, contact
			// 7 in groups 2 and 5 ends with exactly the rows (2, 7) and (5, 7). A null Groups is
			// treated as no groups.
			Execute("DELETE FROM addressbook_group_contacts WHERE id_addr = @id", contact.IDAddr);
			foreach (AddressBookGroup group in contact.Groups ?? new AddressBookGroup[0])
			{
				NameValueCollection pars = new NameValueCollection();
				pars.Add("@contact", contact.IDAddr.ToString(CultureInfo.InvariantCulture));
				pars.Add("@group", group.IDGroup.ToString(CultureInfo.InvariantCulture));
				if (!DbConnector.Open().ExecuteNonQuery("INSERT INTO addressbook_group_contacts (id_group, id_addr) VALUES (@group, @contact)", pars))
				{
					throw new WebMailDatabaseException("The contact could not be put in its group.");
				}
			}
		}

		/// <summary>
		/// Null name and string id are stored as empty strings.
		/// </summary>
		private static NameValueCollection GroupParameters(AddressBookGroup group)
		{
			NameValueCollection pars = new NameValueCollection();
			pars.Add("@id", group.IDGroup.ToString(CultureInfo.InvariantCulture));
			pars.Add("@user", group.IDUser.ToString(CultureInfo.InvariantCulture));
			pars.Add("@name", group.GroupName ?? string.Empty);
			pars.Add("@strID", group.StrID ?? string.Empty);
			return pars;
		}

		private static NameValueCollection ContactParameters(AddressBookContact contact)
		{
			NameValueCollection pars = new NameValueCollection();
			// Numbers are written with the invariant culture so no locale separators reach the
			// database.
			pars.Add("@id_addr", contact.IDAddr.ToString(CultureInfo.InvariantCulture));
			pars.Add("@id_user", contact.IDUser.ToString(CultureInfo.InvariantCulture));
			pars.Add("@str_id", contact.StrID ?? string.Empty);
			// Stored without fractions of a second or a time zone, so a reload loses the
			// sub-second part.
			pars.Add("@date_modified", contact.DateModified.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			// Null text fields are saved as empty strings, so a loaded contact shows "" where null
			// was set.
			pars.Add("@fullname", contact.FullName ?? string.Empty);
			pars.Add("@notes", contact.Notes ?? string.Empty);
			pars.Add("@h_email", contact.HEmail ?? string.Empty);
			pars.Add("@h_street", contact.HStreet ?? string.Empty);
			pars.Add("@h_city", contact.HCity ?? string.Empty);
			pars.Add("@h_state", contact.HState ?? string.Empty);
			pars.Add("@h_zip", contact.HZip ?? string.Empty);
			pars.Add("@h_country", contact.HCountry ?? string.Empty);
			pars.Add("@h_phone", contact.HPhone ?? string.Empty);
			pars.Add("@h_fax", contact.HFax ?? string.Empty);
			pars.Add("@h_mobile", contact.HMobile ?? string.Empty);
			pars.Add("@h_web", contact.HWeb ?? string.Empty);
			pars.Add("@b_email", contact.BEmail ?? string.Empty);
			pars.Add("@b_company", contact.BCompany ?? string.Empty);
			pars.Add("@b_street", contact.BStreet ?? string.Empty);
			pars.Add("@b_city", contact.BCity ?? string.Empty);
			pars.Add("@b_state", contact.BState ?? string.Empty);
			pars.Add("@b_zip", contact.BZip ?? string.Empty);
			pars.Add("@b_country", contact.BCountry ?? string.Empty);
			pars.Add("@b_job_title", contact.BJobTitle ?? string.Empty);
			pars.Add("@b_department", contact.BDepartment ?? string.Empty);
			pars.Add("@b_office", contact.BOffice ?? string.Empty);
			pars.Add("@b_phone", contact.BPhone ?? string.Empty);
			pars.Add("@b_fax", contact.BFax ?? string.Empty);
			pars.Add("@b_web", contact.BWeb ?? string.Empty);
			pars.Add("@other_email", contact.OtherEmail ?? string.Empty);
			pars.Add("@birthday_day", contact.BirthdayDay.ToString(CultureInfo.InvariantCulture));
			pars.Add("@birthday_month", contact.BirthdayMonth.ToString(CultureInfo.InvariantCulture));
			pars.Add("@birthday_year", contact.BirthdayYear.ToString(CultureInfo.InvariantCulture));
			return pars;
		}

		private static AddressBookContact LoadContact(string condition, NameValueCollection pars)
		{
			// Only the condition text is concatenated into the SQL; values travel as parameters. A
			// null table means the read failed and throws, an empty one gives null, and only the
			// first of several rows is used.
			DataTable table = DbConnector.Open().ExecuteQuery("SELECT " + ContactColumns + " FROM addressbook_contacts WHERE " + condition, pars);
			if (table == null)
			{
				throw new WebMailDatabaseException("The address book could not be read.");
			}
			if (table.Rows.Count == 0)
			{
				return null;
			}
			DataRow row = table.Rows[0];
			AddressBookContact contact = AddressBookContact.CreateContact();
			contact.IDAddr = Convert.ToInt64(row["id_addr"]);
			contact.IDUser = Convert.ToInt32(row["id_user"]);
			// DBNull.ToString() gives an empty string, so NULL columns load as "".
			contact.StrID = row["str_id"].ToString();
			// A NULL date_modified loads as Constants.MinDate instead of throwing.
			contact.DateModified = row["date_modified"] != DBNull.Value ? Convert.ToDateTime(row["date_modified"]) : Constants.MinDate;
			contact.FullName = row["fullname"].ToString();
			contact.Notes = row["notes"].ToString();
			contact.HEmail = row["h_email"].ToString();
			contact.HStreet = row["h_street"].ToString();
			contact.HCity = row["h_city"].ToString();
			contact.HState = row["h_state"].ToString();
			contact.HZip = row["h_zip"].ToString();
			contact.HCountry = row["h_country"].ToString();
			contact.HPhone = row["h_phone"].ToString();
			contact.HFax = row["h_fax"].ToString();
			contact.HMobile = row["h_mobile"].ToString();
			contact.HWeb = row["h_web"].ToString();
			contact.BEmail = row["b_email"].ToString();
			contact.BCompany = row["b_company"].ToString();
			contact.BStreet = row["b_street"].ToString();
			contact.BCity = row["b_city"].ToString();
			contact.BState = row["b_state"].ToString();
			contact.BZip = row["b_zip"].ToString();
			contact.BCountry = row["b_country"].ToString();
			contact.BJobTitle = row["b_job_title"].ToString();
			contact.BDepartment = row["b_department"].ToString();
			contact.BOffice = row["b_office"].ToString();
			contact.BPhone = row["b_phone"].ToString();
			contact.BFax = row["b_fax"].ToString();
			contact.BWeb = row["b_web"].ToString();
			contact.OtherEmail = row["other_email"].ToString();
			contact.BirthdayDay = Convert.ToByte(row["birthday_day"]);
			contact.BirthdayMonth = Convert.ToByte(row["birthday_month"]);
			contact.BirthdayYear = Convert.ToInt16(row["birthday_year"]);

			NameValueCollection groupPars = new NameValueCollection();
			groupPars.Add("@id", contact.IDAddr.ToString(CultureInfo.InvariantCulture));
			// A second query reads the contact's groups through the link table.
			DataTable groups = DbConnector.Open().ExecuteQuery("SELECT g.id_group, g.id_user, g.group_nm, g.str_id FROM addressbook_groups g JOIN addressbook_group_contacts gc ON gc.id_group = g.id_group WHERE gc.id_addr = @id", groupPars);
			List<AddressBookGroup> contactGroups = new List<AddressBookGroup>();
			// A null result here leaves Groups empty instead of throwing, unlike the main query
			// above.
			if (groups != null)
			{
				foreach (DataRow groupRow in groups.Rows)
				{
					contactGroups.Add(ParseGroup(groupRow));
				}
			}
			contact.Groups = contactGroups.ToArray();
			return contact;
		}

		private static AddressBookGroup LoadGroup(string condition, NameValueCollection pars)
		{
			// Same rules as LoadContact: null throws, no rows gives null, only the first row is
			// read.
			DataTable table = DbConnector.Open().ExecuteQuery("SELECT id_group, id_user, group_nm, str_id FROM addressbook_groups WHERE " + condition, pars);
			if (table == null)
			{
				throw new WebMailDatabaseException("The address book could not be read.");
			}
			return table.Rows.Count > 0 ? ParseGroup(table.Rows[0]) : null;
		}

		/// <summary>
		/// Shared by LoadGroup and the group query in LoadContact, so both must select columns
		/// under these names.
		/// </summary>
		private static AddressBookGroup ParseGroup(DataRow row)
		{
			AddressBookGroup group = AddressBookGroup.CreateGroup();
			group.IDGroup = Convert.ToInt32(row["id_group"]);
			group.IDUser = Convert.ToInt32(row["id_user"]);
			group.GroupName = row["group_nm"].ToString();
			group.StrID = row["str_id"].ToString();
			return group;
		}
	}
}
