/*
 * Looks up calendar strings in file-based resources named "calendar" under a given folder, using a
 * settable culture that starts as the invariant culture. The creator control builds one for
 * Russian from the "langs" subfolder of the configured data folder.
 */
using System;
using System.Text;
using System.IO;
using System.Resources;
using System.Globalization;
using System.Web.UI;

namespace Calendar_NET
{
	public class CalendarResourceManager
	{
		public CultureInfo Culture
		{
			get { return _cultureInfo; }
			set { _cultureInfo = value; }
		}
		public ResourceManager Manager
		{
			get { return _resManager; }
			set { _resManager = value; }
		}

		public CalendarResourceManager(string resourceDir)
		{
			_cultureInfo = System.Globalization.CultureInfo.InvariantCulture;
			_resManager = ResourceManager.CreateFileBasedResourceManager("calendar", resourceDir, null);
		}

		/// <summary>
		/// A missing entry or any lookup exception returns the key itself, so an untranslated
		/// string shows as its name instead of null or an error.
		/// </summary>
		public String GetString(String name)
		{
			try
			{
				String res = _resManager.GetString(name, _cultureInfo);
				if (res == null)
				{
					res = name;
				}
				return res;
			}
			catch (Exception)
			{
				return name;
			}
		}

		protected CultureInfo _cultureInfo;

		protected ResourceManager _resManager;
	}

	public class CalendarResourceManagerCreator : Control
	{
		public CalendarResourceManager CreateResourceManager()
		{
			return new CalendarResourceManager(Path.Combine(System.Configuration.ConfigurationManager.AppSettings["dataFolderPath"], "langs")) { Culture = new CultureInfo("ru") };
		}
	}
}
