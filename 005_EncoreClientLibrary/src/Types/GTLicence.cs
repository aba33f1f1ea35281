/*
 * Holds a licence's identity and its feature settings, kept as string key/value pairs in a
 * SettingsStore that the typed properties read and write by key. A licence can be built from
 * explicit values, copied, loaded from a DataRow, or parsed from the semicolon string that
 * ToString produces. SaveAccountLicence writes the identity and settings to a JSON file alongside
 * a SHA-512 hash of that information block. EncryptLicense then applies file-system encryption to
 * the same file, which must already exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EncoreClientLibrary.Classes;
using EncoreUtils;
using Ixmeren.TraceLib;
using Newtonsoft.Json.Linq;

namespace EncoreClientLibrary.Types
{
	/// <summary>
	/// The saved licence file holds the licence information together with a hash of it,
	/// so that tampering can be detected.
	/// </summary>
	public class GTLicence
	{
		/// <summary>
		/// This file is always the same name from each installation
		/// </summary>
		private static string licenceFilename = $@"{HelperUtils.HostDataPath}\License.dat";
		private static List<string> availableRoutesDefault = new List<string>() { "routes.example" };
		/// <summary>
		/// Holds a hash supplied from outside; nothing here computes or checks it, and GetShaHash()
		/// returns it unchanged.
		/// </summary>
		public string Hash;
		public int IDLicence;
		/// <summary>
		/// Written to the saved file but set by no constructor, so it is null unless assigned.
		/// </summary>
		public string LicenceGUID;
		public string LicenceName;
		/// <summary>
		/// Every feature property below is a view onto this store, so replacing the store replaces
		/// all of them at once.
		/// </summary>
		public SettingsStore LicenceSettings { get; set; }

		#region Licence Properties

		/// <summary>
		/// Each flag reads and writes the store entry under the same name as the property.
		/// </summary>
		public bool SharedFolders
		{
			get
			{
				return LicenceSettings.GetBool("SharedFolders");
			}
			set
			{
				LicenceSettings.SetValue("SharedFolders", value);
			}
		}

		public bool MailGateways
		{
			get
			{
				return LicenceSettings.GetBool("MailGateways");
			}
			set
			{
				LicenceSettings.SetValue("MailGateways", value);
			}
		}

		public bool UserPolicies
		{
			get
			{
				return LicenceSettings.GetBool("UserPolicies");
			}
			set
			{
				LicenceSettings.SetValue("UserPolicies", value);
			}
		}

		public bool OutboundFilters
		{
			get
			{
				return LicenceSettings.GetBool("OutboundFilters");
			}
			set
			{
				LicenceSettings.SetValue("OutboundFilters", value);
			}
		}

		public bool Tracking
		{
			get
			{
				return LicenceSettings.GetBool("Tracking");
			}
			set
			{
				LicenceSettings.SetValue("Tracking", value);
			}
		}

		public bool Alerts
		{
			get
			{
				return LicenceSettings.GetBool("Alerts");
			}
			set
			{
				LicenceSettings.SetValue("Alerts", value);
			}
		}

		public bool AutoAttachment
		{
			get
			{
				return LicenceSettings.GetBool("AutoAttachment");
			}
			set
			{
				LicenceSettings.SetValue("AutoAttachment", value);
			}
		}

		public bool AutoSave
		{
			get
			{
				return LicenceSettings.GetBool("AutoSave");
			}
			set
			{
				LicenceSettings.SetValue("AutoSave", value);
			}
		}

		public bool Schedules
		{
			get
			{
				return LicenceSettings.GetBool("Schedules");
			}
			set
			{
				LicenceSettings.SetValue("Schedules", value);
			}
		}

		public bool Mailbags
		{
			get
			{
				return LicenceSettings.GetBool("Mailbags");
			}
			set
			{
				LicenceSettings.SetValue("Mailbags", value);
			}
		}

		public bool Tariffs
		{
			get
			{
				return LicenceSettings.GetBool("Tariffs");
			}
			set
			{
				LicenceSettings.SetValue("Tariffs", value);
			}
		}

		public bool BackupScheduling
		{
			get
			{
				return LicenceSettings.GetBool("BackupScheduling");
			}
			set
			{
				LicenceSettings.SetValue("BackupScheduling", value);
			}
		}

		public bool AutoHold
		{
			get
			{
				return LicenceSettings.GetBool("AutoHold");
			}
			set
			{
				LicenceSettings.SetValue("AutoHold", value);
			}
		}

		public bool Journaling
		{
			get
			{
				return LicenceSettings.GetBool("Journaling");
			}
			set
			{
				LicenceSettings.SetValue("Journaling", value);
			}
		}

		public bool TemporaryNotifications
		{
			get
			{
				return LicenceSettings.GetBool("TemporaryNotifications");
			}
			set
			{
				LicenceSettings.SetValue("TemporaryNotifications", value);
			}
		}

		public bool DeliveryNotices
		{
			get
			{
				return LicenceSettings.GetBool("DeliveryNotices");
			}
			set
			{
				LicenceSettings.SetValue("DeliveryNotices", value);
			}
		}

		public bool PersonalAccounts
		{
			get
			{
				return LicenceSettings.GetBool("PersonalAccounts");
			}
			set
			{
				LicenceSettings.SetValue("PersonalAccounts", value);
			}
		}

		public int MaxUsers
		{
			get
			{
				return LicenceSettings.GetInt32("MaxUsers", 2);
			}
			set
			{
				LicenceSettings.SetValue("MaxUsers", value);
			}
		}

		public int MaxConnections
		{
			get
			{
				return LicenceSettings.GetInt32("MaxConnections", 2);
			}
			set
			{
				LicenceSettings.SetValue("MaxConnections", value);
			}
		}

		#endregion Licence Properties

		#region Constructor(s)

		/// <summary>
		/// Every other constructor chains here first, so the store is set before their bodies run.
		/// </summary>
		public GTLicence()
		{
			IDLicence = 0;
			LicenceName = "Unknown";
			LicenceSettings = new SettingsStore();
		}

		public GTLicence(int idLicence, string licenceName, SettingsStore licenceSettings) : this()
		{
			IDLicence = idLicence;
			LicenceName = licenceName;
			// The caller's store is kept by reference, so later changes to it show through this
			// licence.
			LicenceSettings = licenceSettings;
		}

		public GTLicence(GTLicence licence) : this()
		{
			IDLicence = licence.IDLicence;
			LicenceName = licence.LicenceName;
			// A new SettingsStore instance is built from the source's, so the two licences don't
			// share a store; LicenceGUID and Hash are not carried over.
			LicenceSettings = new SettingsStore(licence.LicenceSettings);
		}

		/// <summary>
		/// Expects at least three semicolon-separated parts, or indexing throws, and the first part
		/// must parse as an integer. For example, "5;Standard;[Alerts, True][MaxUsers, 10]" gives
		/// id 5, name Standard and two settings.
		/// </summary>
		public GTLicence(string licenceString) : this()
		{
			// Store Settings{IDLicence;LicenceName;[Setting1, VALUE][Setting2, VALUE] }
			string[] strArray = licenceString.Split(';');
			IDLicence = Convert.ToInt32(strArray[0]);
			LicenceName = strArray[1];
			// A blank third part leaves the empty store made by the default constructor.
			if (!string.IsNullOrWhiteSpace(strArray[2]))
			{
				LicenceSettings = new SettingsStore();
				// Trim the settings brackets, and split them into separate KeyValuePairs
				string[] settings = strArray[2].Trim('[', ']').Split(new[] { "][" }, StringSplitOptions.None);
				foreach (string setting in settings)
				{
					string[] keyValue = setting.Split(new[] { ',' });
					// Both halves are trimmed, which removes the space KeyValuePair.ToString puts
					// after the comma.
					LicenceSettings.Settings.Add(keyValue[0].Trim(), keyValue[1].Trim());
				}
			}
		}

		/// <summary>
		/// Every column goes through the property setters, so the flags and counts end up as
		/// entries in LicenceSettings; a DBNull or missing column throws.
		/// </summary>
		public GTLicence(DataRow drData) : this()
		{
			IDLicence = Convert.ToInt32(drData["IDLicence"]);
			LicenceName = Convert.ToString(drData["LicenceName"]);
			SharedFolders = Convert.ToBoolean(drData["SharedFolders"]);
			MailGateways = Convert.ToBoolean(drData["MailGateways"]);
			UserPolicies = Convert.ToBoolean(drData["UserPolicies"]);
			OutboundFilters = Convert.ToBoolean(drData["OutboundFilters"]);
			Tracking = Convert.ToBoolean(drData["Tracking"]);
			Alerts = Convert.ToBoolean(drData["Alerts"]);
			AutoAttachment = Convert.ToBoolean(drData["AutoAttachment"]);
			AutoSave = Convert.ToBoolean(drData["AutoSave"]);
			Schedules = Convert.ToBoolean(drData["Schedules"]);
			Mailbags = Convert.ToBoolean(drData["Mailbags"]);
			Tariffs = Convert.ToBoolean(drData["Tariffs"]);
			BackupScheduling = Convert.ToBoolean(drData["BackupScheduling"]);
			AutoHold = Convert.ToBoolean(drData["AutoHold"]);
			Journaling = Convert.ToBoolean(drData["Journaling"]);
			TemporaryNotifications = Convert.ToBoolean(drData["TemporaryNotifications"]);
			DeliveryNotices = Convert.ToBoolean(drData["DeliveryNotices"]);
			PersonalAccounts = Convert.ToBoolean(drData["PersonalAccounts"]);
			MaxUsers = Convert.ToInt32(drData["MaxUsers"]);
			MaxConnections = Convert.ToInt32(drData["MaxConnections"]);
		}

		#endregion Constructor(s)

		#region Override(s)

		public override string ToString()
		{
			var settingsString = string.Empty;
			foreach (KeyValuePair<string, string> pair in LicenceSettings.Settings)
			{
				// KeyValuePair.ToString renders each pair as "[key, value]", so concatenation
				// gives the bracketed list that the string constructor parses back.
				settingsString += pair.ToString();
			}

			// An id of 5, the name Standard and one setting produce "5;Standard;[Alerts, True]";
			// with no settings the last part is empty.
			return string.Join(";", new[] { IDLicence.ToString(), LicenceName, settingsString });
		}

		#endregion Override(s)

		#region Public Method(s)

		public bool SaveAccountLicence()
		{
			var success = true;
			var licenceFilePath = $@"{HelperUtils.HostDataPath}\License.dat";
			try
			{
				// The three identity properties come first, then one property per setting. A
				// setting whose key repeats one of those names makes Add throw, which ends in the
				// catch.
				var licenceInformationObject = new JObject
				{
					["IDLicence"] = IDLicence,
					["LicenceGUID"] = LicenceGUID,
					["LicenceName"] = LicenceName
				};

				foreach (KeyValuePair<string, string> setting in LicenceSettings.Settings)
				{
					licenceInformationObject.Add(setting.Key, setting.Value);
				}

				// The hash is taken over the information object's own JSON text before it joins
				// the outer object, so checking it means re-serializing LicenceInformation the
				// same way.
				var sObject = new JObject
					{ new JProperty("LicenceValidation", new JObject { ["Hash"] = GetShaHash(licenceInformationObject) }) };
				sObject.Add(new JProperty("LicenceInformation", licenceInformationObject));

				File.WriteAllText(licenceFilePath, sObject.ToString());

				Logger.LogEssential($"SaveAccountLicence:: Saved licence file to: {licenceFilePath}");
			}
			catch (Exception ex)
			{
				// Failures are logged and reported through the false return rather than thrown.
				Logger.LogException($"SaveAccountLicence:: Error saving licence", ex);
				success = false;
			}

			return success;
		}

		public void EncryptLicense()
		{
			// Check for the Encrypted attribute
			try
			{
				var licence = new FileInfo(licenceFilename);
				// Encrypt runs only when the Encrypted attribute is absent; any error, such as an
				// absent file, is logged and swallowed, with no result returned.
				if (licence.Attributes.HasFlag(FileAttributes.Encrypted) == false)
				{
					licence.Encrypt();
				}
			}
			catch (Exception fileException)
			{
				Logger.LogException($"GTLicense::EncryptLicense", fileException);
			}
		}

		/// <summary>
		/// Keeps the default object hash, so two licences with equal content still hash
		/// differently.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public string GetShaHash()
		{
			string shaHash = null;

			if (Hash != null)
			{
				shaHash = Hash;
			}

			return shaHash;
		}

		#endregion Public Method(s)

		#region Static Method(s)

		/// <summary>
		/// Hashes the UTF-8 bytes of the object's ToString output with SHA-512 and returns Base64.
		/// Since that output is indented JSON, the same properties in a different order or format
		/// give a different hash.
		/// </summary>
		public static string GetShaHash(JObject licenceObject)
		{
			string hash = null;
			using (SHA512 sha512 = SHA512.Create())
			{
				hash = Convert.ToBase64String(sha512.ComputeHash(Encoding.UTF8.GetBytes(licenceObject.ToString())));
			}

			return hash;
		}

		#endregion
	}
}
