/*
 * Builds an address book's LDAP configuration from an XML file. The static Load parses the file
 * and hands the first AddressBook/Ldap, Contact, Group and SearchFields element, if present, to
 * the matching nested settings object's LoadFromXml. Any section that is absent keeps the values
 * its object was created with. Contact and group settings share one parser for object class lists,
 * attribute mappings and optional properties. Group settings also read a Contacts element that
 * describes how a group's members are found.
 */
using System;
using System.DirectoryServices.Protocols;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace WebMail
{
	/// <summary>
	/// Reads LDAP settings from an XML file
	/// </summary>
	public class AddressBookLdapSettings
	{
		private LdapSettings _ldapSettings;
		private ContactLdapSettings _contact;
		private GroupLdapSettings _group;
		private SearchFieldsSettings _searchFields;

		public LdapSettings Ldap
		{
			get { return _ldapSettings; }
		}
		public ContactLdapSettings Contact
		{
			get { return _contact; }
		}
		public GroupLdapSettings Group
		{
			get { return _group; }
		}

		public SearchFieldsSettings SearchFields
		{
			get { return _searchFields; }
		}

		/// <summary>
		/// The constructor is private, so instances come only from Load. All four section objects
		/// are created up front, so the properties are not null even when a section is missing from
		/// the file.
		/// </summary>
		private AddressBookLdapSettings()
		{
			_ldapSettings = new LdapSettings();
			_contact = new ContactLdapSettings();
			_group = new GroupLdapSettings();
			_searchFields = new SearchFieldsSettings();
		}

		public static AddressBookLdapSettings Load(string filename)
		{
			AddressBookLdapSettings settings = new AddressBookLdapSettings();

			XmlDocument xmlDocLdapSettings = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities referenced by the
			// file.
			xmlDocLdapSettings.XmlResolver = null;
			try
			{
				xmlDocLdapSettings.Load(filename);
			}
			catch (XmlException xE)
			{
				// Catch clauses are tried in order: malformed XML becomes a WebMailLdapException,
				// file errors become a WebMailIOException, and the final Exception clause wraps
				// anything else.
				throw new WebMailLdapException("Invalid LDAP settings file.", xE);
			}
			catch (IOException ioE)
			{
				throw new WebMailIOException(ioE);
			}
			catch (Exception e)
			{
				throw new WebMailException(e);
			}

			XPathNavigator xpathNavigator = xmlDocLdapSettings.CreateNavigator();

			// Only the first matching node is used, so a repeated Ldap section is ignored.
			XPathNodeIterator xpathLdapIterator = xpathNavigator.Select("/AddressBook/Ldap");
			if (xpathLdapIterator.MoveNext())
			{
				settings._ldapSettings.LoadFromXml(xpathLdapIterator);
			}

			XPathNodeIterator xpathContactIterator = xpathNavigator.Select("/AddressBook/Contact");
			if (xpathContactIterator.MoveNext())
			{
				settings._contact.LoadFromXml(xpathContactIterator);
			}

			XPathNodeIterator xpathGroupIterator = xpathNavigator.Select("/AddressBook/Group");
			if (xpathGroupIterator.MoveNext())
			{
				settings._group.LoadFromXml(xpathGroupIterator);
			}

			XPathNodeIterator xpathSearchFieldsIterator = xpathNavigator.Select("/AddressBook/SearchFields");
			if (xpathSearchFieldsIterator.MoveNext())
			{
				settings._searchFields.LoadFromXml(xpathSearchFieldsIterator);
			}

			return settings;
		}

		/// <summary>
		/// LDAP server settings
		/// </summary>
		public class LdapSettings
		{
			private string _host = null;
			/// <summary>
			/// 389 is the standard LDAP port. It survives only when no Port element exists.
			/// </summary>
			private int _port = 389;
			private bool _useTls = false;
			private string _bindDn = null;
			private string _bindPassword = null;
			private AuthType _authType = AuthType.Basic;
			private string _baseDn = null;
			private bool _writable = false;

			public string Host
			{
				get { return _host; }
			}
			public int Port
			{
				get { return _port; }
			}
			public bool UseTls
			{
				get { return _useTls; }
			}
			public string BindDn
			{
				get { return _bindDn; }
			}
			public string BindPassword
			{
				get { return _bindPassword; }
			}
			public AuthType AuthenticationType
			{
				get { return _authType; }
			}
			public string BaseDn
			{
				get { return _baseDn; }
			}
			public bool Writable
			{
				get { return _writable; }
			}

			public void LoadFromXml(XPathNodeIterator xpathLdapIterator)
			{
				// host, port, tls etc.
				XPathNodeIterator xpathIterator = xpathLdapIterator.Current.Select("Host");
				if (xpathIterator.MoveNext())
				{
					this._host = xpathIterator.Current.Value;
				}

				xpathIterator = xpathLdapIterator.Current.Select("Port");
				if (xpathIterator.MoveNext())
				{
					// TryParse writes 0 into the field when parsing fails, so a Port of "abc"
					// yields 0, not 389.
					Int32.TryParse(xpathIterator.Current.Value, out this._port);
				}

				xpathIterator = xpathLdapIterator.Current.Select("UseTls");
				if (xpathIterator.MoveNext())
				{
					// ValueAsBoolean uses XML Schema boolean rules: "true", "false", "1" and "0"
					// are accepted, and other text throws a FormatException.
					this._useTls = xpathIterator.Current.ValueAsBoolean;
				}

				xpathIterator = xpathLdapIterator.Current.Select("BindDn");
				if (xpathIterator.MoveNext())
				{
					this._bindDn = xpathIterator.Current.Value;
				}

				xpathIterator = xpathLdapIterator.Current.Select("BindPassword");
				if (xpathIterator.MoveNext())
				{
					this._bindPassword = xpathIterator.Current.Value;
				}

				xpathIterator = xpathLdapIterator.Current.Select("AuthType");
				if (xpathIterator.MoveNext())
				{
					// Matching ignores case. "Anonymous" gives Anonymous and "sasl" gives Ntlm.
					// Any other text, including "Basic", gives Basic.
					if (String.Compare(xpathIterator.Current.Value, "Anonymous", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						this._authType = AuthType.Anonymous;
					}
					else if (String.Compare(xpathIterator.Current.Value, "Sasl", StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						this._authType = AuthType.Ntlm;
					}
					else
					{
						this._authType = AuthType.Basic;
					}
				}

				xpathIterator = xpathLdapIterator.Current.Select("BaseDn");
				if (xpathIterator.MoveNext())
				{
					this._baseDn = xpathIterator.Current.Value;
				}

				xpathIterator = xpathLdapIterator.Current.Select("Writable");
				if (xpathIterator.MoveNext())
				{
					this._writable = xpathIterator.Current.ValueAsBoolean;
				}
			}
		}

		/// <summary>
		/// Common settings for LDAP contacts and groups
		/// </summary>
		public abstract class EntityLdapSettings
		{
			/// <summary>
			/// LDAP classes used for searching.
			/// </summary>
			private string[] _searchClass;

			/// <summary>
			/// LDAP classes used for creating.
			/// </summary>
			private string[] _createClass;

			/// <summary>
			/// Dictionary of well known LDAP field mapping.
			/// key:		well known LDAP field name
			/// value:		LDAP attribute type
			/// </summary>
			public Dictionary<string, string> Properties = new Dictionary<string, string>();

			/// <summary>
			/// This stays null until LoadFromXml runs, which happens only when the section exists
			/// in the file.
			/// </summary>
			public string[] SearchClass
			{
				get { return _searchClass; }
			}
			public string[] CreateClass
			{
				get { return _createClass; }
			}

			/// <summary>
			/// List of settings for optional fields
			/// </summary>
			public List<OtherPropertyStruct> OtherProperties = new List<OtherPropertyStruct>();

			protected EntityLdapSettings()
			{
			}

			/// <summary>
			/// Optional field settings
			/// </summary>
			public struct OtherPropertyStruct
			{
				public string Name;
				public string Value;
				public string DefaultValue;

				public void LoadFromXml(XPathNodeIterator xpathPropertyIter)
				{
					// GetAttribute returns an empty string for a missing attribute, so Name and
					// DefaultValue are never null after loading.
					this.Name = xpathPropertyIter.Current.GetAttribute("name", "");
					this.Value = xpathPropertyIter.Current.Value;
					this.DefaultValue = xpathPropertyIter.Current.GetAttribute("defValue", "");
				}
			}

			public virtual void LoadFromXml(XPathNodeIterator xpathContactIter)
			{
				// The class list is split on commas and empty entries are dropped, so
				// "person,,inetOrgPerson" gives two names. A missing attribute gives an empty
				// array. Spaces are not trimmed, so "a, b" yields "a" and " b".
				string classText = xpathContactIter.Current.GetAttribute("searchClass", "");
				_searchClass = classText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

				classText = xpathContactIter.Current.GetAttribute("createClass", "");
				_createClass = classText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

				// Every child element except OtherProperties becomes a mapping from element name
				// to text. The first occurrence of a name wins and empty elements are skipped. Key
				// lookups in Properties are case-sensitive, unlike the OtherProperties check.
				XPathNodeIterator xpathIter = xpathContactIter.Current.Select("*");
				while (xpathIter.MoveNext())
				{
					if (String.Compare(xpathIter.Current.Name, "OtherProperties", StringComparison.InvariantCultureIgnoreCase) != 0)
					{
						if (!Properties.ContainsKey(xpathIter.Current.Name) && !string.IsNullOrEmpty(xpathIter.Current.Value))
						{
							Properties.Add(xpathIter.Current.Name, xpathIter.Current.Value);
						}
					}
				}

				xpathIter = xpathContactIter.Current.Select("OtherProperties/Property");
				while (xpathIter.MoveNext())
				{
					OtherPropertyStruct otherProperty = new OtherPropertyStruct();
					otherProperty.LoadFromXml(xpathIter);
					// Entries are unique by name attribute and the first one wins. A Property with
					// empty text is dropped even if it has a defValue.
					if (!OtherProperties.Exists(ops => ops.Name == otherProperty.Name) && !string.IsNullOrEmpty(otherProperty.Value))
					{
						OtherProperties.Add(otherProperty);
					}
				}
			}
		}

		public class SearchFieldsSettings
		{
			private bool _wildcardSearch;
			private string[] _fields;

			public bool WildcardSearch
			{
				get { return _wildcardSearch; }
			}
			public string[] Fields
			{
				get { return _fields; }
			}

			public void LoadFromXml(XPathNodeIterator xpathSearchFieldsIterator)
			{
				// A missing or empty attribute leaves wildcard search false. Convert.ToBoolean
				// accepts only "true" or "false" in any case, and throws a FormatException for
				// values such as "1".
				string strValue = xpathSearchFieldsIterator.Current.GetAttribute("wildcardsearch", "");
				if (!string.IsNullOrEmpty(strValue))
				{
					this._wildcardSearch = Convert.ToBoolean(strValue);
				}

				// Field values are collected in document order. A section with no Field elements
				// gives an empty array, while a missing section leaves Fields null.
				XPathNodeIterator iterator = xpathSearchFieldsIterator.Current.Select("Field");

				List<string> fields = new List<string>();
				while (iterator.MoveNext())
				{
					fields.Add(iterator.Current.Value);
				}

				_fields = fields.ToArray();
			}
		}

		public class ContactLdapSettings : EntityLdapSettings
		{
		}

		/// <summary>
		/// LDAP group settings
		/// </summary>
		public class GroupLdapSettings : EntityLdapSettings
		{
			/// <summary>
			/// Contacts settings.
			/// </summary>
			public struct ContactsSettings
			{
				/// <summary>
				/// Read from the searchInContact attribute.
				/// </summary>
				public bool SearchInContact;
				/// <summary>
				/// LDAP attribute name by which search is performed.
				/// </summary>
				public string SearchBy;
				/// <summary>
				/// LDAP attribute value to find.
				/// </summary>
				public string SearchValue;
			}

			/// <summary>
			/// Without a Contacts element this keeps its default value: SearchInContact false,
			/// SearchBy null and SearchValue null.
			/// </summary>
			public ContactsSettings Contacts;

			public override void LoadFromXml(XPathNodeIterator xpathGroupIter)
			{
				// The base pass runs first and excludes only OtherProperties. A Contacts element
				// with text is therefore also stored in Properties under the key "Contacts".
				base.LoadFromXml(xpathGroupIter);

				XPathNodeIterator xpathContactsIterator = xpathGroupIter.Current.Select("Contacts");
				if (xpathContactsIterator.MoveNext())
				{
					this.Contacts = new ContactsSettings();
					this.Contacts.SearchValue = xpathContactsIterator.Current.Value;
					this.Contacts.SearchBy = xpathContactsIterator.Current.GetAttribute("searchBy", "");
					// TryParse leaves SearchInContact false when the attribute is absent or is
					// anything other than "true" or "false" in any case.
					bool.TryParse(xpathContactsIterator.Current.GetAttribute("searchInContact", ""), out this.Contacts.SearchInContact);
				}
			}
		}
	}
}
