using System;
using System.Globalization;
using System.Resources;

namespace WebMail
{
	/// <summary>
	/// The site's texts in one language (langs\&lt;Language&gt;.resx, built into the assembly).
	/// </summary>
	public class WebmailResourceManager
	{
		private readonly ResourceManager _manager;

		internal WebmailResourceManager(ResourceManager manager)
		{
			_manager = manager;
		}

		/// <summary>
		/// The text under name; the name itself when the language lacks it.
		/// </summary>
		public string GetString(string name)
		{
			string text = null;
			try
			{
				text = _manager.GetString(name, CultureInfo.InvariantCulture);
			}
			catch (MissingManifestResourceException)
			{
			}
			return text ?? name;
		}
	}

	public class WebmailResourceManagerCreator
	{
		public const string DefaultLanguage = "English";

		public WebmailResourceManager CreateResourceManager()
		{
			return CreateResourceManager(DefaultLanguage);
		}

		/// <summary>
		/// The texts of the language named; English where the site has no such language.
		/// </summary>
		public WebmailResourceManager CreateResourceManager(string language)
		{
			Type anchor = typeof(WebmailResourceManager);
			string name = "WebMail.langs." + (string.IsNullOrEmpty(language) ? DefaultLanguage : language);
			if (anchor.Assembly.GetManifestResourceInfo(name + ".resources") == null)
			{
				name = "WebMail.langs." + DefaultLanguage;
			}
			return new WebmailResourceManager(new ResourceManager(name, anchor.Assembly));
		}
	}
}
