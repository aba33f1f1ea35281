/*
 * Represents one address-book contact stored as an LDAP directory entry. Each property setter
 * stores the value in the inherited field and hands the value, as an invariant-culture string, to
 * two helpers: one builds the attribute list used to create the entry, the other the modification
 * list used to update it. Init fills the fields straight from a search result, matching LDAP
 * attribute names to properties through the contact settings, so loading queues nothing.
 * GetLdapAttributesForCreate and GetLdapAttributesForModify each return their list and clear both,
 * so callers set properties first and then read one of them once per write. The distinguished name
 * is either taken from the search result or built from StrID and the base DN.
 */
using MailBee.Mime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Globalization;
using System.Linq;
using System.Text;

namespace WebMail
{
	public class AddressBookLdapContact: AddressBookContact
	{
		/// <summary>
		/// Attributes for a new entry, filled by the setters and by the extra properties in
		/// GetLdapAttributesForCreate; cleared by either getter.
		/// </summary>
		protected List<DirectoryAttribute>            _createAttributes       = new List<DirectoryAttribute>();
		/// <summary>
		/// Modifications for an existing entry, filled by the same setters; cleared together with
		/// the create list.
		/// </summary>
		protected List<DirectoryAttributeModification> _modificationsAttribute = new List<DirectoryAttributeModification>();
		protected AddressBookLdapSettings             _settings;
		/// <summary>
		/// An empty value means no DN is known yet; GetDistinguishedName then builds one and caches
		/// it here.
		/// </summary>
		protected string                               _distinguishedName      = string.Empty;

		/// <summary>
		/// Every raw attribute seen by Init, kept in arrival order; a second Init appends rather
		/// than replaces.
		/// </summary>
		protected List<DirectoryAttribute> _ldapAttributes      = new List<DirectoryAttribute>();
		/// <summary>
		/// Extra properties keyed by property name, not by LDAP attribute name, with their current
		/// string values.
		/// </summary>
		protected Dictionary<string, string> _otherLdapAttributes = new Dictionary<string, string>();

		public AddressBookLdapContact(AddressBookLdapSettings settings)
		{
			_settings = settings;
			// Seeds every configured extra property with its default, so GetOtherAttributeValue
			// returns the default before any load or set. If two settings share a name, the first
			// default is kept.
			foreach (AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct property in _settings.Contact.OtherProperties)
			{
				if (!_otherLdapAttributes.ContainsKey(property.Name))
				{
					_otherLdapAttributes.Add(property.Name, property.DefaultValue);
				}
			}
		}

