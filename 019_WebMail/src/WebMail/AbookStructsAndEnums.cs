namespace WebMail
{
	/// <summary>
	/// Address book group contact
	/// </summary>
	public struct AddressBookGroupContact
	{
		/// <summary>
		/// This is a mutable struct, so an assignment copies it and changes to the copy never reach
		/// the original.
		/// </summary>
		public string id;
		/// <summary>
		/// In a new instance the string fields are null, so readers must allow a missing name or
		/// email.
		/// </summary>
		public string fullname;
		public string email;
		/// <summary>
		/// This is true for a group entry and false for a single contact. default(bool) makes a
		/// fresh instance a contact.
		/// </summary>
		public bool  isGroup;
	}

	/// <summary>
	/// Values of this enum indicate what type of records interests us at the moment.
	/// </summary>
	public enum AddressBookLdapEntryType : int {Contact, Group}

	/// <summary>
	/// Specification of a field for sort operation
	/// </summary>
	public enum AddressBookLdapSortField : int 
	{
		/// <summary>
		/// Is an entry a group
		/// </summary>
		IsGroup, 

		/// <summary>
		/// Name
		/// </summary>
		Name, 

		/// <summary>
		/// Email
		/// </summary>
		Email
	}

	#region Enums

	#region AddressBookStorageType 

	#region AddressBookStorageType
	/// <summary>
	/// Describes possible storage types for a personal address book.
	/// </summary>
	public enum AddressBookStorageType
	{
		/// <summary>
		/// Address book is managed not via this module
		/// </summary>
		Off,	

		/// <summary>
		/// Address book is managed via SQL database.
		/// </summary>
		Sql,	

		/// <summary>
		/// Address book is managed via LDAP server.
		/// </summary>
		Ldap	
	}
	#endregion

	#region GlobalAddressBookVisibility
	/// <summary>
	/// Describes possible types of the global address book.
	/// </summary>
	public enum GlobalAddressBookVisibility
	{
		/// <summary>
		/// Not enabled.
		/// </summary>
		Off,	

		/// <summary>
		/// This domain users only.
		/// </summary>
		DomainWide, 

		/// <summary>
		/// Any users of the specific LDAP server.
		/// </summary>
		SystemWide	
	}
	#endregion

	#region AddressBookSharedType
	/// <summary>
	/// Describes possible types of shared address books.
	/// </summary>
	public enum AddressBookSharedType
	{
		/// <summary>
		/// Andress book is shared to members of the webmail system.
		/// </summary>
		Global = 0, 

		/// <summary>
		/// Andress book is shared to some webmail accounts.
		/// </summary>
		Personal	
	}
	#endregion
	#endregion
	#endregion
}
