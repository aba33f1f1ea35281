/*
 * Synchronises a list of GALEntry records into an organizational unit named GlobalAddressBook
 * under the configured base DN on an LDAP server. ProcessGALUpdate first binds an LdapConnection
 * with the public connection properties. It then makes sure the unit exists, creating it if
 * absent, applies each entry as an add or a delete, and finally disposes the connection. Writes go
 * through the bound LdapConnection, while existence checks open separate DirectoryEntry binds with
 * the same server, port and credentials. Entries are stored under an RDN of uid set to the MD5 hex
 * of the email, and lookups and deletes also try the raw email as uid.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Security.Cryptography;
using System.Text;

namespace EncoreClientLibrary.Classes
{
	public class GALUpdateClient
	{
		/// <summary>
		/// These settings must be set before ProcessGALUpdate. A _ldapPort of zero or less leaves
		/// the port out of the DirectoryEntry URLs, but it is still passed to
		/// LdapDirectoryIdentifier.
		/// </summary>
		public string _server { get; set; }
		public int _ldapPort { get; set; }
		public string _baseDN { get; set; }
		public string _username { get; set; }
		public string _password { get; set; }

		private const string _addressBook = "GlobalAddressBook";

		/// <summary>
		/// Created by createLDAPConnection and shared by createAddressBook, addAddressBookEntry and
		/// deleteAddressBookEntry for the duration of one ProcessGALUpdate call.
		/// </summary>
		private LdapDirectoryIdentifier _ldapDir;
		private LdapConnection _ldapConn;

		/// <summary>
		/// Returns an empty string on success, otherwise the last error message set. A later step
		/// can overwrite an earlier message: a failed create followed by a failed re-check returns
		/// the not-found message. The connection is disposed before a normal return.
		/// </summary>
		public string ProcessGALUpdate(List<EncoreClientLibrary.Types.GALEntry> galEntries)
		{
			Ixmeren.TraceLib.Logger.LogEssential($"Processing GAL update.");
			Ixmeren.TraceLib.Logger.LogEssential($" LDAP Details:");
			Ixmeren.TraceLib.Logger.LogEssential($"  Server (IP) [{_server}]");
			Ixmeren.TraceLib.Logger.LogEssential($"  Port        [{_ldapPort}]");
			Ixmeren.TraceLib.Logger.LogEssential($"  Base DN     [{_baseDN}]");
			Ixmeren.TraceLib.Logger.LogEssential($"  Username    [{_username}]");

			bool res = createLDAPConnection();
			string errorMessage = string.Empty;
			if (res == true)
			{
				Ixmeren.TraceLib.Logger.LogEssential($"Connected to LDAP server.");
			}
			else
			{
				errorMessage = $"Error: Failed to connect to LDAP server.";
				Ixmeren.TraceLib.Logger.LogError(errorMessage);
			}

			// Skipped entirely when the bind failed, so errorMessage keeps the connection error.
			if (res == true)
			{
				// Is the Global Address Book OU present
				res = findAddressBookOU();
				if (res == false)
				{
					Ixmeren.TraceLib.Logger.LogEssential($"Creating Address Book [GlobalAddressBook].");
					res = createAddressBook();
					if (res == true)
					{
						Ixmeren.TraceLib.Logger.LogEssential($"Address book created.");
					}
					else
					{
						errorMessage = $"Error: Failed to create address book.";
						Ixmeren.TraceLib.Logger.LogError(errorMessage);
					}
				}

				// Re-validate.
				res = findAddressBookOU();
				if (res == false)
				{
					errorMessage = $"Error: GlobalAddressBook Address Book not found.";
					Ixmeren.TraceLib.Logger.LogError(errorMessage);
				}
				else
				{
					Ixmeren.TraceLib.Logger.LogDetailed($"GlobalAddressBook Address Book found.");

					// Now we have the GAB, let's do the processing
					if (res == true)
					{
						// Returns false only when an exception escapes its loop; individual add or
						// delete failures are only logged.
						res = processGALUpdate(galEntries);

						if (res == true)
						{
							Ixmeren.TraceLib.Logger.LogEssential($"GAL update process completed.");
						}
						else
						{
							errorMessage = $"Error: GAL update process failed.";
							Ixmeren.TraceLib.Logger.LogError(errorMessage);
						}
					}
				}
			}

			disposeLDAPConnection();
			return errorMessage;
		}

		private bool findAddressBookOU()
		{
			bool retVal = false;
			// Uses a separate DirectoryEntry on the configured LDAP port with the same credentials,
			// not the bound LdapConnection.
			string deUrl = "LDAP://" + _server + (_ldapPort > 0 ? ":" + _ldapPort : "") + "/" + _addressBookOU;
			AuthenticationTypes at = AuthenticationTypes.None;
			var de = new DirectoryEntry(deUrl, _username, _password, at);
			try
			{
				if (de.SchemaClassName.CompareTo("organizationalUnit") == 0)
				{
					retVal = true;
				}
			}
			catch (Exception ex)
			{
				Ixmeren.TraceLib.Logger.LogException("findAddressBookOU", ex);
			}
			return retVal;
		}

		private void disposeLDAPConnection()
		{
			try
			{
				// The null check covers the case where no connection object was created.
				if (_ldapConn != null)
				{
					_ldapConn.Dispose();
				}
			}
			catch (Exception ex)
			{
				Ixmeren.TraceLib.Logger.LogException("disposeLDAPConnection", ex);
			}
		}

		/// <summary>
		/// Uses basic authentication over LDAP version 3. _ldapConn is assigned before Bind, so a
		/// failed bind still leaves an object for disposeLDAPConnection to release.
		/// </summary>
		private bool createLDAPConnection()
		{
			bool retVal = false;

			_ldapDir = new LdapDirectoryIdentifier(_server, _ldapPort);
			_ldapConn = new LdapConnection(_ldapDir);
			_ldapConn.AuthType = AuthType.Basic;
			_ldapConn.SessionOptions.ProtocolVersion = 3;

			var credentials = new System.Net.NetworkCredential(_username, _password);
			try
			{
				_ldapConn.Bind(credentials);
				retVal = true;
			}
			catch (Exception ex)
			{
				Ixmeren.TraceLib.Logger.LogException("createLDAPConnection", ex);
			}

			return retVal;
		}

		/// <summary>
		/// Recomputed from _baseDN on every read, so changing _baseDN moves all later lookups and
		/// writes.
		/// </summary>
		public string _addressBookOU
		{
			get
			{
				return "ou=GlobalAddressBook," + _baseDN;
			}
		}

		/// <summary>
		/// Adds the unit with object classes top and organizationalUnit. Any exception from the
		/// server, such as an existing entry, gives false.
		/// </summary>
		private bool createAddressBook()
		{
			bool retVal = false;

			AddRequest addRequest = new AddRequest(_addressBookOU, new DirectoryAttribute[] { });
			addRequest.Attributes.Add(new DirectoryAttribute("objectclass", "top", "organizationalUnit"));

			try
			{
				_ldapConn.SendRequest(addRequest);
				retVal = true;
			}
			catch (Exception ex)
			{
				Ixmeren.TraceLib.Logger.LogException("createAddressBook", ex);
			}

			return retVal;
		}

		/// <summary>
		/// Entries are handled in list order. A null field or a null entry makes the matching Trim
		/// throw inside its own try, which leaves that value empty. The update type is compared
		/// after trimming and lower-casing, so " A " acts as an add, and any other type is skipped
		/// silently.
		/// </summary>
		private bool processGALUpdate(List<EncoreClientLibrary.Types.GALEntry> GALEntries)
		{
			bool retVal = false;

			try
			{
				foreach (EncoreClientLibrary.Types.GALEntry GALEntry in GALEntries)
				{
					bool res = false;
					string email = string.Empty;
					string displayName = string.Empty;
					string updateType = string.Empty;

					// Parse the entry, testing some values along the way
					// so that we know the appropriate action to take.
					try
					{
						email = GALEntry.EmailAddress.Trim();
					}
					catch
					{
					}

					try
					{
						displayName = GALEntry.DisplayName.Trim();
					}
					catch
					{
					}

					try
					{
						updateType = GALEntry.GALUpdateType.Trim().ToLower();
					}
					catch
					{
					}

					// See what needs to be done in the GAL
					switch (updateType)
					{
						// An add replaces any existing entry found under either uid form. The
						// delete result is only logged, and the add runs regardless.
						case "a":
							// If it exists we just delete it first
							// for a fresh add.
							if (findAddressBookEntry(email) == true)
							{
								Ixmeren.TraceLib.Logger.LogDetailed($"Delete before adding [" + email + "]");
								res = deleteAddressBookEntry(email);
								Ixmeren.TraceLib.Logger.LogDetailed($"status [{res}]");
							}

							Ixmeren.TraceLib.Logger.LogEssential($"Adding [" + email + "] [" + displayName + "]");
							res = addAddressBookEntry(email, displayName);
							Ixmeren.TraceLib.Logger.LogDetailed($"status [{res}]");
							break;

						case "d":
							Ixmeren.TraceLib.Logger.LogEssential($"Deleting [" + email + "]");
							// Deletion runs only when the lookup finds the entry under either uid
							// form.
							if (findAddressBookEntry(email) == true)
							{
								res = deleteAddressBookEntry(email);
								Ixmeren.TraceLib.Logger.LogDetailed($"status [{res}]");
							}
							else
							{
								Ixmeren.TraceLib.Logger.LogEssential($"Entry for [" + email + "] does not exist.");
							}
							break;
					}
				}

				// Reached whenever the loop finishes, whatever the per-entry res values were.
				retVal = true;
			}
			catch (Exception ex)
			{
				Ixmeren.TraceLib.Logger.LogException("processGALUpdate", ex);
			}

			return retVal;
		}

		/// <summary>
		/// The DN uses the MD5 hex of the email as uid, so the same email always maps to the same
		/// DN; sn and cn both receive the display name. A rejected add, such as one for an existing
		/// DN, is logged and returns false.
		/// </summary>
		private bool addAddressBookEntry(string email, string displayName)
		{
			bool retVal = false;
			string uid = GetMD5DigestHexString(email);

			AddRequest addRequest = new AddRequest(
				"uid=" + uid + "," + _addressBookOU,
				new DirectoryAttribute[] { }
				);
			addRequest.Attributes.Add(new DirectoryAttribute("objectclass", "top", "person", "organizationalPerson", "inetorgPerson"));
			addRequest.Attributes.Add(new DirectoryAttribute("displayname", displayName));
			addRequest.Attributes.Add(new DirectoryAttribute("mail", email));
			addRequest.Attributes.Add(new DirectoryAttribute("sn", displayName));
			addRequest.Attributes.Add(new DirectoryAttribute("cn", displayName));

			try
			{
				_ldapConn.SendRequest(addRequest);
				retVal = true;
			}
			catch (Exception ex)
			{
				Ixmeren.TraceLib.Logger.LogException("addAddressBookEntry", ex);
			}

			return retVal;
		}
		/// <summary>
		/// Tries the MD5-derived DN first and falls back to the email-as-uid DN only if that
		/// request throws. True means one of the two deletes returned without an exception.
		/// </summary>
		private bool deleteAddressBookEntry(string email)
		{
			bool retVal = false;
			string uid = GetMD5DigestHexString(email);
			DeleteRequest deleteRequest = new DeleteRequest(
				"uid=" + uid + "," + _addressBookOU
				);

			try
			{
				var deleteResponse = (DeleteResponse)_ldapConn.SendRequest(deleteRequest);
				retVal = true;
			}
			catch (Exception ex)
			{
				Ixmeren.TraceLib.Logger.LogException("deleteAddressBookEntry::md5", ex);
			}

			// If it didn't work with the md5 generate uid then try with the email address as the uid.
			// Just in case legacy GAB entries came along with the uid linked to the email address.

			if (retVal == false)
			{
				deleteRequest = new DeleteRequest(
				"uid=" + email + "," + _addressBookOU
				);

				try
				{
					var deleteResponse = (DeleteResponse)_ldapConn.SendRequest(deleteRequest);
					retVal = true;
				}
				catch (Exception ex)
				{
					Ixmeren.TraceLib.Logger.LogException("deleteAddressBookEntry::email", ex);
				}
			}

			return retVal;
		}

		/// <summary>
		/// The bytes come from Encoding.Default, so the uid for non-ASCII addresses depends on that
		/// encoding. MD5 yields 16 bytes, which makes a 32-character hex uid.
		/// </summary>
		private string GetMD5DigestHexString(string str)
		{
			// Get bytes array
			var strBytes = System.Text.Encoding.Default.GetBytes(str);
			// BytesArray to MD5 value
			var md5 = new MD5CryptoServiceProvider();
			strBytes = md5.ComputeHash(strBytes);

			return BytesToHexString(strBytes);
		}

		/// <summary>
		/// Each byte becomes two lowercase hex digits, so 10 becomes "0a" and leading zeros are
		/// kept.
		/// </summary>
		private string BytesToHexString(byte[] bytes)
		{
			StringBuilder md5hex = new StringBuilder();
			foreach (byte b in bytes)
			{
				md5hex.Append(b.ToString("x2"));
			}

			return md5hex.ToString();
		}

		/// <summary>
		/// Returns true if an entry exists under either the MD5 uid or the raw email uid. The raw
		/// email is searched only when the MD5 search finds nothing or fails.
		/// </summary>
		private bool findAddressBookEntry(string email)
		{
			bool retVal = false;

			// Whilst the array of attributes follows the expected standard
			// of md5 it is not guaranteed that all entries are that way.
			// So we will check for the md5 generated uid first and if not
			// present we will check with the email as the uid.

			string md5Str = GetMD5DigestHexString(email);

			retVal = findAddressBookUID(md5Str);
			if (retVal == false)
			{
				retVal = findAddressBookUID(email);
			}

			return retVal;
		}

		/// <summary>
		/// Searches beneath the address book unit with a fresh DirectoryEntry bind, and any search
		/// or bind error is logged and read as not found. A uid of "a@b" gives the filter
		/// "(&amp;(uid=a@b))".
		/// </summary>
		private bool findAddressBookUID(string _uid)
		{
			bool retVal = false;

			try
			{

				string customURI = "uid=" + escapeFilterValue(_uid);
				string deUrl = "LDAP://" + _server + (_ldapPort > 0 ? ":" + _ldapPort : "") + "/" + _addressBookOU;
				AuthenticationTypes at = AuthenticationTypes.None;

				var de = new DirectoryEntry(deUrl, _username, _password, at);
				var adSearcher = new DirectorySearcher(de);
				var format = string.Format(
					"(&(" + customURI + "))",
					new object[] { }
					);
				adSearcher.Filter = format;
				var searchResultCollection = adSearcher.FindAll();
				retVal = searchResultCollection.Count > 0;
			}
			catch (Exception ex)
			{
				Ixmeren.TraceLib.Logger.LogException("findAddressBookUID", ex);
			}

			return retVal;
		}

		/// <summary>
		/// Escapes backslash, asterisk, both parentheses and NUL as a backslash plus two hex
		/// digits, so these characters in an email are matched literally; "a*b" becomes "a\2ab".
		/// Null is returned unchanged, which makes the caller's filter "uid=".
		/// </summary>
		private static string escapeFilterValue(string value)
		{
			if (value == null)
			{
				return value;
			}

			StringBuilder escaped = new StringBuilder();
			foreach (char c in value)
			{
				switch (c)
				{
					case '\\':
						escaped.Append("\\5c");
						break;
					case '*':
						escaped.Append("\\2a");
						break;
					case '(':
						escaped.Append("\\28");
						break;
					case ')':
						escaped.Append("\\29");
						break;
					case '\0':
						escaped.Append("\\00");
						break;
					default:
						escaped.Append(c);
						break;
				}
			}

			return escaped.ToString();
		}
	}
}
