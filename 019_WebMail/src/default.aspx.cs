/*
 * Serves the login page. On a first GET it handles logout by clearing the session and expiring
 * both autologin cookies. Each load then builds settings and a resource manager, writing a static
 * error page and ending the request if settings cannot be created, and otherwise fills the
 * protected fields with defaults and error text. A request with mode=submit validates email and
 * password, logs in through WebMail.Account, optionally sets the autologin cookies and redirects
 * to webmail.aspx. Separately, if both autologin cookies are present and the stored hash matches
 * the account's password hash, the account goes into the session and the user is redirected to
 * mail checking.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


public class __default : System.Web.UI.Page
{
	protected string defaultEmail = "test@localhost";
	protected string defaultPass = "p12345";
	protected string defaultTitle = string.Empty;
	protected string defaultSkin = string.Empty;
	protected string defaultLang = string.Empty;
	
	/// <summary>
	/// errorClass is wm_hide when there is no error and wm_login_error when errorDesc should be
	/// shown.
	/// </summary>
	protected string errorClass = string.Empty;
	protected string errorDesc = string.Empty;
	protected string mode = string.Empty;
	protected string emailClass = string.Empty;
	protected string emailTabIndex = "1";
	protected string signMeChecked = string.Empty;

	protected WebMail.WebmailResourceManager _resMan;

	protected string globalEmail = string.Empty;
	protected string globalLogin = string.Empty;
	protected string globalPassword = string.Empty;
	protected string globalSignMe = string.Empty;

	protected bool defaultSignMe;
	protected string _rtl = "false";
	protected bool _stylesRtl;

	protected WebMail.Settings settings;

	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			Context.Application.Remove("webmail_settings");
			if (Request.QueryString.Get("mode") != null)
			{
				mode = Request.QueryString.Get("mode");
			}
			// Logout tells the browser to delete each autologin cookie by resending it under the
			// application path with an expiry fifty years in the past. Response.Redirect without a
			// second argument ends the response, so nothing below runs.
			if (mode == "logout")
			{
				WebMail.Log.WriteLine("Page_Load", "Session Clear");
				Session.Clear();

				if (Request.Cookies["belrevio_autologin_data"] != null)
				{
					HttpCookie ck = new HttpCookie("belrevio_autologin_data");
					ck.Expires = DateTime.Now.AddYears(-50);
					ck.Path = System.Web.HttpContext.Current.Request.ApplicationPath;
					Request.Cookies.Remove("belrevio_autologin_data");
					Response.AppendCookie(ck);
				}
				if (Request.Cookies["belrevio_autologin_id"] != null)
				{
					HttpCookie ck = new HttpCookie("belrevio_autologin_id");
					ck.Expires = DateTime.Now.AddYears(-50);
					ck.Path = System.Web.HttpContext.Current.Request.ApplicationPath;
					Request.Cookies.Remove("belrevio_autologin_id");
					Response.AppendCookie(ck);
				}

				Response.Redirect("default.aspx");
			}

			// The data folder path from appSettings is copied into application state only when
			// that entry is missing.
			if (Application["dataFolderPath"] == null)
			{
				Application["dataFolderPath"] = ConfigurationManager.AppSettings["dataFolderPath"];
			}
			// Any account already in the session is dropped whenever the page is requested without
			// a postback.
			Session.Remove("account");
		}

		// Try create settings. If fail - show that the data folder couldn't be found and ask to configure
		try
		{
			settings = new WebMail.SettingsCreator().Create();
		}
		catch (WebMail.WebMailSettingsException)
		{
			Response.Write(@"
<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd"" />
<html>
<head>
    <meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />
	<link rel=""shortcut icon"" href=""favicon.ico"" />
    <meta http-equiv=""Content-Script-Type"" content=""text/javascript"" />
    <meta http-equiv=""Cache-Control"" content=""private,max-age=1209600"" />
    <title>WebMail probably not configured</title>
    <link rel=""stylesheet"" href=""../skins/AllaVo/pda-styles.css"" type=""text/css"" />
</head>
<body>
<div id=""content"" class=""wm_content"">
    <div class=""wm_logo"" id=""logo"" tabindex=""-1""></div>
    <div class=""wm_login_error"">WebMail could not find data folder. Check SettingsPath in Web.config</div>
</div>
</body>
</html>
");
			Response.End();
			return;
		}

		try
		{
			// Non-configurable settings
			defaultTitle = WebMail.Utils.EncodeJsSaveString(settings.Common.SiteName);
			defaultSkin = WebMail.Utils.EncodeJsSaveString(settings.Webmail.DefaultSkin);

			defaultLang = settings.Common.DefaultLanguage;

			_resMan = new WebMail.WebmailResourceManagerCreator().CreateResourceManager(defaultLang);

			// Sign-me starts checked; a submit replaces signMeChecked based on whether sign_me was
			// posted.
			defaultSignMe = true;
			signMeChecked = (defaultSignMe) ? " checked=\"checked\"" : "";
			errorClass = "wm_hide";
			errorDesc = "";

			// Request["mode"] searches the query string, form, cookies and server variables in
			// turn, so mode=submit can come from a posted form field.
			mode = (Request["mode"] != null) ? Request["mode"].ToString() : string.Empty;
			switch (mode)
			{
				case "submit":
					globalEmail = Request["email"];
					if (settings.Webmail.UseLoginAsEmailAddress)
					{
						globalLogin = globalEmail;
					}
					else
					{
						globalLogin = MailBee.Mime.EmailAddress.GetAccountNameFromEmail(globalEmail);
					}

					globalPassword = Request["password"];
					globalSignMe = Request["sign_me"];
					// Posted values are copied into the defaults so a failed login redisplays the
					// form with them.
					defaultEmail = globalEmail;
					defaultPass = globalPassword;
					signMeChecked = (string.IsNullOrEmpty(globalSignMe)) ? "" : " checked=\"checked\"";

					if (!WebMail.Validation.CheckIt(WebMail.Validation.ValidationTask.Email,
													globalEmail))
					{
						errorDesc = _resMan.GetString(WebMail.Validation.ErrorMessage);
						errorClass = "wm_login_error";
					}
					else
					{
						// The corrected email replaces the posted one only after validation
						// passes; globalLogin was already derived from the raw posted address.
						globalEmail = WebMail.Validation.Corrected;

						if (!WebMail.Validation.CheckIt(WebMail.Validation.ValidationTask.Password,
														globalPassword))
						{
							errorDesc = _resMan.GetString(WebMail.Validation.ErrorMessage);
							errorClass = "wm_login_error";
						}
						else
						{
							try
							{
								WebMail.Account acc
									= WebMail.Account.LoginAccount(globalEmail, globalLogin, globalPassword);
								// A null account leaves errorClass at wm_hide, so the form is
								// shown again without a message.
								if (acc != null)
								{
									// Autologin is set only when sign_me is exactly "1". One
									// cookie holds the account id, the other the MD5 hex of the
									// encoded incoming password, both for 14 days; the cookie
									// branch below recomputes the same hash to match them.
									if (globalSignMe == "1")
									{
										HttpCookie myCookie
											= new HttpCookie("belrevio_autologin_id");
										myCookie.Value = acc.ID.ToString();
										myCookie.Expires = DateTime.Now.AddDays(14);
										myCookie.Path = System.Web.HttpContext.Current.Request.ApplicationPath;
										Response.AppendCookie(myCookie);

										string hasz = WebMail.Utils.GetMD5DigestHexString(
											WebMail.Utils.EncodePassword(acc.MailIncomingPassword));
										myCookie = new HttpCookie("belrevio_autologin_data");
										myCookie.Value = hasz;
										myCookie.Expires = DateTime.Now.AddDays(14);
										myCookie.Path = System.Web.HttpContext.Current.Request.ApplicationPath;
										Response.AppendCookie(myCookie);
									}

									Session.Add("account", acc);

									if (acc.GetMailAtLogin)
									{
										// Passing false does not end the response, so Page_Load
										// keeps running, including the checks below, after the
										// redirect is set.
										Response.Redirect("webmail.aspx?screen=check_mail&type=1", false);
									}
									else
									{
										Response.Redirect("webmail.aspx", false);
									}
								}
							}
							catch (Exception ex)
							{
								WebMail.Log.WriteLine("Page_Load", "Login Account");
								WebMail.Log.WriteException(ex);
								errorDesc = ex.Message;
								errorClass = "wm_login_error";
							}
						}
					}
					break;
			}
			// error=1 shows the timeout message and skips cookie autologin for this request.
			if ((Request["error"] ?? string.Empty) == "1")
			{
				errorDesc = "The previous session was terminated due to a timeout.";
				errorClass = "wm_login_error";
			}
			else
			{
				HttpCookie idCookie = Request.Cookies["belrevio_autologin_id"];
				HttpCookie hashCookie = Request.Cookies["belrevio_autologin_data"];
				if (idCookie != null && hashCookie != null)
				{
					// If the id cookie is not a valid integer, the parse failure is logged, id
					// stays -1, and -1 is still passed to GetAccount.
					int id = -1;
					try
					{
						id = int.Parse(idCookie.Value);
					}
					catch (Exception ex)
					{
						WebMail.Log.WriteLine("Page_Load", "int.Parse");
						WebMail.Log.WriteException(ex);
					}
					WebMail.Account acc = WebMail.Account.GetAccount(id, -1, false);
					if (acc != null)
					{
						// The hash is computed the same way as at sign-in and compared
						// case-insensitively with the invariant culture, so the hex digest matches
						// whatever its letter case.
						if (string.Compare(
							WebMail.Utils.GetMD5DigestHexString(
								WebMail.Utils.EncodePassword(acc.MailIncomingPassword)),
										   hashCookie.Value, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
						{
							Session.Add("account", acc);

							idCookie.Expires = DateTime.Now.AddDays(14);

							Response.Redirect("webmail.aspx?screen=check_mail&type=1", false);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			WebMail.Log.WriteException(ex);
			throw new WebMail.WebMailException(ex);
		}
	}

	/// <summary>
	/// InitializeComponent is empty, so this override only adds the base initialization.
	/// </summary>
	protected override void OnInit(EventArgs e)
	{
		InitializeComponent();
		base.OnInit(e);
	}

	private void InitializeComponent()
	{
	}
}
