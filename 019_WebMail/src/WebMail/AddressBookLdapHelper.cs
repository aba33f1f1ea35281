/*
 * Static helpers for the LDAP address book classes: they translate between application property
 * names and LDAP attribute names through the settings, build the pending create and modify lists,
 * expand email wildcards, escape filter values and build search filters, decode attribute values
 * as UTF-8, and compare group/contact list items for sorting.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Globalization;
using System.Text;
using MailBee.Mime;

namespace WebMail
{
	public class AddressBookLdapHelper
	{
		/// <summary>
		/// Checks regular properties before other properties, both case-insensitively, and returns
		/// the first match. It returns null for an unmapped name or for an entry type that is
		/// neither Contact nor Group.
		/// </summary>
		public static string GetLdapAttributeNameByProperty(string property, AddressBookLdapSettings settings,
			AddressBookLdapEntryType entry)
		{
			Dictionary<string, string> properties = null;
			List<AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct> otherProperties = null;

			if (entry == AddressBookLdapEntryType.Contact)
			{
				properties = settings.Contact.Properties;
				otherProperties = settings.Contact.OtherProperties;
			}
			else if (entry == AddressBookLdapEntryType.Group)
			{
				properties = settings.Group.Properties;
				otherProperties = settings.Group.OtherProperties;
			}

			if (properties != null)
			{
				foreach (KeyValuePair<string, string> pair in properties)
				{
					if (string.Compare(property, pair.Key, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						return pair.Value;
					}
				}
			}

			if (otherProperties != null)
			{
				foreach (
					AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct otherProperty in
						otherProperties)
				{
					if (string.Compare(property, otherProperty.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						return otherProperty.Value;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// The reverse of GetLdapAttributeNameByProperty: it matches on the LDAP attribute and
		/// returns the property name, with regular properties again taking precedence.
		/// </summary>
		public static string GetPropertyNameByLdapAttribute(string attribute, AddressBookLdapSettings settings,
			AddressBookLdapEntryType entry)
		{
			Dictionary<string, string> properties = null;
			List<AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct> otherProperties = null;

			if (entry == AddressBookLdapEntryType.Contact)
			{
				properties = settings.Contact.Properties;
				otherProperties = settings.Contact.OtherProperties;
			}
			else if (entry == AddressBookLdapEntryType.Group)
			{
				properties = settings.Group.Properties;
				otherProperties = settings.Group.OtherProperties;
			}

			if (properties != null)
			{
				foreach (KeyValuePair<string, string> pair in properties)
				{
					if (string.Compare(attribute, pair.Value, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						return pair.Key;
					}
				}
			}

			if (otherProperties != null)
			{
				foreach (
					AddressBookLdapSettings.EntityLdapSettings.OtherPropertyStruct otherProperty in
						otherProperties)
				{
					if (string.Compare(attribute, otherProperty.Value, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						return otherProperty.Name;
					}
				}
			}
			return null;
		}

		public static string GetContactPropertyValueAsString(AddressBookLdapContact contact, string propertyName)
		{
			// Names are lowercased with the invariant culture; unknown names give an empty string,
			// while string members are returned as they are and may be null.
			switch (propertyName.ToLower(CultureInfo.InvariantCulture))
			{
				case "idaddr":
					return contact.IDAddr.ToString(CultureInfo.InvariantCulture);
				case "iduser":
					return contact.IDUser.ToString(CultureInfo.InvariantCulture);
				case "hemail":
					return contact.HEmail;
				case "fullname":
					return contact.FullName;
				case "notes":
					return contact.Notes;
				case "usefriendlyname":
					return contact.UseFriendlyName.ToString(CultureInfo.InvariantCulture);
				case "hstreet":
					return contact.HStreet;
				case "hcity":
					return contact.HCity;
				case "hstate":
					return contact.HState;
				case "hzip":
					return contact.HZip;
				case "hcountry":
					return contact.HCountry;
				case "hphone":
					return contact.HPhone;
				case "hfax":
					return contact.HFax;
				case "hmobile":
					return contact.HMobile;
				case "hweb":
					return contact.HWeb;
				case "bemail":
					return contact.BEmail;
				case "bcompany":
					return contact.BCompany;
				case "bstreet":
					return contact.BStreet;
				case "bcity":
					return contact.BCity;
				case "bstate":
					return contact.BState;
				case "bzip":
					return contact.BZip;
				case "bcountry":
					return contact.BCountry;
				case "bjobtitle":
					return contact.BJobTitle;
				case "bdepartment":
					return contact.BDepartment;
				case "boffice":
					return contact.BOffice;
				case "bphone":
					return contact.BPhone;
				case "bfax":
					return contact.BFax;
				case "bweb":
					return contact.BWeb;
				case "birthdayday":
					return contact.BirthdayDay.ToString(CultureInfo.InvariantCulture);
				case "birthdaymonth":
					return contact.BirthdayMonth.ToString(CultureInfo.InvariantCulture);
				case "birthdayyear":
					return contact.BirthdayYear.ToString(CultureInfo.InvariantCulture);
				case "otheremail":
					return contact.OtherEmail;
				case "primaryemail":
					// The enum is written as its integer value, not as its name.
					return ((int) contact.PrimaryEmail).ToString(CultureInfo.InvariantCulture);
				case "idaddrprev":
					return contact.IDAddrPrev.ToString(CultureInfo.InvariantCulture);
				case "usefrequency":
					return contact.UseFrequency.ToString(CultureInfo.InvariantCulture);
				case "strid":
					return contact.StrID;
				case "datemodified":
					return contact.DateModified.ToString(CultureInfo.InvariantCulture);
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Skips unmapped properties and empty values. A queued attribute with the same name is
		/// overwritten in place, so the last value wins and the original position is kept.
		/// </summary>
		public static void AddDirectoryAttributeCreateToList(List<DirectoryAttribute> dest, string property, string value,
			AddressBookLdapSettings settings, AddressBookLdapEntryType entryType)
		{
			string ldapAttributeName = GetLdapAttributeNameByProperty(property, settings, entryType);

			if (ldapAttributeName != null && !string.IsNullOrEmpty(value))
			{
				DirectoryAttribute da = new DirectoryAttribute(ldapAttributeName, value);
				int lastIndex = dest.FindIndex(delegate(DirectoryAttribute otherDa)
				{
					return (string.Compare(da.Name, otherDa.Name, StringComparison.InvariantCultureIgnoreCase) == 0);
				});

				if (lastIndex >= 0)
				{
					dest[lastIndex] = da;
				}
				else
				{
					dest.Add(da);
				}
			}
		}

		/// <summary>
		/// Always uses Replace; an empty value produces a replace with no values, which under LDAP
		/// deletes the attribute on modify. Same-named entries are overwritten like in the create
		/// list.
		/// </summary>
		public static void AddDirectoryAttributeModificationToList(List<DirectoryAttributeModification> dest, string property,
			string value, AddressBookLdapSettings settings, AddressBookLdapEntryType entryType)
		{
			string ldapAttributeName = GetLdapAttributeNameByProperty(property, settings, entryType);

			if (ldapAttributeName != null)
			{
				DirectoryAttributeModification dam = new DirectoryAttributeModification();

				dam.Name = ldapAttributeName;
				dam.Operation = DirectoryAttributeOperation.Replace;

				if (!string.IsNullOrEmpty(value))
				{
					dam.Add(value);
				}
				else
				{
					dam.Clear();
				}

				int lastIndex = dest.FindIndex(delegate(DirectoryAttributeModification otherDa)
				{
					return (string.Compare(dam.Name, otherDa.Name, StringComparison.InvariantCultureIgnoreCase) == 0);
				});

				if (lastIndex >= 0)
				{
					dest[lastIndex] = dam;
				}
				else
				{
					dest.Add(dam);
				}
			}
		}

		/// <summary>
		/// A null or empty source gives an empty string. Otherwise, for example, "grp-%u" with an
		/// email whose account part is "team" becomes "grp-team".
		/// </summary>
		public static string ReplaceWildcardsByEmail(string source, string email)
		{
			StringBuilder sb = new StringBuilder(source);
			if (!string.IsNullOrEmpty(source))
			{
				sb.Replace("%e", email);
				sb.Replace("%u", EmailAddress.GetAccountNameFromEmail(email));
				sb.Replace("%d", EmailAddress.GetDomainFromEmail(email));
				return sb.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Backslashes are escaped first so that the escapes added next are not escaped again; for
		/// example "a(b)" becomes "a\28b\29".
		/// </summary>
		public static string EscapeLdapFilterValue(string value)
		{
			StringBuilder resBuilder = new StringBuilder(value);
			resBuilder.Replace("\\", "\\5c");
			resBuilder.Replace("(", "\\28");
			resBuilder.Replace(")", "\\29");
			resBuilder.Replace("\0", "\\00");

			return resBuilder.ToString();
		}

		/// <summary>
		/// Object classes and fields are inserted unescaped; only the value is escaped, and no
		/// wildcards are added. For classes person and inetOrgPerson with andClasses false, fields
		/// cn and mail, and value "jo", the result is
		/// "(&amp;(|(objectClass=person)(objectClass=inetOrgPerson))(|(cn=jo)(mail=jo)))"; with an
		/// empty value it is just the class clause.
		/// </summary>
		public static string CreateLdapSearchFilter(string[] objectClasses, bool andClasses, string[] fields, string value)
		{
			StringBuilder resultBuilder = new StringBuilder(String.Format("({0}", (andClasses) ? "&" : "|"));
			foreach (string objectClass in objectClasses)
			{
				resultBuilder.AppendFormat("(objectClass={0})", objectClass);
			}

			if (!string.IsNullOrEmpty(value))
			{
				value = EscapeLdapFilterValue(value);
				resultBuilder.Insert(0, "(&");
				resultBuilder.Append(")(|");

				foreach (string field in fields)
				{
					resultBuilder.AppendFormat("({0}={1})", field, value);
				}

				resultBuilder.Append(")");
			}

			resultBuilder.Append(")");
			return resultBuilder.ToString();
		}

		public static string[] GetDirectoryAttributeValue(DirectoryAttribute da)
		{
			List<string> values = new List<string>();

			// Values that are not byte arrays are skipped, so they never appear in the result.
			foreach (object obj in da)
			{
				byte[] objBytes = obj as Byte[];
				if (objBytes != null)
				{
					values.Add(Encoding.UTF8.GetString(objBytes));
				}
			}

			return values.ToArray();
		}

		/// <summary>
		/// An attribute with no byte values gives an empty string.
		/// </summary>
		public static string GetDirectoryAttributeValueConcat(DirectoryAttribute da)
		{
			string[] values = GetDirectoryAttributeValue(da);
			return string.Join(",", values);
		}

		/// <summary>
		/// Non-groups compare lower than groups, so an ascending sort lists contacts before groups.
		/// </summary>
		public static int CompareAddressBookGroupContactByIsGroup(AddressBookGroupContact x, AddressBookGroupContact y)
		{
			int ret = 0;
			if (x.isGroup == y.isGroup)
			{
				ret = 0;
			}
			else if (x.isGroup && !y.isGroup)
			{
				ret = 1;
			}
			else if (!x.isGroup && y.isGroup)
			{
				ret = -1;
			}
			return ret;
		}

		/// <summary>
		/// A null name sorts before any non-null name; other names are compared case-insensitively
		/// with the invariant culture.
		/// </summary>
		public static int CompareAddressBookGroupContactByName(AddressBookGroupContact x, AddressBookGroupContact y)
		{
			if (x.fullname == null)
			{
				if (y.fullname == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (y.fullname == null)
				{
					return 1;
				}
				else
				{
					return string.Compare(x.fullname, y.fullname, StringComparison.InvariantCultureIgnoreCase);
				}
			}
		}

		/// <summary>
		/// Same ordering as the name comparer, applied to email.
		/// </summary>
		public static int CompareAddressBookGroupContactByEmail(AddressBookGroupContact x, AddressBookGroupContact y)
		{
			if (x.email == null)
			{
				if (y.email == null)
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (y.email == null)
				{
					return 1;
				}
				else
				{
					return string.Compare(x.email, y.email, StringComparison.InvariantCultureIgnoreCase);
				}
			}
		}
	}
}
