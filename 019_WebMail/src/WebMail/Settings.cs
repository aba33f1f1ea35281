using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Xml.Serialization;

namespace WebMail
{
	/// <summary>
	/// The site's settings, kept as settings.xml in the data folder (appSettings "dataFolderPath", relative to the
	/// site); a missing file gives the defaults.
	/// </summary>
	[Serializable]
	[XmlRoot("Settings")]
	public class Settings
	{
		public const string FileName = "settings.xml";
		private const string ApplicationKey = "webmail_settings";

		public Settings()
		{
			Common = new CommonSettings();
			Webmail = new WebmailSettings();
			Calendar = new CalendarSettings();
		}

		public CommonSettings Common { get; set; }

		public WebmailSettings Webmail { get; set; }

		public CalendarSettings Calendar { get; set; }

		[XmlIgnore]
		public string DataFolder { get; private set; }

		[XmlIgnore]
		private DateTime FileTime { get; set; }

		public Settings CreateInstance()
		{
			return new SettingsCreator().Create();
		}

		public void Save()
		{
			string path = Path.Combine(DataFolder, FileName);
			XmlSerializer serializer = new XmlSerializer(typeof(Settings));
			using (StreamWriter writer = new StreamWriter(path, false))
			{
				serializer.Serialize(writer, this);
			}
			FileTime = File.GetLastWriteTimeUtc(path);
		}

		/// <summary>
		/// The data folder named in web.config; relative names are taken from the site's folder.
		/// </summary>
		public static string GetDataFolder()
		{
			string folder = ConfigurationManager.AppSettings["dataFolderPath"];
			if (string.IsNullOrEmpty(folder))
			{
				throw new WebMailSettingsException("The appSettings key dataFolderPath is not set.");
			}
			if (!Path.IsPathRooted(folder) && HttpRuntime.AppDomainAppPath != null)
			{
				folder = Path.Combine(HttpRuntime.AppDomainAppPath, folder);
			}
			if (!Directory.Exists(folder))
			{
				throw new WebMailSettingsException("The data folder " + folder + " does not exist.");
			}
			return folder;
		}

		/// <summary>
		/// Read from the data folder; while a request runs, kept in the application state until the file changes
		/// or a page removes it.
		/// </summary>
		internal static Settings Load()
		{
			string folder = GetDataFolder();
			string path = Path.Combine(folder, FileName);
			DateTime fileTime = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
			HttpContext context = HttpContext.Current;
			Settings cached = (context != null) ? context.Application[ApplicationKey] as Settings : null;
			if (cached != null && cached.FileTime == fileTime)
			{
				return cached;
			}

			Settings settings = new Settings();
			if (fileTime != DateTime.MinValue)
			{
				XmlSerializer serializer = new XmlSerializer(typeof(Settings));
				using (StreamReader reader = new StreamReader(path))
				{
					settings = (Settings)serializer.Deserialize(reader);
				}
			}
			settings.DataFolder = folder;
			settings.FileTime = fileTime;
			if (context != null)
			{
				context.Application[ApplicationKey] = settings;
			}
			return settings;
		}
	}

	[Serializable]
	public class CommonSettings
	{
		public CommonSettings()
		{
			SiteName = "WebMail";
			DefaultLanguage = WebmailResourceManagerCreator.DefaultLanguage;
			DbCustomConnectionString = string.Empty;
		}

		public string SiteName { get; set; }

		public string DefaultLanguage { get; set; }

		/// <summary>
		/// Whether the database is the one DbCustomConnectionString names rather than webmail.db in the data
		/// folder.
		/// </summary>
		public bool UseCustomConnectionString { get; set; }

		public string DbCustomConnectionString { get; set; }
	}

	[Serializable]
	public class WebmailSettings
	{
		public WebmailSettings()
		{
			DefaultSkin = "AllaVo";
		}

		public string DefaultSkin { get; set; }

		/// <summary>
		/// Whether the login of an account is its whole e-mail address rather than the part before '@'.
		/// </summary>
		public bool UseLoginAsEmailAddress { get; set; }
	}

	[Serializable]
	public class CalendarSettings
	{
		public CalendarSettings()
		{
			EnableOutlookSync = true;
			DefaultDateFormat = 1;
			ShowWeekends = true;
			WorkdayStarts = 9;
			WorkdayEnds = 17;
			ShowWorkDay = true;
			WeekStartsOn = CalendarWeekStartsOn.Monday;
			DefaultTab = CalendarDefaultTab.Week;
		}

		/// <summary>
		/// Whether calendar/sync.aspx answers desktop calendar clients.
		/// </summary>
		public bool EnableOutlookSync { get; set; }

		public int DefaultDateFormat { get; set; }

		public bool ShowWeekends { get; set; }

		public int WorkdayStarts { get; set; }

		public int WorkdayEnds { get; set; }

		public bool ShowWorkDay { get; set; }

		public CalendarWeekStartsOn WeekStartsOn { get; set; }

		public CalendarDefaultTab DefaultTab { get; set; }
	}

	public class SettingsCreator
	{
		/// <summary>
		/// Throws WebMailSettingsException when the data folder cannot be found.
		/// </summary>
		public Settings Create()
		{
			return Settings.Load();
		}
	}
}
