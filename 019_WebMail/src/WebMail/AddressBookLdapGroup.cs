/*
 * Represents an address book group stored as an LDAP entry, mapping the inherited group properties
 * to LDAP attributes through the group section of the settings. The scalar property setters store
 * the value in the inherited field and queue it twice: as an attribute for creating a new entry
 * and as a replace modification for updating an existing one. Init fills the fields, the
 * configured "other" attributes and the contact list from a search result without touching those
 * queues. GetLdapAttributesForCreate or GetLdapAttributesForModify then returns one queue and
 * empties both. GetDistinguishedName builds a DN from StrID and the base DN when none was loaded
 * or set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Globalization;
using System.Text;

namespace WebMail
{
	public class AddressBookLdapGroup : AddressBookGroup
	{
		/// <summary>
		/// Source of the property-to-attribute mappings, the contacts lookup mode and the base DN;
		/// the constructor dereferences it, so it must not be null.
		/// </summary>
		protected AddressBookLdapSettings _settings;

		/// <summary>
		/// Pending create attributes, at most one per LDAP attribute name (case-insensitive),
		/// because the helper replaces an entry with the same name.
		/// </summary>
		protected List<DirectoryAttribute> _createAttributes = new List<DirectoryAttribute>();
		/// <summary>
		/// Pending replace modifications, deduplicated by LDAP attribute name in the same way as
		/// the create list.
		/// </summary>
		protected List<DirectoryAttributeModification> _modificationsAttribute =
			new List<DirectoryAttributeModification>();

		/// <summary>
		/// Stays empty until Init, SetDistinguishedName or GetDistinguishedName fills it.
		/// </summary>
		protected string _distinguishedName = string.Empty;

		/// <summary>
		/// Raw attributes read by Init, searched by GetLdapAttributeValue.
		/// </summary>
		protected List<DirectoryAttribute> _ldapAttributes = new List<DirectoryAttribute>();

		/// <summary>
		/// Keyed by the configured other-property name, not by the LDAP attribute name, with the
		/// default case-sensitive comparer.
		/// </summary>
		protected Dictionary<string, string> _otherLdapAttributes = new Dictionary<string, string>();

		public AddressBookLdapGroup(AddressBookLdapSettings settings)
		{
			_settings = settings;

			// Seeds each configured other property with its default value; if two share a name,
			// the first default is kept.
			foreach (AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct
				otherProperty in _settings.Group.OtherProperties)
			{
				if (!_otherLdapAttributes.ContainsKey(otherProperty.Name))
				{
					_otherLdapAttributes.Add(otherProperty.Name, otherProperty.DefaultValue);
				}
			}
		}

		#region Properties

		public override int IDGroup
		{
			set
			{
				_id_group = value;

				// The create queue drops empty values, while the modify queue turns them into a
				// replace with no values; properties without a mapping in the settings are not
				// queued at all.
				AddDirectoryAttributeCreate("IDGroup", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("IDGroup", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _id_group;
			}
		}

		public override int IDUser
		{
			set
			{
				_id_user = value;

				AddDirectoryAttributeCreate("IDUser", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("IDUser", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _id_user;
			}
		}

		public override string GroupName
		{
			set
			{
				_group_nm = value;

				// ToString is called on the value, so a null group name throws here; the same
				// holds for the other string setters.
				AddDirectoryAttributeCreate("GroupName", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("GroupName", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _group_nm;
			}
		}

		public override AddressBookContact[] Contacts
		{
			// Contact arrays are only stored; they are not queued as LDAP attributes.
			set
			{
				_contacts = value;
			}
			get
			{
				return _contacts;
			}
		}

		public override AddressBookContact[] NewContacts
		{
			set
			{
				_newContacts = value;
			}
			get
			{
				return _newContacts;
			}
		}

		public override int UseFrequency
		{
			set
			{
				_use_frequency = value;

				AddDirectoryAttributeCreate("UseFrequency", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("UseFrequency", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _use_frequency;
			}
		}

		public override string Email
		{
			set
			{
				_email = value;

				AddDirectoryAttributeCreate("Email", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Email", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _email;
			}
		}

		public override string Company
		{
			set
			{
				_company = value;

				AddDirectoryAttributeCreate("Company", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Company", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _company;
			}
		}

		public override string Street
		{
			set
			{
				_street = value;

				AddDirectoryAttributeCreate("Street", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Street", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _street;
			}
		}

		public override string City
		{
			set
			{
				_city = value;

				AddDirectoryAttributeCreate("City", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("City", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _city;
			}
		}

		public override string State
		{
			set
			{
				_state = value;

				AddDirectoryAttributeCreate("State", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("State", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _state;
			}
		}

		public override string Zip
		{
			set
			{
				_zip = value;

				AddDirectoryAttributeCreate("Zip", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Zip", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _zip;
			}
		}

		public override string Country
		{
			set
			{
				_country = value;

				AddDirectoryAttributeCreate("Country", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Country", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _country;
			}
		}

		public override string Phone
		{
			set
			{
				_phone = value;

				AddDirectoryAttributeCreate("Phone", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Phone", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _phone;
			}
		}

		public override string Fax
		{
			set
			{
				_fax = value;

				AddDirectoryAttributeCreate("Fax", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Fax", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _fax;
			}
		}

		public override string Web
		{
			set
			{
				_web = value;

				AddDirectoryAttributeCreate("Web", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Web", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _web;
			}
		}

		public override bool Organization
		{
			set
			{
				_organization = value;

				// Written as "True" or "False", which Convert.ToBoolean in Init reads back.
				AddDirectoryAttributeCreate("Organization", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("Organization", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				return _organization;
			}
		}

		public override string StrID
		{
			set
			{
				_str_id = value;

				AddDirectoryAttributeCreate("StrID", value.ToString(CultureInfo.InvariantCulture));
				AddDirectoryAttributeModification("StrID", value.ToString(CultureInfo.InvariantCulture));
			}
			get
			{
				// Generated lazily and cached, but not queued; for example, an empty name with
				// IDGroup 42 gives "42".
				if (string.IsNullOrEmpty(_str_id))
				{
					_str_id = GenerateStrID(this);
				}
				return _str_id;
			}
		}

		#endregion

		/// <summary>
		/// Prefers the group name and falls back to the numeric id in invariant form.
		/// </summary>
		private static string GenerateStrID(AddressBookLdapGroup group)
		{
			if (!string.IsNullOrEmpty(group._group_nm))
			{
				return group._group_nm;
			}
			return group._id_group.ToString(CultureInfo.InvariantCulture);
		}

		#region Methods

		/// <summary>
		/// Copies each attribute of the entry into _ldapAttributes and the mapped fields, writing
		/// fields directly so nothing is queued. When SearchInContact is false, the values of the
		/// configured contacts attribute are looked up in storage as contact keys; otherwise
		/// storage is queried for the group's contacts after all attributes are read. Contacts is
		/// replaced in every case, with an empty array when loadContacts is false.
		/// </summary>
		public void Init(SearchResultEntry ldapEntry, AddressBookLdapStorage storage, bool loadContacts)
		{
			_distinguishedName = ldapEntry.DistinguishedName;

			List<AddressBookContact> contactsList = new List<AddressBookContact>();

			foreach (DictionaryEntry de in ldapEntry.Attributes)
			{
				DirectoryAttribute da = (DirectoryAttribute) de.Value;
				_ldapAttributes.Add(da);

				if (string.Compare(da.Name, _settings.Group.Contacts.SearchValue,
					StringComparison.InvariantCultureIgnoreCase) == 0 &&
					!_settings.Group.Contacts.SearchInContact)
				{
					// Each value is passed to storage.GetContact; keys that return null are
					// skipped.
					if (loadContacts)
					{
						foreach (string contact in AddressBookLdapHelper.GetDirectoryAttributeValue(da))
						{
							AddressBookContact cnt = storage.GetContact(contact, false);
							if (cnt != null)
							{
								contactsList.Add(cnt);
							}
						}
					}
				}

				// Multiple values are joined with commas, so values "a" and "b" become "a,b".
				string res = AddressBookLdapHelper.GetDirectoryAttributeValueConcat(da);

				// Several property keys may map to the same attribute; each match is applied, and
				// keys not listed in the switch are ignored.
				foreach (KeyValuePair<string, string> pair in _settings.Group.Properties)
				{
					if (string.Compare(pair.Value, da.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						switch (pair.Key.ToLower())
						{
							case "idgroup":
								// Convert.ToInt32 throws FormatException on non-numeric text,
								// including joined multi-values such as "1,2".
								_id_group = Convert.ToInt32(res);
								break;
							case "iduser":
								_id_user = Convert.ToInt32(res);
								break;
							case "groupname":
								_group_nm = Convert.ToString(res);
								break;
							case "usefrequency":
								_use_frequency = Convert.ToInt32(res);
								break;
							case "email":
								_email = Convert.ToString(res);
								break;
							case "company":
								_company = Convert.ToString(res);
								break;
							case "street":
								_street = Convert.ToString(res);
								break;
							case "city":
								_city = Convert.ToString(res);
								break;
							case "state":
								_state = Convert.ToString(res);
								break;
							case "zip":
								_zip = Convert.ToString(res);
								break;
							case "country":
								_country = Convert.ToString(res);
								break;
							case "phone":
								_phone = Convert.ToString(res);
								break;
							case "fax":
								_fax = Convert.ToString(res);
								break;
							case "web":
								_web = Convert.ToString(res);
								break;
							case "organization":
								_organization = Convert.ToBoolean(res);
								break;
							case "strid":
								_str_id = Convert.ToString(res);
								break;
						}
					}
				}

				// Overwrites the defaults seeded by the constructor with the values stored in
				// LDAP.
				foreach (AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct otherProperty in _settings.Group.OtherProperties)
				{
					if (string.Compare(otherProperty.Value, da.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						if (_otherLdapAttributes.ContainsKey(otherProperty.Name))
						{
							_otherLdapAttributes[otherProperty.Name] = Convert.ToString(res);
						}
						else
						{
							_otherLdapAttributes.Add(otherProperty.Name, Convert.ToString(res));
						}
					}
				}
			}

			// Both operands are bools, so & gives the same result as &&; contacts come only from
			// this query in this mode, because the attribute branch above is skipped.
			if (_settings.Group.Contacts.SearchInContact & loadContacts)
			{
				AddressBookLdapContact[] contacts = storage.GetGroupContacts(this);
				if (contacts != null)
				{
					contactsList.AddRange(contacts);
				}
			}

			_contacts = contactsList.ToArray();
		}

		/// <summary>
		/// Queues the other attributes last, so they replace any same-named attribute already
		/// queued; returns the create list and then empties both queues, discarding pending
		/// modifications as well.
		/// </summary>
		public DirectoryAttribute[] GetLdapAttributesForCreate()
		{
			foreach (
				AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct otherProperty in
					_settings.Group.OtherProperties)
			{
				if (_otherLdapAttributes.ContainsKey(otherProperty.Name))
				{
					string otherValue = _otherLdapAttributes[otherProperty.Name];
					// A value still equal to its default has %e, %u and %d expanded from the group
					// email; a changed value is sent as is.
					if (!string.IsNullOrEmpty(otherValue) && otherValue == otherProperty.DefaultValue)
					{
						otherValue = AddressBookLdapHelper.ReplaceWildcardsByEmail(otherValue, _email);
					}
					AddDirectoryAttributeCreate(otherProperty.Name, otherValue);
				}
				else if (!string.IsNullOrEmpty(otherProperty.DefaultValue))
				{
					AddDirectoryAttributeCreate(otherProperty.Name,
						AddressBookLdapHelper.ReplaceWildcardsByEmail(otherProperty.DefaultValue, _email));
				}
			}

			DirectoryAttribute[] result = _createAttributes.ToArray();

			_createAttributes.Clear();
			_modificationsAttribute.Clear();

			return result;
		}

		/// <summary>
		/// Returns the replace modifications queued since the last drain and empties both queues.
		/// </summary>
		public DirectoryAttributeModification[] GetLdapAttributesForModify()
		{
			DirectoryAttributeModification[] result = _modificationsAttribute.ToArray();

			_createAttributes.Clear();
			_modificationsAttribute.Clear();


			return result;
		}

		/// <summary>
		/// Returns the first match by case-insensitive name, with its values joined by commas; null
		/// if absent or if Init was never called.
		/// </summary>
		public string GetLdapAttributeValue(string ldapAttributeName)
		{
			foreach (DirectoryAttribute da in _ldapAttributes)
			{
				if (string.Compare(ldapAttributeName, da.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					return AddressBookLdapHelper.GetDirectoryAttributeValueConcat(da);
				}
			}
			return null;
		}

		/// <summary>
		/// A live view, so keys added later by SetOtherAttributeValue or Init show up in it.
		/// </summary>
		public Dictionary<string, string>.KeyCollection GetOtherAttributesNames()
		{
			return _otherLdapAttributes.Keys;
		}

		/// <summary>
		/// Null when the name is not present; the lookup is case-sensitive.
		/// </summary>
		public string GetOtherAttributeValue(string attributeName)
		{
			string attributeValue = null;
			_otherLdapAttributes.TryGetValue(attributeName, out attributeValue);

			return attributeValue;
		}

		/// <summary>
		/// Acts only when the name maps to an LDAP attribute, either as a regular or an other
		/// property; unknown names are ignored without error.
		/// </summary>
		public void SetOtherAttributeValue(string attributeName, string value)
		{
			string ldapAttribute =
				AddressBookLdapHelper.GetLdapAttributeNameByProperty(attributeName, _settings,
					AddressBookLdapEntryType.Group);

			if (ldapAttribute != null)
			{
				if (_otherLdapAttributes.ContainsKey(attributeName))
				{
					_otherLdapAttributes[attributeName] = value;
				}
				else
				{
					_otherLdapAttributes.Add(attributeName, value);
				}

				AddDirectoryAttributeCreate(attributeName, value);
				AddDirectoryAttributeModification(attributeName, value);
			}
		}

		/// <summary>
		/// Used only when no DN is cached. The LDAP attribute mapped to StrID becomes the RDN, e.g.
		/// mapping cn and StrID "Sales, EU" give "cn=Sales\, EU," followed by the expanded base DN.
		/// Without a StrID mapping it returns an empty string, and the built DN is cached.
		/// </summary>
		public string GetDistinguishedName(AddressBookLdapStorage storage)
		{
			if (string.IsNullOrEmpty(_distinguishedName) && _settings != null)
			{
				foreach (KeyValuePair<string, string> pair in _settings.Group.Properties)
				{
					if (string.Compare(pair.Key, "StrID", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						_distinguishedName = string.Format("{0}={1},{2}",
							pair.Value, EscapeDnAttributeValue(StrID), storage.ReplaceWildcardsByAccount(_settings.Ldap.BaseDn));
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
		/// Backslash-prefixes DN special characters, writes NUL as \00, and escapes a leading or
		/// trailing space and a leading '#'; for example "#a " becomes "\#a\ ".
		/// </summary>
		private static string EscapeDnAttributeValue(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			StringBuilder sb = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				char c = value[i];
				switch (c)
				{
					case '\\':
					case ',':
					case '+':
					case '"':
					case '<':
					case '>':
					case ';':
					case '=':
						sb.Append('\\').Append(c);
						break;
					case '\0':
						sb.Append("\\00");
						break;
					default:
						if ((c == ' ' && (i == 0 || i == value.Length - 1)) || (c == '#' && i == 0))
						{
							sb.Append('\\');
						}
						sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Both helpers resolve the property through the group mappings of the settings.
		/// </summary>
		private void AddDirectoryAttributeCreate(string property, string value)
		{
			AddressBookLdapHelper.AddDirectoryAttributeCreateToList(
				_createAttributes, property, value, _settings, AddressBookLdapEntryType.Group);
		}

		private void AddDirectoryAttributeModification(string property, string value)
		{
			AddressBookLdapHelper.AddDirectoryAttributeModificationToList(
				_modificationsAttribute, property, value, _settings, AddressBookLdapEntryType.Group);
		}

		#endregion
	}
}
