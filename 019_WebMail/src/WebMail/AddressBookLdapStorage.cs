/*
 * Stores address book contacts and groups in an LDAP directory by turning each storage operation
 * of the base class into System.DirectoryServices.Protocols requests. Connect must run first,
 * because the public read and write methods throw WebMailLdapException while the connection field
 * is null. Write methods also throw unless the LDAP settings mark the store writable. Group
 * membership is kept in one of two ways, chosen by Group.Contacts.SearchInContact: each contact
 * holds an attribute naming its groups, or each group holds an attribute listing its contacts.
 * Directory exceptions, non-success result codes and null responses are all turned into
 * WebMailLdapException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.DirectoryServices.Protocols;
using System.Net;
using AddressBook.Settings;

using MailBee.Mime;


namespace WebMail
{
	public class AddressBookLdapStorage : AddressBookStorage
	{
		/// <summary>
		/// Chooses how Connect builds the bind credentials: the configured ones as they are for
		/// Shared, or ones with account wildcards filled in for Personal.
		/// </summary>
		private AddressBookSharedType _sharedType;
		/// <summary>
		/// Holds the LDAP connection data, the contact and group class lists, property-to-attribute
		/// maps, search fields and membership rules that every request here is built from.
		/// </summary>
		private AddressBookLdapSettings _settings;

		/// <summary>
		/// Null until Connect runs and again after Disconnect; IsConnected only tests this field
		/// and does not contact the server.
		/// </summary>
		private LdapConnection _ldapConnection;

		#region Constructors

		public AddressBookLdapStorage(Account account, AddressBookLdapSettings settings, AddressBookSharedType sharedType) : base(account)
		{
			this._settings = settings;
			this._sharedType = sharedType;
		}

		#endregion

		#region Class methods

		#region Connection
		

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="Connect"]/*'/>
		public override void Connect()
		{
			// Declared outside the try so the credential and connection steps below can use it; an
			// invalid host or port surfaces as ArgumentException and is rethrown as
			// WebMailLdapException.
			LdapDirectoryIdentifier ldi = null;
			try {
				ldi = new LdapDirectoryIdentifier(this._settings.Ldap.Host, this._settings.Ldap.Port);
			}
			catch (ArgumentException ex)
			{
				Log.WriteException(ex);
				throw new WebMailLdapException(ex);
			}

			NetworkCredential nc = null;
			// For Shared books the bind DN and password are used exactly as configured.
			if (this._sharedType == AddressBookSharedType.Shared) {
				nc = new NetworkCredential(this._settings.Ldap.BindDn, this._settings.Ldap.BindPassword);
			}
			else if (this._sharedType == AddressBookSharedType.Personal) {
				// Personal books expand %e, %u and %d in the bind DN from the account and fall
				// back to the account's incoming mail password when no bind password is set. Any
				// other shared type leaves the credential null.
				nc = new NetworkCredential(
					this.ReplaceWildcardsByAccount(this._settings.Ldap.BindDn),
					String.IsNullOrEmpty(this._settings.Ldap.BindPassword) ? this._account.MailIncomingPassword : this._settings.Ldap.BindPassword);
			}

			try {
				// Only the connection object is created here and no request is sent, so a wrong
				// host or password shows up on the first SendRequest rather than in Connect.
				this._ldapConnection = new LdapConnection(ldi, nc, this._settings.Ldap.AuthenticationType);
				// Requests LDAP protocol version 3 for this session.
				this._ldapConnection.SessionOptions.ProtocolVersion = 3;
			}
			catch (DirectoryOperationException ex) {
				Log.WriteException(ex);
				throw new WebMailLdapException(ex);
			}
			catch (LdapException ex) {
				Log.WriteException(ex);
				throw new WebMailLdapException(ex);
			}
		}

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="IsConnected"]/*'/>
		public override bool IsConnected()
		{
			if (this._ldapConnection == null) {
				return false;
			}
			return true;
		}
		
		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="Disconnect"]/*'/>
		public override void Disconnect()
		{
			if (this._ldapConnection != null) {
				// Disposing releases the underlying session, and nulling the field makes
				// IsConnected return false so later calls fail fast with "not connected".
				this._ldapConnection.Dispose();
				this._ldapConnection = null;
			}
		}
		
		#endregion
		
		#region Create

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="CreateAddressBookContact"]/*'/>
		public override AddressBookContact CreateAddressBookContact(AddressBookContact contact)
		{
			if (this.IsConnected()) {
				if (this._settings.Ldap.Writable) {
					// Contacts of any other type are returned unchanged without a directory
					// request.
					AddressBookLdapContact ldapContact = contact as AddressBookLdapContact;
					if (ldapContact != null) {
						if (String.IsNullOrEmpty(ldapContact.StrID)) {
							// A new contact with no StrID takes its full name as its identifier,
							// and the distinguished name built on the next line depends on that
							// value.
							ldapContact.StrID = ldapContact.FullName;
						}

						// The entry's object classes come from Contact.CreateClass, and
						// CreateAddRequest expands account wildcards in the distinguished name.
						AddRequest addrq = this.CreateAddRequest(
							ldapContact.GetDistinguishedName(this),
							this._settings.Contact.CreateClass,
							ldapContact.GetLdapAttributesForCreate());
						AddResponse addrp = null;
						try {
							addrp = this._ldapConnection.SendRequest(addrq) as AddResponse;
							// Stores the expanded distinguished name on the contact. This runs
							// before the result code is checked, so the contact carries the name
							// even when the add is rejected below.
							ldapContact.SetDistinguishedName(addrq.DistinguishedName);
						}
						catch (DirectoryException ex) {
							Log.WriteException(ex);
							throw new WebMailLdapException(ex);
						}
						if (addrp != null) {
							if (addrp.ResultCode != ResultCode.Success) {
								throw new WebMailLdapException(
									String.Format("Code: {0}; Error message: {1}", addrp.ResultCode, addrp.ErrorMessage));
							}
						}
						else {
							throw new WebMailLdapException("Invalid LDAP response.");
						}

						// Membership is written only after the entry exists, because
						// AddContactsToGroup modifies either this contact's entry or the group's
						// entry, depending on the membership mode.
						foreach (AddressBookGroup group in contact.Groups) {
							AddContactsToGroup(group, new AddressBookContact[] { contact });
						}
					}
				}
				else {
					throw new WebMailLdapException("Storage openned in read-only mode.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
			return contact;
		}
		
		#endregion

		#region Get

		#region Contacts groups

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="LoadAddressBookContactsGroups(int;short;short;int;string;int;bool)"]/*'/>
		public override AddressBookGroupContact[] LoadAddressBookContactsGroups(
			int page,
			short sort_field,
			short sort_order,
			int id_group,
			string look_for,
			int look_for_type,
			bool auto_create)
		{
			// Converts the numeric group id with the invariant culture, so 42 becomes "42" with no
			// separators. A value of 0 becomes the non-empty "0", which still triggers the group
			// lookup in the overload below.
			return this.LoadAddressBookContactsGroups(page, sort_field, sort_order, id_group.ToString(CultureInfo.InvariantCulture), look_for, look_for_type, auto_create);
		}

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="LoadAddressBookContactsGroups(int;short;short;string;string;int;bool)"]/*'/>
		public override AddressBookGroupContact[] LoadAddressBookContactsGroups(
			int page,
			short sort_field,
			short sort_order,
			string group_uid,
			string look_for,
			int look_for_type,
			bool auto_create)
		{
			// Read before the connection check; the page size decides which slice of the search
			// results is kept.
			int contactsPerPage = this._account.UserOfAccount.Settings.ContactsPerPage;
			List<AddressBookGroupContact> result = null;

			if (this.IsConnected()) {
				// Escapes the search text and adds * around it according to the look-for type
				// before it goes into the filter.
				look_for = this.PrepareLookFor(look_for, (LookForType)look_for_type);

				// One search covers both contacts and groups, so the classes of both kinds are
				// combined into one list.
				List<string> classes = new List<string>(this._settings.Contact.SearchClass);
				classes.AddRange(this._settings.Group.SearchClass);

				List<string> attributes = new List<string>();
				// The StrID attributes are always requested; the name and email attributes only
				// when the settings map them. A null name below simply never matches an attribute.
				attributes.Add("objectClass"); // for checking the type
				string contactStrIDPropertyName = this._settings.Contact.Properties["StrID"];
				attributes.Add(contactStrIDPropertyName);
				string groupStrIDPropertyName = this._settings.Group.Properties["StrID"];
				attributes.Add(groupStrIDPropertyName);
				string fullNamePropertyName = null;
				if (this._settings.Contact.Properties.ContainsKey("FullName")) {
					fullNamePropertyName = this._settings.Contact.Properties["FullName"];
					attributes.Add(fullNamePropertyName);
				}
				string groupNamePropertyName = null;
				if (this._settings.Group.Properties.ContainsKey("GroupName")) {
					groupNamePropertyName = this._settings.Group.Properties["GroupName"];
					attributes.Add(groupNamePropertyName);
				}
				string emailPropertyName = null;
				if (this._settings.Contact.Properties.ContainsKey("HEmail")) {
					emailPropertyName = this._settings.Contact.Properties["HEmail"];
					attributes.Add(emailPropertyName);
				}
				string groupEmailPropertyName = null;
				if (this._settings.Group.Properties.ContainsKey("Email")) {
					groupEmailPropertyName = this._settings.Group.Properties["Email"];
					attributes.Add(groupEmailPropertyName);
				}

				// Built from both class lists, the configured search fields and the prepared text;
				// the false argument here differs from the true used by the count methods.
				string searchFilter = AddressBookLdapHelper.CreateLdapSearchFilter(
					classes.ToArray(),
					false,
					this._settings.SearchFields.Fields,
					look_for);

				SearchRequest sr = this.CreateSearchRequest(this._settings.Ldap.BaseDn, searchFilter, attributes.ToArray());
				SearchResponse srp = null;

				List<SearchResultEntry> entries = null;
				try {
					srp = this._ldapConnection.SendRequest(sr) as SearchResponse;
				}
				catch (DirectoryException ex) {
					Log.WriteException(ex);
					throw new WebMailLdapException(ex);
				}

				if (srp != null) {
					entries = new List<SearchResultEntry>();
					// Paging is done on the client with 1-based pages. With page 2 and 20 per
					// page, indexes 20 to 39 are taken; if the server returned 25 entries, only 20
					// to 24 are kept.
					for (int i = (page - 1) * contactsPerPage; i < page * contactsPerPage; i++) {
						if (i >= srp.Entries.Count) {
							break;
						}
						entries.Add(srp.Entries[i]);
					}
				}
				else {
					throw new WebMailLdapException("Invalid LDAP response.");
				}

				if (entries != null) {
					result = new List<AddressBookGroupContact>();
					foreach (SearchResultEntry ldapEntry in entries) {
						AddressBookGroupContact item = new AddressBookGroupContact();
						string id = String.Empty;
						string gid = String.Empty;
						
						// Attribute names are matched case-insensitively against the mapped names,
						// since servers may return them with different casing.
						foreach (DictionaryEntry dictEntry in ldapEntry.Attributes) {
							DirectoryAttribute attribute = dictEntry.Value as DirectoryAttribute;

							if (String.Compare(attribute.Name, contactStrIDPropertyName, StringComparison.InvariantCultureIgnoreCase) == 0) {
								id = AddressBookLdapHelper.GetDirectoryAttributeValueConcat(attribute);
							}
							if (String.Compare(attribute.Name, groupStrIDPropertyName, StringComparison.InvariantCultureIgnoreCase) == 0) {
								gid = AddressBookLdapHelper.GetDirectoryAttributeValueConcat(attribute);
							}
							// Contacts and groups share the fullname and email fields of the item,
							// filled from whichever mapped attribute the entry has.
							if (String.Compare(attribute.Name, fullNamePropertyName, StringComparison.InvariantCultureIgnoreCase) == 0 ||
								String.Compare(attribute.Name, groupNamePropertyName, StringComparison.InvariantCultureIgnoreCase) == 0)
							{
								item.fullname = AddressBookLdapHelper.GetDirectoryAttributeValueConcat(attribute);
							}
							if (String.Compare(attribute.Name, emailPropertyName, StringComparison.InvariantCultureIgnoreCase) == 0 ||
								String.Compare(attribute.Name, groupEmailPropertyName, StringComparison.InvariantCultureIgnoreCase) == 0)
							{
								item.email = AddressBookLdapHelper.GetDirectoryAttributeValueConcat(attribute);
							}
							if (String.Compare(attribute.Name, "objectClass", StringComparison.InvariantCultureIgnoreCase) == 0) {
								string[] objectClasses = AddressBookLdapHelper.GetDirectoryAttributeValue(attribute);
								// Every objectClass value is checked, and a later value that
								// matches a class list overrides an earlier one. An entry with no
								// matching class keeps the isGroup value the item started with.
								for (int i = 0; i < objectClasses.Length; i++)
								{
									string objectClass = objectClasses[i];
									if (Array.Exists(this._settings.Contact.SearchClass, delegate(string str) {
										return String.Compare(str, objectClass, StringComparison.InvariantCultureIgnoreCase) == 0;
									}))
									{
										item.isGroup = false;
									}
									else if (Array.Exists(this._settings.Group.SearchClass, delegate(string str) {
										return String.Compare(str, objectClass, StringComparison.InvariantCultureIgnoreCase) == 0;
									}))
									{
										item.isGroup = true;
									}
								}
							}
						}

						// The identifier is read from the group or the contact StrID attribute,
						// whichever matches the kind found from objectClass.
						if (item.isGroup) {
							item.id = gid;
						}
						else {
							item.id = id;
						}
						result.Add(item);
					}

					// 0 orders by kind, 1 by name and 2 by email. Any other value leaves the
					// server order, which a sort_order of 1 still reverses.
					switch (sort_field) {
						case 0:
							result.Sort(AddressBookLdapHelper.CompareAddressBookGroupContactByIsGroup);
							break;
						case 1:
							result.Sort(AddressBookLdapHelper.CompareAddressBookGroupContactByName);
							break;
						case 2:
							result.Sort(AddressBookLdapHelper.CompareAddressBookGroupContactByEmail);
							break;
					}
					if (sort_order == 1) {
						result.Reverse();
					}

					// Group filtering runs after paging, so a filtered page can hold fewer than
					// ContactsPerPage items. If the group is not found, nothing is filtered.
					if (!String.IsNullOrEmpty(group_uid)) {
						AddressBookLdapGroup group = this.GetAddressBookGroup(group_uid) as AddressBookLdapGroup;
						if (group != null) {
							// Walks the list by index and steps i back after each RemoveAt, so the
							// element that moves into the freed slot is still checked.
							for (int i = 0; i < result.Count; i++) {
								AddressBookGroupContact groupContact = result[i];
								if (groupContact.isGroup) {
									result.RemoveAt(i);
									i--;
								}
								else {
									// Keeps only contacts whose StrID exactly equals a StrID in
									// the group's loaded contacts; groups are always dropped.
									if (Array.FindIndex(group.Contacts, delegate(AddressBookContact contact) {
										return contact.StrID == groupContact.id;
									}) < 0)
									{
										result.RemoveAt(i);
										i--;
									}
								}
							}
						}
					}
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
			if (result == null) {
				return null;
			}
			return result.ToArray();
		}

		#endregion

		#region Contacts

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="GetAddressBookContact(long)"]/*'/>
		public override AddressBookContact GetAddressBookContact(long id_addr)
		{
			// Converts the numeric id with the invariant culture and looks it up as a StrID
			// string.
			return this.GetAddressBookContact(id_addr.ToString(CultureInfo.InvariantCulture));
		}

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="GetAddressBookContactByEmail"]/*'/>
		public override AddressBookContact GetAddressBookContactByEmail(string email)
		{
			AddressBookLdapContact result = null;

			if (this.IsConnected()) {
				Dictionary<string, string> namesValues = new Dictionary<string, string>();
				// Searches for contact classes whose HEmail-mapped attribute equals the address;
				// the value is escaped by CreateSearchRequest.
				namesValues.Add(AddressBookLdapHelper.GetLdapAttributeNameByProperty("HEmail", this._settings, AddressBookLdapEntryType.Contact), email);
				SearchRequest srq = this.CreateSearchRequest(this._settings.Ldap.BaseDn, this._settings.Contact.SearchClass, namesValues);
				SearchResponse srp = null;
				try {
					srp = this._ldapConnection.SendRequest(srq) as SearchResponse;
				}
				catch (DirectoryException ex) {
					Log.WriteException(ex);
					throw new WebMailLdapException(ex);
				}
				if (srp != null) {
					if (srp.Entries != null && srp.Entries.Count > 0) {
						result = new AddressBookLdapContact(this._settings);
						// Only the first entry is used when several contacts share the address. No
						// match returns null rather than throwing.
						result.Init(srp.Entries[0], this);
						return result;
					}
				}
				else {
					throw new WebMailLdapException("Invalid LDAP response.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
			return result;
		}
		
		#endregion
		#endregion

		#region Update
		
		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="DeleteAddressBookContactsGroups"]/*'/>
		public override void DeleteAddressBookContactsGroups(AddressBookContact[] contacts, AddressBookGroup[] groups)
		{
			if (this.IsConnected()) {
				if (this._settings.Ldap.Writable) {
					// Contacts are deleted before groups, one request per entry. The first failure
					// throws, and entries already deleted stay deleted. Items that are not LDAP
					// contacts or groups are skipped.
					if (contacts != null) {
						foreach (AddressBookContact c in contacts) {
							AddressBookLdapContact ldapContact = c as AddressBookLdapContact;
							if (ldapContact != null) {
								DeleteResponse delrp = null;
								DeleteRequest delrq = new DeleteRequest();
								// The entry is addressed by its distinguished name, so a contact
								// or group whose stored name is stale cannot be deleted this way.
								delrq.DistinguishedName = ldapContact.GetDistinguishedName(this);
								try {
									delrp = this._ldapConnection.SendRequest(delrq) as DeleteResponse;
								}
								catch (DirectoryException ex) {
									Log.WriteException(ex);
									throw new WebMailLdapException(ex);
								}
								if (delrp != null) {
									if (delrp.ResultCode != ResultCode.Success) {
										throw new WebMailLdapException(
											String.Format("Code: {0}; Error message: {1}", delrp.ResultCode, delrp.ErrorMessage));
									}
								}
								else {
									throw new WebMailLdapException("Invalid LDAP response.");
								}
							}
						}
					}
					if (groups != null) {
						foreach (AddressBookGroup g in groups) {
							AddressBookLdapGroup ldapGroup = g as AddressBookLdapGroup;
							if (ldapGroup != null) {
								DeleteResponse delrp = null;
								DeleteRequest delrq = new DeleteRequest();
								delrq.DistinguishedName = ldapGroup.GetDistinguishedName(this);
								try {
									delrp = this._ldapConnection.SendRequest(delrq) as DeleteResponse;
								}
								catch (DirectoryException ex) {
									Log.WriteException(ex);
									throw new WebMailLdapException(ex);
								}
								if (delrp != null) {
									if (delrp.ResultCode != ResultCode.Success) {
										throw new WebMailLdapException(
											String.Format("Code: {0}; Error message: {1}", delrp.ResultCode, delrp.ErrorMessage));
									}
								}
								else {
									throw new WebMailLdapException("Invalid LDAP response.");
								}
							}
						}
					}
				}
				else {
					throw new WebMailLdapException("Storage openned in read-only mode.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
		}

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="UpdateAddressBookContact"]/*'/>
		public override void UpdateAddressBookContact(AddressBookContact contact)
		{
			if (this.IsConnected()) {
				if (this._settings.Ldap.Writable) {
					AddressBookLdapContact ldapContact = contact as AddressBookLdapContact;
					if (ldapContact != null) {
						// Attribute changes are applied first in a single modify request;
						// membership is then rebuilt from ldapContact.Groups.
						DirectoryAttributeModification[] modifications = ldapContact.GetLdapAttributesForModify();

						ModifyRequest modrq = new ModifyRequest();
						ModifyResponse modrp = null;
						modrq.DistinguishedName = ldapContact.GetDistinguishedName(this);
						modrq.Modifications.AddRange(modifications);
						try {
							modrp = this._ldapConnection.SendRequest(modrq) as ModifyResponse;
						}
						catch (DirectoryException ex) {
							Log.WriteException(ex);
							throw new WebMailLdapException(ex);
						}
						if (modrp != null) {
							if (modrp.ResultCode != ResultCode.Success) {
								throw new WebMailLdapException(
									String.Format("Code: {0}; Error message: {1}", modrp.ResultCode, modrp.ErrorMessage));
							}
						}
						else {
							throw new WebMailLdapException("Invalid LDAP response.");
						}
						// update groups
						this.RemoveContactFromAllGroups(ldapContact);
						foreach (AddressBookLdapGroup group in ldapContact.Groups) {
							AddContactsToGroup(group, new AddressBookContact[] { ldapContact });
						}
					}
				}
				else {
					throw new WebMailLdapException("Storage openned in read-only mode.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
		}

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="AddContactsToGroup"]/*'/>
		public override void AddContactsToGroup(AddressBookGroup group, AddressBookContact[] contacts)
		{
			if (this.IsConnected()) {
				if (this._settings.Ldap.Writable) {
					AddressBookLdapGroup ldapGroup = group as AddressBookLdapGroup;
					// A non-LDAP group, a null contact list or an empty contact list is ignored
					// without error.
					if (ldapGroup != null && contacts != null && contacts.Length > 0) {
						if (this._settings.Group.Contacts.SearchInContact) {
							// Contact-side mode: the group is reloaded from the directory to read
							// its SearchBy attribute value, and that value is added to the
							// SearchValue attribute of each contact. If the group is not found,
							// nothing is written.
							AddressBookLdapGroup oldGroup = this.GetGroup(group.StrID, false);
							if (oldGroup != null) {
								// One modify request per contact; a failure part way through
								// leaves the earlier contacts already updated.
								foreach (AddressBookLdapContact contact in contacts) {
									// object is group - contact adding
									DirectoryAttributeModification mod = new DirectoryAttributeModification();
									mod.Operation = DirectoryAttributeOperation.Add;
									mod.Name = this._settings.Group.Contacts.SearchValue;
									mod.Add(oldGroup.GetLdapAttributeValue(this._settings.Group.Contacts.SearchBy));

									ModifyResponse modrp = null;
									ModifyRequest modrq = new ModifyRequest();
									modrq.DistinguishedName = contact.GetDistinguishedName(this);
									modrq.Modifications.AddRange(new DirectoryAttributeModification[] { mod });
									try {
										modrp = this._ldapConnection.SendRequest(modrq) as ModifyResponse;
									}
									catch (DirectoryException ex) {
										Log.WriteException(ex);
										throw new WebMailLdapException(ex);
									}
									if (modrp != null) {
										if (modrp.ResultCode != ResultCode.Success) {
											throw new WebMailLdapException(
												String.Format("Code: {0}; Error message: {1}", modrp.ResultCode, modrp.ErrorMessage));
										}
									}
									else {
										throw new WebMailLdapException("Invalid LDAP response.");
									}
								}
							}
						}
						else {
							// object is contact - group adding
							DirectoryAttributeModification mod = new DirectoryAttributeModification();
							mod.Operation = DirectoryAttributeOperation.Add;
							mod.Name = this._settings.Group.Contacts.SearchValue;
							foreach (AddressBookLdapContact contact in contacts) {
								string member = this._settings.Group.Contacts.SearchBy;
								string memberName = AddressBookLdapHelper.GetPropertyNameByLdapAttribute(member, this._settings, AddressBookLdapEntryType.Contact);
								// Contacts with no mapped property, or a null value for it, add
								// nothing to the modification.
								if (memberName != null) {
									string value = AddressBookLdapHelper.GetContactPropertyValueAsString(contact, memberName);
									if (value != null) {
										mod.Add(value);
									}
								}
							}

							{
								ModifyResponse modrp = null;
								ModifyRequest modrq = new ModifyRequest();
								// All collected values are sent in a single request on the group's
								// own entry.
								modrq.DistinguishedName = ldapGroup.GetDistinguishedName(this);
								modrq.Modifications.AddRange(new DirectoryAttributeModification[] { mod });
								try {
									modrp = this._ldapConnection.SendRequest(modrq) as ModifyResponse;
								}
								catch (DirectoryException ex) {
									Log.WriteException(ex);
									throw new WebMailLdapException(ex);
								}
								if (modrp != null) {
									if (modrp.ResultCode != ResultCode.Success) {
										throw new WebMailLdapException(
											String.Format("Code: {0}; Error message: {1}", modrp.ResultCode, modrp.ErrorMessage));
									}
								}
								else {
									throw new WebMailLdapException("Invalid LDAP response.");
								}
							}
						}
					}
				}
				else {
					throw new WebMailLdapException("Storage openned in read-only mode.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
		}
		
		#endregion

		#region Create

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="CreateAddressBookGroup"]/*'/>
		public override AddressBookGroup CreateAddressBookGroup(AddressBookGroup group)
		{
			if (this.IsConnected()) {
				if (this._settings.Ldap.Writable) {
					AddressBookLdapGroup ldapGroup = group as AddressBookLdapGroup;
					if (ldapGroup != null) {
						// A new group with no StrID takes its name as its identifier before its
						// distinguished name is built.
						if (String.IsNullOrEmpty(ldapGroup.StrID)) {
							ldapGroup.StrID = ldapGroup.GroupName;
						}

						// Only the group entry is created; no membership is written here, even if
						// the group object lists contacts.
						AddRequest addrq = this.CreateAddRequest(
							ldapGroup.GetDistinguishedName(this),
							this._settings.Group.CreateClass,
							ldapGroup.GetLdapAttributesForCreate());
						AddResponse addrp = null;
						try {
							addrp = this._ldapConnection.SendRequest(addrq) as AddResponse;
							// Stores the expanded distinguished name on the group before the
							// result code is checked.
							ldapGroup.SetDistinguishedName(addrq.DistinguishedName);
						}
						catch (DirectoryException ex) {
							Log.WriteException(ex);
							throw new WebMailLdapException(ex);
						}
						if (addrp != null) {
							if (addrp.ResultCode != ResultCode.Success) {
								throw new WebMailLdapException(
									String.Format("Code: {0}; Error message: {1}", addrp.ResultCode, addrp.ErrorMessage));
							}
						}
						else {
							throw new WebMailLdapException("Invalid LDAP response.");
						}
					}
				}
				else {
					throw new WebMailLdapException("Storage openned in read-only mode.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
			return group;
		}
		
		#endregion

		#region Get

		#region Groups

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="GetAddressBookGroup(int)"]/*'/>
		public override AddressBookGroup GetAddressBookGroup(int id_group)
		{
			// Converts the numeric id with the invariant culture and delegates to the string
			// lookup.
			return GetAddressBookGroup(id_group.ToString(CultureInfo.InvariantCulture));
		}

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="GetAddressBookGroupsList"]/*'/>
		public override AddressBookGroup[] GetAddressBookGroups()
		{
			List<AddressBookGroup> result = new List<AddressBookGroup>();
			if (this.IsConnected()) {
				// A null name-value map gives a filter made only of the group object classes, so
				// every group directly under the base DN is returned.
				SearchRequest srq = this.CreateSearchRequest(this._settings.Ldap.BaseDn, this._settings.Group.SearchClass, null);
				SearchResponse srp = null;
				try {
					srp = this._ldapConnection.SendRequest(srq) as SearchResponse;
				}
				catch (DirectoryException ex) {
					Log.WriteException(ex);
					throw new WebMailLdapException(ex);
				}
				if (srp != null) {
					if (srp.Entries != null && srp.Entries.Count > 0) {
						foreach (SearchResultEntry e in srp.Entries) {
							AddressBookLdapGroup group = new AddressBookLdapGroup(this._settings);
							// Groups are built without their contacts, which avoids one contact
							// search per group.
							group.Init(e, this, false);
							result.Add(group);
						}
					}
				}
				else {
					throw new WebMailLdapException("Invalid LDAP response.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}

			return result.ToArray();
		}
		
		#endregion

		#region Contacts

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="GetAddressBookContactsCount"]/*'/>
		public override int GetAddressBookContactsCount(string look_for, int look_for_type, short sort_field, bool auto_create)
		{
			int count = 0;
			if (this.IsConnected()) {
				// The same text preparation and search fields as the listing are used, but only
				// contact classes are included, so the count excludes groups.
				look_for = this.PrepareLookFor(look_for, (LookForType)look_for_type);
				string searchFilter = AddressBookLdapHelper.CreateLdapSearchFilter(
					this._settings.Contact.SearchClass,
					true,
					this._settings.SearchFields.Fields,
					look_for);

				// Only one attribute is requested, the contact StrID mapping or "cn" when none is
				// mapped, to keep the response small.
				string sortAttributeName = "cn";
				if (this._settings.Contact.Properties.ContainsKey("StrID")) {
					sortAttributeName = this._settings.Contact.Properties["StrID"];
				}
				SearchRequest srq = this.CreateSearchRequest(
					this._settings.Ldap.BaseDn, searchFilter, new string[] { sortAttributeName });
				// TypesOnly asks the server for attribute names without values; only the number of
				// entries is used.
				srq.TypesOnly = true;
				
				SearchResponse srp = null;
				try {
					srp = this._ldapConnection.SendRequest(srq) as SearchResponse;
				}
				catch (DirectoryException ex) {
					Log.WriteException(ex);
					throw new WebMailLdapException(ex);
				}
				if (srp != null) {
					if (srp.Entries != null && srp.Entries.Count > 0) {
						// The count is the number of entries the server returned, with zero when
						// there are none.
						count = srp.Entries.Count;
					}
				}
				else {
					throw new WebMailLdapException("Invalid LDAP response.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
			return count;
		}

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="GetAddressBookGroupsCount"]/*'/>
		public override int GetAddressBookGroupsCount(string look_for, int look_for_type)
		{
			int count = 0;
			if (this.IsConnected()) {
				look_for = this.PrepareLookFor(look_for, (LookForType)look_for_type);
				// Counts only entries of the group classes, using the same prepared text and
				// search fields as the contact count.
				string searchFilter = AddressBookLdapHelper.CreateLdapSearchFilter(
					this._settings.Group.SearchClass,
					true,
					this._settings.SearchFields.Fields,
					look_for);

				// Requests just the group StrID attribute, or "cn" when none is mapped, and
				// TypesOnly below drops the values.
				string sortAttributeName = "cn";
				if (this._settings.Group.Properties.ContainsKey("StrID")) {
					sortAttributeName = this._settings.Group.Properties["StrID"];
				}
				SearchRequest srq = this.CreateSearchRequest(
					this._settings.Ldap.BaseDn, searchFilter, new string[] { sortAttributeName });
				srq.TypesOnly = true;

				SearchResponse srp = null;
				try {
					srp = this._ldapConnection.SendRequest(srq) as SearchResponse;
				}
				catch (DirectoryException ex) {
					Log.WriteException(ex);
					throw new WebMailLdapException(ex);
				}
				if (srp != null) {
					if (srp.Entries != null && srp.Entries.Count > 0) {
						count = srp.Entries.Count;
					}
				}
				else {
					throw new WebMailLdapException("Invalid LDAP response.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
			return count;
		}
		
		#endregion
		#endregion

		#region Update methods

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="UpdateAddressBookGroup"]/*'/>
		public override void UpdateAddressBookGroup(AddressBookGroup group)
		{
			if (this.IsConnected()) {
				if (this._settings.Ldap.Writable) {
					AddressBookLdapGroup ldapGroup = group as AddressBookLdapGroup;
					if (ldapGroup != null) {
						// update group itself
						ModifyResponse modrp = null;
						ModifyRequest modrq = new ModifyRequest();
						// The group's own attributes are written first, in one modify request
						// addressed by its distinguished name.
						modrq.DistinguishedName = ldapGroup.GetDistinguishedName(this);
						modrq.Modifications.AddRange(ldapGroup.GetLdapAttributesForModify());
						try {
							modrp = this._ldapConnection.SendRequest(modrq) as ModifyResponse;
						}
						catch (DirectoryException ex) {
							Log.WriteException(ex);
							throw new WebMailLdapException(ex);
						}
						if (modrp != null) {
							if (modrp.ResultCode != ResultCode.Success) {
								throw new WebMailLdapException(
									String.Format("Code: {0}; Error message: {1}", modrp.ResultCode, modrp.ErrorMessage));
							}
						}
						else {
							throw new WebMailLdapException("Invalid LDAP response.");
						}

						// remove contacts from group
						AddressBookLdapGroup oldGroup = this.GetGroup(group.StrID, false);
						if (oldGroup != null) {
							List<AddressBookLdapContact> contactsToRemove = new List<AddressBookLdapContact>();
							// GetGroupContacts returns null when no contacts match, so an empty
							// array is used instead.
							foreach (AddressBookLdapContact existingContact in this.GetGroupContacts(oldGroup) ?? new AddressBookLdapContact[0]) {
								// Current members whose StrID, compared case-insensitively, is
								// missing from the edited Contacts array are collected for
								// removal.
								if (!Array.Exists(ldapGroup.Contacts, delegate(AddressBookContact contact) {
									return String.Compare(existingContact.StrID, contact.StrID, StringComparison.InvariantCultureIgnoreCase) == 0;
								})) {
									contactsToRemove.Add(existingContact);
								}
							}
							this.RemoveContactsFromGroup(oldGroup, contactsToRemove.ToArray());
						}

						// add new contacts
						foreach (AddressBookLdapContact contact in ldapGroup.NewContacts) {
							contact.Groups = new AddressBookGroup[] { group };
							CreateAddressBookContact(contact);
						}
					}
				}
				else {
					throw new WebMailLdapException("Storage openned in read-only mode.");
				}
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
		}

		#endregion

		#region Exists methods
		
		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="GetAddressBookGroup(string)"]/*'/>
		public override AddressBookGroup GetAddressBookGroup(string group_uid)
		{
			if (this.IsConnected()) {
				// Loads the group together with its contacts; an unknown id returns null.
				return this.GetGroup(group_uid, true);
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
		}

		/// <include file='CommentsDocumentation/AddressBookLdapStorage.xml' path='//Method[@name="GetAddressBookContact(string)"]/*'/>
		public override AddressBookContact GetAddressBookContact(string str_id)
		{
			if (this.IsConnected()) {
				// Loads the contact by StrID; an unknown id returns null.
				return this.GetContact(str_id, true);
			}
			else {
				throw new WebMailLdapException("LDAP storage is not connected.");
			}
		}

		#endregion

		#region Internal methods

		internal string ReplaceWildcardsByAccount(string source)
		{
			StringBuilder result = new StringBuilder(source);
			if (!String.IsNullOrEmpty(source)) {
				result.Replace("%e", this._account.Email);
				result.Replace("%u", EmailAddress.GetAccountNameFromEmail(this._account.Email));
				result.Replace("%d", this._account.DomainName);

				return result.ToString();
			}
			return String.Empty;
		}


		/// <summary>
		/// Builds an AND filter from object classes and exact-match pairs. With classes person and
		/// top and the pair mail to "a*b", the filter is
		/// "(&amp;(objectClass=person)(objectClass=top)(mail=a\2ab))". Values are escaped but class
		/// and attribute names are inserted as given, and with neither input the filter is
		/// "(&amp;)".
		/// </summary>
		internal SearchRequest CreateSearchRequest(string dn, string[] searchClasses, Dictionary<string, string> namesValues)
		{
			SearchRequest result = new SearchRequest();
			result.DistinguishedName = this.ReplaceWildcardsByAccount(dn);

			StringBuilder sbFilter = new StringBuilder();
			if (searchClasses != null) {
				foreach (string s in searchClasses) {
					sbFilter.AppendFormat("(objectClass={0})", s);
				}
			}
			if (namesValues != null) {
				foreach (KeyValuePair<string, string> kvp in namesValues) {
					sbFilter.AppendFormat("({0}={1})", kvp.Key, EscapeLdapFilterValue(kvp.Value));
				}
			}
			result.Filter = String.Format("(&{0})", sbFilter.ToString());

			// OneLevel searches only the direct children of the base DN, so entries in deeper
			// subtrees are never found.
			result.Scope = SearchScope.OneLevel;

			return result;
		}

		/// <summary>
		/// Takes a filter that is already built and does not escape it, so callers must escape any
		/// user values first.
		/// </summary>
		internal SearchRequest CreateSearchRequest(string dn, string searchFilter, string[] attributes)
		{
			SearchRequest result = new SearchRequest();
			result.DistinguishedName = this.ReplaceWildcardsByAccount(dn);

			result.Filter = searchFilter;

			result.Scope = SearchScope.OneLevel;

			// With no attributes listed, the server returns all user attributes of each entry.
			if (attributes != null && attributes.Length > 0) {
				result.Attributes.AddRange(attributes);
			}

			return result;
		}

		internal AddRequest CreateAddRequest(string dn, string[] createClasses, DirectoryAttribute[] ldapAttributes)
		{
			AddRequest result = new AddRequest();
			
			result.DistinguishedName = this.ReplaceWildcardsByAccount(dn);
			// The cast to object[] makes each class a separate value of the objectclass attribute
			// rather than one value holding an array.
			result.Attributes.Add(new DirectoryAttribute("objectclass", (object[])createClasses));
			result.Attributes.AddRange(ldapAttributes);

			return result;
		}

		/// <summary>
		/// Turns user search text into a filter value. Stars are removed unless wildcard search is
		/// on, and special characters are escaped with the backslash first, so the escapes added
		/// later are not escaped again. For example "a(b" with Contains becomes "*a\28b*", and with
		/// Start becomes "a\28b*".
		/// </summary>
		private string PrepareLookFor(string lookFor, LookForType lookForType)
		{
			StringBuilder sb = new StringBuilder(lookFor);
			if (!this._settings.SearchFields.WildcardSearch) {
				sb.Replace("*", "");
			}
			sb.Replace("\\", "\\5c");
			sb.Replace("(", "\\28");
			sb.Replace(")", "\\29");
			sb.Replace("\0", "\\00");
			// Empty text gets no added stars and stays empty.
			if (sb.Length > 0) {
				if (lookForType == LookForType.Start) {
					sb.Append('*');
				}
				else if (lookForType == LookForType.Contains) {
					sb.Insert(0, '*');
					sb.Append('*');
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Escapes a value for use inside an LDAP filter by replacing backslash, star, parentheses
		/// and NUL with hex escapes, so user input cannot change the filter structure. Null or
		/// empty input is returned as it is.
		/// </summary>
		private static string EscapeLdapFilterValue(string value)
		{
			if (String.IsNullOrEmpty(value)) {
				return value;
			}
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value) {
				switch (c) {
					case '\\':
						sb.Append("\\5c");
						break;
					case '*':
						sb.Append("\\2a");
						break;
					case '(':
						sb.Append("\\28");
						break;
					case ')':
						sb.Append("\\29");
						break;
					case '\0':
						sb.Append("\\00");
						break;
					default:
						sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		internal void RemoveContactsFromGroup(AddressBookLdapGroup group, AddressBookLdapContact[] contacts)
		{
			// Contact-side mode: for each contact, one Delete modification removes only this
			// group's SearchBy value from the contact's SearchValue attribute, leaving its other
			// group values in place.
			if (this._settings.Group.Contacts.SearchInContact) {
				foreach (AddressBookLdapContact contact in contacts) {
					DirectoryAttributeModification mod = new DirectoryAttributeModification();
					mod.Name = this._settings.Group.Contacts.SearchValue;
					mod.Operation = DirectoryAttributeOperation.Delete;
					mod.Add(group.GetLdapAttributeValue(this._settings.Group.Contacts.SearchBy));

					ModifyRequest modrq = new ModifyRequest();
					ModifyResponse modrp = null;

					modrq.DistinguishedName = contact.GetDistinguishedName(this);
					modrq.Modifications.Add(mod);

					try {
						modrp = this._ldapConnection.SendRequest(modrq) as ModifyResponse;
					}
					catch (DirectoryException ex) {
						Log.WriteException(ex);
						throw new WebMailLdapException(ex);
					}
					if (modrp != null) {
						if (modrp.ResultCode != ResultCode.Success) {
							throw new WebMailLdapException(
								String.Format("Code: {0}; Error message: {1}", modrp.ResultCode, modrp.ErrorMessage));
						}
					}
					else {
						throw new WebMailLdapException("Invalid LDAP response.");
					}
				}
			}
			else {
				#region Contacts are members

				// Group-side mode: the group's member attribute is replaced with values derived
				// from group.Contacts. If no values are collected, the replace removes the
				// attribute.
				DirectoryAttributeModification mod = new DirectoryAttributeModification();
				mod.Name = this._settings.Group.Contacts.SearchValue;
				mod.Operation = DirectoryAttributeOperation.Replace;
				string member = this._settings.Group.Contacts.SearchBy;
				foreach (AddressBookLdapContact contact in group.Contacts) {
					// The contact property mapped to the SearchBy attribute supplies each member
					// value; contacts without a mapping or a value are left out.
					string memberName = AddressBookLdapHelper.GetPropertyNameByLdapAttribute(member, this._settings, AddressBookLdapEntryType.Contact);
					if (memberName != null) {
						string value = AddressBookLdapHelper.GetContactPropertyValueAsString(contact, memberName);
						if (value != null) {
							mod.Add(value);
						}
					}
				}
				{
					ModifyResponse modrp = null;
					ModifyRequest modrq = new ModifyRequest();
					modrq.DistinguishedName = group.GetDistinguishedName(this);
					modrq.Modifications.AddRange(new DirectoryAttributeModification[] { mod });
					try {
						modrp = this._ldapConnection.SendRequest(modrq) as ModifyResponse;
					}
					catch (DirectoryException ex) {
						throw new WebMailLdapException(ex);
					}
					if (modrp != null) {
						if (modrp.ResultCode != ResultCode.Success) {
							throw new WebMailLdapException(
								String.Format("Code: {0}; Error message: {1}", modrp.ResultCode, modrp.ErrorMessage));
						}
					}
					else {
						throw new WebMailLdapException("Invalid LDAP response.");
					}
				}

				#endregion
			}
		}
		internal void RemoveContactFromAllGroups(AddressBookLdapContact contact)
		{
			// Contact-side mode: the contact's group attribute is replaced with a single
			// empty-string value, dropping every group reference in one request.
			if (this._settings.Group.Contacts.SearchInContact) {
				DirectoryAttributeModification mod = new DirectoryAttributeModification();
				mod.Name = this._settings.Group.Contacts.SearchValue;
				mod.Operation = DirectoryAttributeOperation.Replace;
				mod.Add("");

				ModifyRequest modrq = new ModifyRequest();
				ModifyResponse modrp = null;

				modrq.DistinguishedName = contact.GetDistinguishedName(this);
				modrq.Modifications.Add(mod);

				try {
					modrp = this._ldapConnection.SendRequest(modrq) as ModifyResponse;
				}
				catch (DirectoryException ex) {
					Log.WriteException(ex);
					throw new WebMailLdapException(ex);
				}
				if (modrp != null) {
					if (modrp.ResultCode != ResultCode.Success) {
						throw new WebMailLdapException(
							String.Format("Code: {0}; Error message: {1}", modrp.ResultCode, modrp.ErrorMessage));
					}
				}
				else {
					throw new WebMailLdapException("Invalid LDAP response.");
				}
			}
			else {
				// Group-side mode: finds every group whose member attribute holds the contact's
				// StrID, with contacts loaded, so each list can be rebuilt.
				AddressBookLdapGroup[] groups = this.GetContactGroups(contact.StrID, true, null);
				foreach (AddressBookLdapGroup group in groups) {
					List<AddressBookLdapContact> newContactsList = new List<AddressBookLdapContact>();
					foreach (AddressBookLdapContact groupContact in group.Contacts) {
						// Keeps every member except this contact, comparing StrID
						// case-insensitively.
						if (String.Compare(contact.StrID, groupContact.StrID, StringComparison.InvariantCultureIgnoreCase) != 0) {
							newContactsList.Add(groupContact);
						}
					}
					group.Contacts = newContactsList.ToArray();
					// Rewrites each group through UpdateAddressBookGroup, which updates its
					// attributes and then removes members no longer listed.
					this.UpdateAddressBookGroup(group);
				}
			}
		}
		internal AddressBookLdapContact GetContact(string str_id, bool loadGroups)
		{
			AddressBookLdapContact result = null;
			
			Dictionary<string, string> namesValues = new Dictionary<string, string>();
			// Searches contact classes by an exact match on the StrID-mapped attribute. Only the
			// first entry is used, and no match returns null.
			namesValues.Add(AddressBookLdapHelper.GetLdapAttributeNameByProperty("StrID", this._settings, AddressBookLdapEntryType.Contact), str_id);
			SearchRequest srq = this.CreateSearchRequest(this._settings.Ldap.BaseDn, this._settings.Contact.SearchClass, namesValues);
			SearchResponse srp = null;
			try {
				srp = this._ldapConnection.SendRequest(srq) as SearchResponse;
			}
			catch (DirectoryException ex) {
				Log.WriteException(ex);
				throw new WebMailLdapException(ex);
			}
			if (srp != null) {
				if (srp.Entries != null && srp.Entries.Count > 0) {
					result = new AddressBookLdapContact(this._settings);
					result.Init(srp.Entries[0], this);
					return result;
				}
			}
			else {
				throw new WebMailLdapException("Invalid LDAP response.");
			}

			return result;
		}
		internal AddressBookLdapGroup GetGroup(string str_id, bool loadContacts)
		{
			AddressBookLdapGroup result = null;

			Dictionary<string, string> namesValues = new Dictionary<string, string>();
			// Searches group classes by an exact match on the StrID-mapped attribute. loadContacts
			// is passed to Init to decide whether members are loaded, and no match returns null.
			namesValues.Add(AddressBookLdapHelper.GetLdapAttributeNameByProperty("StrID", this._settings, AddressBookLdapEntryType.Group), str_id);
			SearchRequest srq = this.CreateSearchRequest(this._settings.Ldap.BaseDn, this._settings.Group.SearchClass, namesValues);
			SearchResponse srp = null;
			try {
				srp = this._ldapConnection.SendRequest(srq) as SearchResponse;
			}
			catch (DirectoryException ex) {
				Log.WriteException(ex);
				throw new WebMailLdapException(ex);
			}
			if (srp != null) {
				if (srp.Entries != null && srp.Entries.Count > 0) {
					result = new AddressBookLdapGroup(this._settings);
					result.Init(srp.Entries[0], this, loadContacts);
					return result;
				}
			}
			else {
				throw new WebMailLdapException("Invalid LDAP response.");
			}
			
			return result;
		}

		/// <summary>
		/// Finds groups either by a list of group identifiers, matched on the SearchBy attribute,
		/// or by a contact identifier held in the SearchValue attribute. With neither it returns
		/// null without a request.
		/// </summary>
		internal AddressBookLdapGroup[] GetContactGroups(string contactStrID, bool loadContacts, string[] groupsUids)
		{
			List<AddressBookLdapGroup> groupsList = new List<AddressBookLdapGroup>();
			StringBuilder sbFilter = new StringBuilder("(&");
			// object classes
			foreach (string searchClass in this._settings.Group.SearchClass) {
				sbFilter.AppendFormat("(objectClass={0})", searchClass);
			}

			if (groupsUids != null && groupsUids.Length > 0) {
				// Identifiers are ORed inside the outer AND, for example
				// "(&(objectClass=g)(|(cn=x)(cn=y)))" with class g, attribute cn and identifiers x
				// and y.
				sbFilter.Append("(|");
				foreach (string groupUid in groupsUids) {
					sbFilter.AppendFormat("({0}={1})", this._settings.Group.Contacts.SearchBy, EscapeLdapFilterValue(groupUid));
				}
				sbFilter.Append(")");
			}
			else if (!String.IsNullOrEmpty(contactStrID)) {
				// Matches groups whose member attribute equals the contact StrID exactly; the
				// value is escaped.
				sbFilter.AppendFormat("({0}={1})", this._settings.Group.Contacts.SearchValue, EscapeLdapFilterValue(contactStrID));
			}
			else {
				return null;
			}
			sbFilter.Append(")");

			SearchRequest srq = this.CreateSearchRequest(this._settings.Ldap.BaseDn, sbFilter.ToString(), null);
			SearchResponse srp = null;
			try {
				srp = this._ldapConnection.SendRequest(srq) as SearchResponse;
			}
			catch (DirectoryException ex) {
				Log.WriteException(ex);
				throw new WebMailLdapException(ex);
			}

			if (srp != null) {
				if (srp.Entries != null && srp.Entries.Count > 0) {
					foreach (SearchResultEntry e in srp.Entries) {
						AddressBookLdapGroup group = new AddressBookLdapGroup(this._settings);
						group.Init(e, this, loadContacts);
						groupsList.Add(group);
					}
				}
			}
			else {
				throw new WebMailLdapException("Invalid LDAP response.");
			}

			return groupsList.ToArray();
		}

		/// <summary>
		/// Finds contacts whose SearchValue attribute holds the group's SearchBy value, which is
		/// how membership is stored in contact-side mode. Returns null, not an empty array, when
		/// nothing matches.
		/// </summary>
		internal AddressBookLdapContact[] GetGroupContacts(AddressBookLdapGroup group)
		{
			List<AddressBookLdapContact> result = null;

			StringBuilder sbFilter = new StringBuilder("(&");
			// object classes
			foreach (string searchClass in this._settings.Contact.SearchClass) {
				sbFilter.AppendFormat("(objectClass={0})", searchClass);
			}
			// The group's value is escaped before it goes into the filter, so characters such as
			// parentheses in a group identifier keep the filter valid.
			sbFilter.AppendFormat("({0}={1})", this._settings.Group.Contacts.SearchValue, EscapeLdapFilterValue(group.GetLdapAttributeValue(this._settings.Group.Contacts.SearchBy)));
			sbFilter.Append(")");

			SearchRequest srq = this.CreateSearchRequest(this._settings.Ldap.BaseDn, sbFilter.ToString(), null);
			SearchResponse srp = null;
			try {
				srp = this._ldapConnection.SendRequest(srq) as SearchResponse;
			}
			catch (DirectoryException ex) {
				Log.WriteException(ex);
				throw new WebMailLdapException(ex);
			}

			if (srp != null) {
				if (srp.Entries != null && srp.Entries.Count > 0) {
					result = new List<AddressBookLdapContact>();
					foreach (SearchResultEntry e in srp.Entries) {
						AddressBookLdapContact contact = new AddressBookLdapContact(this._settings);
						contact.Init(e, this);
						result.Add(contact);
					}
				}
			}
			else {
				throw new WebMailLdapException("Invalid LDAP response.");
			}

			if (result == null) {
				return null;
			}
			return result.ToArray();
		}

		#endregion

		#endregion
	}
}