		public override long IDAddr
		{
			get
			{
				return _id_addr;
			}
			set
			{
				// Setters follow one pattern: assign the field, then queue the same
				// invariant-culture text for both create and modify. Whether a property reaches
				// LDAP depends on the helpers finding a mapping for it in the settings.
				_id_addr = value;
				AddDirectoryAttributeCreate("IDAddr", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("IDAddr", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override int IDUser
		{
			get
			{
				return _id_user;
			}
			set
			{
				_id_user = value;
				AddDirectoryAttributeCreate("IDUser", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("IDUser", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HEmail
		{
			get
			{
				return _email;
			}
			set
			{
				// String setters call ToString on the value after the field is assigned, so a null
				// value throws at that point and leaves the field already changed.
				_email = value;
				AddDirectoryAttributeCreate("HEmail", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HEmail", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string FullName
		{
			get
			{
				return _full_nm;
			}
			set
			{
				_full_nm = value;
				AddDirectoryAttributeCreate("FullName", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("FullName", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string Notes
		{
			get
			{
				return _notes;
			}
			set
			{
				_notes = value;
				AddDirectoryAttributeCreate("Notes", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Notes", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override bool UseFriendlyName
		{
			get
			{
				return _use_friendly_nm;
			}
			set
			{
				_use_friendly_nm = value;
				// bool.ToString yields "True" or "False", which Convert.ToBoolean in Init reads
				// back.
				AddDirectoryAttributeCreate("UseFriendlyName", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("UseFriendlyName", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HStreet
		{
			get
			{
				return _h_street;
			}
			set
			{
				_h_street = value;
				AddDirectoryAttributeCreate("HStreet", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HStreet", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HCity
		{
			get
			{
				return _h_city;
			}
			set
			{
				_h_city = value;
				AddDirectoryAttributeCreate("HCity", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HCity", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HState
		{
			get
			{
				return _h_state;
			}
			set
			{
				_h_state = value;
				AddDirectoryAttributeCreate("HState", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HState", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HZip
		{
			get
			{
				return _h_zip;
			}
			set
			{
				_h_zip = value;
				AddDirectoryAttributeCreate("HZip", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HZip", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HCountry
		{
			get
			{
				return _h_country;
			}
			set
			{
				_h_country = value;
				AddDirectoryAttributeCreate("HCountry", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HCountry", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HPhone
		{
			get
			{
				return _h_phone;
			}
			set
			{
				_h_phone = value;
				AddDirectoryAttributeCreate("HPhone", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HPhone", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HFax
		{
			get
			{
				return _h_fax;
			}
			set
			{
				_h_fax = value;
				AddDirectoryAttributeCreate("HFax", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HFax", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HMobile
		{
			get
			{
				return _h_mobile;
			}
			set
			{
				_h_mobile = value;
				AddDirectoryAttributeCreate("HMobile", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HMobile", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string HWeb
		{
			get
			{
				return _h_web;
			}
			set
			{
				_h_web = value;
				AddDirectoryAttributeCreate("HWeb", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("HWeb", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BEmail
		{
			get
			{
				return _b_email;
			}
			set
			{
				_b_email = value;
				AddDirectoryAttributeCreate("BEmail", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BEmail", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BCompany
		{
			get
			{
				return _b_company;
			}
			set
			{
				_b_company = value;
				AddDirectoryAttributeCreate("BCompany", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BCompany", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BStreet
		{
			get
			{
				return _b_street;
			}
			set
			{
				_b_street = value;
				AddDirectoryAttributeCreate("BStreet", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BStreet", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BCity
		{
			get
			{
				return _b_city;
			}
			set
			{
				_b_city = value;
				AddDirectoryAttributeCreate("BCity", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BCity", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BState
		{
			get
			{
				return _b_state;
			}
			set
			{
				_b_state = value;
				AddDirectoryAttributeCreate("BState", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BState", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BZip
		{
			get
			{
				return _b_zip;
			}
			set
			{
				_b_zip = value;
				AddDirectoryAttributeCreate("BZip", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BZip", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BCountry
		{
			get
			{
				return _b_country;
			}
			set
			{
				_b_country = value;
				AddDirectoryAttributeCreate("BCountry", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BCountry", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BJobTitle
		{
			get
			{
				return _b_job_title;
			}
			set
			{
				_b_job_title = value;
				AddDirectoryAttributeCreate("BJobTitle", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BJobTitle", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BDepartment
		{
			get
			{
				return _b_department;
			}
			set
			{
				_b_department = value;
				AddDirectoryAttributeCreate("BDepartment", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BDepartment", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BOffice
		{
			get
			{
				return _b_office;
			}
			set
			{
				_b_office = value;
				AddDirectoryAttributeCreate("BOffice", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BOffice", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BPhone
		{
			get
			{
				return _b_phone;
			}
			set
			{
				_b_phone = value;
				AddDirectoryAttributeCreate("BPhone", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BPhone", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BFax
		{
			get
			{
				return _b_fax;
			}
			set
			{
				_b_fax = value;
				AddDirectoryAttributeCreate("BFax", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BFax", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string BWeb
		{
			get
			{
				return _b_web;
			}
			set
			{
				_b_web = value;
				AddDirectoryAttributeCreate("BWeb", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BWeb", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override byte BirthdayDay
		{
			get
			{
				return _birthday_day;
			}
			set
			{
				_birthday_day = value;
				// The number goes to LDAP as plain decimal text, e.g. 7 becomes "7"; Init reverses
				// this with Convert.ToByte.
				AddDirectoryAttributeCreate("BirthdayDay", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BirthdayDay", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override byte BirthdayMonth
		{
			get
			{
				return _birthday_month;
			}
			set
			{
				_birthday_month = value;
				AddDirectoryAttributeCreate("BirthdayMonth", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BirthdayMonth", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override short BirthdayYear
		{
			get
			{
				return _birthday_year;
			}
			set
			{
				_birthday_year = value;
				AddDirectoryAttributeCreate("BirthdayYear", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("BirthdayYear", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string OtherEmail
		{
			get
			{
				return _other_email;
			}
			set
			{
				_other_email = value;
				AddDirectoryAttributeCreate("OtherEmail", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("OtherEmail", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override ContactPrimaryEmail PrimaryEmail
		{
			get
			{
				return _primary_email;
			}
			set
			{
				_primary_email = value;
				// The enum is stored as its byte value rather than its name, matching the cast
				// from Convert.ToByte in Init.
				AddDirectoryAttributeCreate("PrimaryEmail", ((byte)value).ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("PrimaryEmail", ((byte)value).ToString(CultureInfo.InvariantCulture));
			}
		}

		public override long IDAddrPrev
		{
			get
			{
				return _id_addr_prev;
			}
			set
			{
				_id_addr_prev = value;
				AddDirectoryAttributeCreate("IDAddrPrev", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("IDAddrPrev", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override bool Tmp
		{
			get
			{
				return _tmp;
			}
			set
			{
				_tmp = value;
				AddDirectoryAttributeCreate("Tmp", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Tmp", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override AddressBookGroup[] Groups
		{
			get
			{
				return _groups;
			}
			set
			{
				// Groups are held in memory only; unlike the other setters, nothing is queued for
				// LDAP.
				_groups = value;
			}
		}

		public override int UseFrequency { 
			get
			{
				return _use_frequency;
			}
			set
			{
				_use_frequency = value;
				AddDirectoryAttributeCreate("UseFrequency", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("UseFrequency", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override bool AutoCreate {
			get
			{
				return _auto_create;
			}
			set
			{
				_auto_create = value;
				AddDirectoryAttributeCreate("AutoCreate", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("AutoCreate", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public override string StrID {
			get
			{
				// When no id is set, the getter derives one and caches it in the field. This does
				// not queue an attribute, and later changes to the name or emails do not alter the
				// cached id.
				if (string.IsNullOrEmpty(_str_id))
				{
					_str_id = GenerateStrID(this);
				}
				return _str_id;
			}
			set
			{
				_str_id = value;
				AddDirectoryAttributeCreate("StrID", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("StrID", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Picks the first non-empty source in a fixed order: full name, then the account part of
		/// the home, business and other emails as returned by MailBee, and finally the numeric
		/// address id. A contact with no name and no emails and id 0 gets "0".
		/// </summary>
		private static string GenerateStrID(AddressBookLdapContact contact)
		{
			if(!string.IsNullOrEmpty(contact._full_nm))
			{
				return contact._full_nm;
			}
			if (!string.IsNullOrEmpty(contact._email))
			{
				return MailBee.Mime.EmailAddress.GetAccountNameFromEmail(contact._email);
			}
			if (!string.IsNullOrEmpty(contact._b_email))
			{
				return MailBee.Mime.EmailAddress.GetAccountNameFromEmail(contact._b_email);
			}
			if (!string.IsNullOrEmpty(contact._other_email))
			{
				return MailBee.Mime.EmailAddress.GetAccountNameFromEmail(contact._other_email);
			}
			return contact._id_addr.ToString(CultureInfo.InvariantCulture);
		}

		public override DateTime DateModified
		{
			get
			{
				return _date_modified;
			}
			set
			{
				_date_modified = value;
				// The date is written in the invariant format, which Convert.ToDateTime in Init
				// parses back using the invariant culture.
				AddDirectoryAttributeCreate("DateModified", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("DateModified", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public void Init(SearchResultEntry ldapEntry, AddressBookLdapStorage storage)
		{
			string[] searchValue = null;
			// The DN from the server is kept as is, so GetDistinguishedName will not rebuild it.
			_distinguishedName = ldapEntry.DistinguishedName;
			foreach (DictionaryEntry attr in ldapEntry.Attributes)
			{
				// Each entry in the attribute collection holds a DirectoryAttribute as its value.
				DirectoryAttribute attribute = (DirectoryAttribute)attr.Value;
				_ldapAttributes.Add(attribute);

				// When group membership is searched through the contact, the values of the
				// configured attribute are captured for the group lookup at the end; if several
				// attributes match, the last one wins.
				if (_settings.Group.Contacts.SearchInContact
					&& string.Compare(attribute.Name, _settings.Group.Contacts.SearchValue, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					searchValue = AddressBookLdapHelper.GetDirectoryAttributeValue(attribute);
				}

				// All values of a multi-valued attribute come back as one combined string from the
				// helper, and every mapping below parses that one string.
				string value = AddressBookLdapHelper.GetDirectoryAttributeValueConcat(attribute);

				// Each property setting maps a property name (key) to an LDAP attribute name
				// (value). Several keys may map to the same attribute, and each of them is then
				// filled from it.
				foreach (KeyValuePair<string, string> property in _settings.Contact.Properties)
				{
					if (string.Compare(property.Value, attribute.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						// Keys are matched in lower case, so the settings may spell them in any
						// case; unknown keys fall to default and are ignored. Numeric conversions
						// throw FormatException on text that is not a number and turn null into 0.
						switch (property.Key.ToLower())
						{
							case "idaddr":
								// Fields are assigned directly instead of through the setters so
								// that loading an entry queues no create or modify attributes.
								_id_addr = Convert.ToInt64(value);
								break;
							case "iduser":
								_id_user = Convert.ToInt32(value);
								break;
							case "hemail":
								_email = Convert.ToString(value);
								break;
							case "fullname":
								_full_nm = Convert.ToString(value);
								break;
							case "notes":
								_notes = Convert.ToString(value);
								break;
							case "usefriendlyname":
								_use_friendly_nm = Convert.ToBoolean(value);
								break;
							case "hstreet":
								_h_street = Convert.ToString(value);
								break;
							case "hcity":
								_h_city = Convert.ToString(value);
								break;
							case "hstate":
								_h_state = Convert.ToString(value);
								break;
							case "hzip":
								_h_zip = Convert.ToString(value);
								break;
							case "hcountry":
								_h_country = Convert.ToString(value);
								break;
							case "hphone":
								_h_phone = Convert.ToString(value);
								break;
							case "hfax":
								_h_fax = Convert.ToString(value);
								break;
							case "hmobile":
								_h_mobile = Convert.ToString(value);
								break;
							case "hweb":
								_h_web = Convert.ToString(value);
								break;
							case "bemail":
								_b_email = Convert.ToString(value);
								break;
							case "bcompany":
								_b_company = Convert.ToString(value);
								break;
							case "bstreet":
								_b_street = Convert.ToString(value);
								break;
							case "bcity":
								_b_city = Convert.ToString(value);
								break;
							case "bstate":
								_b_state = Convert.ToString(value);
								break;
							case "bzip":
								_b_zip = Convert.ToString(value);
								break;
							case "bcountry":
								_b_country = Convert.ToString(value);
								break;
							case "bjobtitle":
								_b_job_title = Convert.ToString(value);
								break;
							case "bdepartment":
								_b_department = Convert.ToString(value);
								break;
							case "boffice":
								_b_office = Convert.ToString(value);
								break;
							case "bphone":
								_b_phone = Convert.ToString(value);
								break;
							case "bfax":
								_b_fax = Convert.ToString(value);
								break;
							case "bweb":
								_b_web = Convert.ToString(value);
								break;
							case "birthdayday":
								_birthday_day = Convert.ToByte(value);
								break;
							case "birthdaymonth":
								_birthday_month = Convert.ToByte(value);
								break;
							case "birthdayyear":
								_birthday_year = Convert.ToInt16(value);
								break;
							case "otheremail":
								_other_email = Convert.ToString(value);
								break;
							case "primaryemail":
								_primary_email = (ContactPrimaryEmail)Convert.ToByte(value);
								break;
							case "idaddrprev":
								_id_addr_prev = Convert.ToInt64(value);
								break;
							case "usefrequency":
								_use_frequency = Convert.ToInt32(value);
								break;
							case "strid":
								_str_id = Convert.ToString(value);
								break;
							case "datemodified":
								_date_modified = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
								break;
							default:
								break;
						}
					}
				}

				// Extra properties are matched to the attribute the same way; the loaded value
				// replaces the default seeded by the constructor.
				foreach (AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct property in _settings.Contact.OtherProperties)
				{
					if (string.Compare(property.Value, attribute.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						if (_otherLdapAttributes.ContainsKey(property.Name))
						{
							_otherLdapAttributes[property.Name] = Convert.ToString(value);
						}
						else
						{
							_otherLdapAttributes.Add(property.Name, Convert.ToString(value));
						}
					}
				}
			}
			// Without a storage the contact is loaded with no group lookup, leaving the groups
			// unchanged. The lookup uses the StrID read from the entry, not a generated one.
			if(storage != null)
			{
				_groups = storage.GetContactGroups(_str_id, false, searchValue);
			}
		}

		public DirectoryAttribute[] GetLdapAttributesForCreate()
		{
			// Extra properties are added only here, at creation time, rather than in
			// SetOtherAttributeValue alone, so each new entry also gets the configured defaults.
			foreach (AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct property in _settings.Contact.OtherProperties)
			{
				// For each extra property, the current value is queued if it is non-empty and differs
				// from the default. Otherwise a non-empty default, with its email wildcards replaced,
				// is queued. How a second entry for the same name is handled depends on the helper.
				if (_otherLdapAttributes.ContainsKey(property.Name) && !string.IsNullOrEmpty(_otherLdapAttributes[property.Name])
					&& _otherLdapAttributes[property.Name] != property.DefaultValue)
				{
					AddDirectoryAttributeCreate(property.Name, _otherLdapAttributes[property.Name]);
				}
				else if (!string.IsNullOrEmpty(property.DefaultValue))
				{
					AddDirectoryAttributeCreate(property.Name, AddressBookLdapHelper.ReplaceWildcardsByEmail(property.DefaultValue, _email));
				}
			}

			// Taking the array and clearing both lists makes the call one-shot: a second call, or
			// a following GetLdapAttributesForModify, returns only what was set since.
			var result = _createAttributes.ToArray();
			_createAttributes.Clear();
			_modificationsAttribute.Clear();

			return result;
		}

		public DirectoryAttributeModification[] GetLdapAttributesForModify()
		{
			// Clears the create list as well, so changes already sent as modifications are not
			// sent again if the same object is later created.
			var result = _modificationsAttribute.ToArray();
			_createAttributes.Clear();
			_modificationsAttribute.Clear();

			return result;
		}

		/// <summary>
		/// Dictionary key collections are live views, so names added later by Init or
		/// SetOtherAttributeValue show up in a collection obtained earlier.
		/// </summary>
		public Dictionary<string, string>.KeyCollection GetOtherAttributesNames()
		{
			return _otherLdapAttributes.Keys;
		}

		/// <summary>
		/// Returns null for a name that was never configured, loaded or set, because TryGetValue
		/// leaves the default for a missing key.
		/// </summary>
		public string GetOtherAttributeValue(string attributeName)
		{
			string result = null;
			_otherLdapAttributes.TryGetValue(attributeName, out result);
			return result;
		}

		public void SetOtherAttributeValue(string attributeName, string value)
		{
			// A name that the helper cannot map to an LDAP attribute for contacts is ignored
			// without error, and nothing is queued.
			string setting = AddressBookLdapHelper.GetLdapAttributeNameByProperty(attributeName, _settings, AddressBookLdapEntryType.Contact);
			if (setting != null)
			{
				if (_otherLdapAttributes.ContainsKey(attributeName))
				{
					_otherLdapAttributes[attributeName] = value;
				}
				else
				{
					_otherLdapAttributes.Add(attributeName, value);
				}
				// The value is queued under the property name; the helpers look up the matching
				// LDAP attribute in the settings, as for the standard properties.
				AddDirectoryAttributeCreate(attributeName, value);
				AddDirectoryAttributeModification(attributeName, value);
			}
		}

		public string GetDistinguishedName(AddressBookLdapStorage storage)
		{
			// Only builds a DN when none is known; the storage is needed only on this path, to
			// expand the base DN.
			if (string.IsNullOrEmpty(_distinguishedName)
				&& _settings != null)
			{
				foreach (KeyValuePair<string, string> property in _settings.Contact.Properties)
				{
					// The RDN attribute is the LDAP name mapped to StrID. With "StrID" mapped to
					// "cn", StrID "Smith, Jo" and a base DN that expands to "ou=book", the result
					// is "cn=Smith\, Jo,ou=book". Without a StrID mapping the DN stays empty and
					// is returned as such.
					if (string.Compare(property.Key, "StrID", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						// Reading StrID here may generate the id, so the DN reflects the name or
						// emails at the time of this first call.
						_distinguishedName = string.Format("{0}={1},{2}", property.Value, EscapeDnValue(StrID), storage.ReplaceWildcardsByAccount(_settings.Ldap.BaseDn));
						break;
					}
				}
			}
			return _distinguishedName;
		}

		public void SetDistinguishedName(string dn)
		{
			_distinguishedName = dn;
		}

		/// <summary>
		/// Escapes a value for use in a DN. The listed special characters are always escaped, a
		/// space or '#' only when first, a space also when last, and NUL becomes "\00". Tracing "
		/// #a,b " gives "\ #a\,b\ ", since the '#' is not at the start.
		/// </summary>
		private static string EscapeDnValue(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				if (c == ',' || c == '+' || c == '"' || c == '\\' || c == '<' || c == '>' || c == ';' || c == '='
					|| ((c == ' ' || c == '#') && i == 0)
					|| (c == ' ' && i == value.Length - 1))
				{
					sb.Append('\\').Append(c);
				}
				else if (c == '\0')
				{
					sb.Append("\\00");
				}
				else
				{
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		private void AddDirectoryAttributeCreate(string property, string value)
		{
			// Passes the settings and entry type so the helper can map the property name to the
			// configured LDAP attribute before adding to the create list.
			AddressBookLdapHelper.AddDirectoryAttributeCreateToList(_createAttributes, property, value, _settings, AddressBookLdapEntryType.Contact);
		}

		private void AddDirectoryAttributeModification(string property, string value)
		{
			// Same as the create case, but the helper builds a modification for the update list
			// instead.
			AddressBookLdapHelper.AddDirectoryAttributeModificationToList(_modificationsAttribute, property, value, _settings, AddressBookLdapEntryType.Contact);
		}
	}
}
