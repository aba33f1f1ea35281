/*
 * Hosts the PDA mail interface: it restores the session account, picks a screen from the screen
 * query value, builds the page title from the site name and a localized string, and loads the
 * matching user control into a placeholder. When the session has no account, it tries an autologin
 * from two cookies holding an account ID and a hex MD5 of the encoded incoming-mail password.
 * Before the calendar and settings screens it makes sure the user's calendar data and a default
 * calendar exist.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Globalization;

namespace WebMail.PDA
{
	public class pdawebmail : System.Web.UI.Page
	{
		/// <summary>
		/// Comes from the session or from autologin and may stay null; checkCalendarUserExist then
		/// falls back to user ID 0.
		/// </summary>
		private Account acct;
		private WebmailResourceManager _resMan;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.PlaceHolder screenContainer;
		protected Settings  settings = new Settings().CreateInstance();
		protected string defaultSkin = "AllaVo";
		protected string title = "";

		protected void Page_Init(object sender, EventArgs e)
		{
			acct = (Account)Session["account"];
			if(acct == null)
			{
				HttpCookie cookieID = Request.Cookies["belrevio_autologin_id"];
				HttpCookie cookieData = Request.Cookies["belrevio_autologin_data"];
				if ( cookieID != null && cookieData != null )
				{
					int id = -1;
					try { id = int.Parse(cookieID.Value); }
					catch (System.Exception ex) { Log.WriteLine("Page_Load", "int.Parse");  Log.WriteException(ex); }
					
					acct = Account.GetAccount(id, -1, false);
					if ( acct != null )
					{
						// The cookie matches when its value equals, ignoring case, the hex MD5
						// digest of the encoded stored password; only on a match is the account
						// added to the session.
						if ( string.Compare(Utils.GetMD5DigestHexString(WebMail.Utils.EncodePassword(acct.MailIncomingPassword)), cookieData.Value, true, CultureInfo.InvariantCulture) == 0 )
						{
							Session.Add("account", acct);
							cookieID.Expires = DateTime.Now.AddDays(14);
						}
					}
					else
					{
						// An ID that finds no account sends the user to the login page with error
						// 1.
						Response.Redirect("default.aspx?error=1");
					}
				}
			}


			string screen = Request["screen"];

			// Response.Redirect with one argument ends the request, so a missing screen value
			// never reaches the switch below.
			if(screen == null)
			{
				Response.Redirect("webmail.aspx?screen=list");
			}
			// The resource manager has to be created before any Show method runs, because
			// changeTitle gets the localized titles through it.
			WebmailResourceManagerCreator resourceManagerCreator = new WebmailResourceManagerCreator();
			_resMan = resourceManagerCreator.CreateResourceManager();

            // Most cases set the title and add one control to screenContainer; check_mail
            // redirects instead, and an unknown screen falls back to the list screen.
            switch(screen) {
			    case "check_mail":
				    CheckMail();
				    break;
			    case "list":
				    ShowMsgList();
				    break;
			    case "content":
				    ShowMsgContent();
				    break;
			    case "new":
				    ShowNewMsg();
				    break;
			    case "allfolders":
				    ShowAllFoldersList();
				    break;
                case "delete":
				    ShowDeleteMessage();
				    break;
                case "contacts":
				    ShowContactList();
				    break;
                case "settings":
				    ShowSettings();
				    break;
                case "event":
				    ShowEventContent();
				    break;
                case "calendar":
				    ShowCalendar();
				    break;
                default:
				    Response.Redirect("webmail.aspx?screen=list");
				    break;
            }
		}

        private void CheckMail() {
            string type = Request["type"];
			// Passes the type value on unchanged when present: type=1 gives
			// check-mail.aspx?type=1; otherwise no query string is added.
			Response.Redirect("check-mail.aspx" + (!String.IsNullOrEmpty(type) ? "?type=" + type: String.Empty));
        }

        private void ShowCalendar() {
            changeTitle(_resMan.GetString("TitleCalendar"));
            checkCalendarUserExist();

            CalEventList calendar = Page.LoadControl(@"Controls\CalEventList.ascx") as CalEventList;
            this.screenContainer.Controls.Add(calendar);
        }

        private void ShowEventContent() {
            changeTitle(_resMan.GetString("TitleEvent"));

            CalEventView eventView = Page.LoadControl(@"Controls\CalEventView.ascx") as CalEventView;
            this.screenContainer.Controls.Add(eventView);
        }

        private void ShowContactList() {
            changeTitle(_resMan.GetString("TitleContacts"));

            Contacts contactList = Page.LoadControl(@"Controls\Contacts.ascx") as Contacts;
            this.screenContainer.Controls.Add(contactList);
        }

        private void ShowSettings() {
            changeTitle(_resMan.GetString("TitleSettings"));
            checkCalendarUserExist();

            PDASettings settingsPda = Page.LoadControl(@"Controls\Settings.ascx") as PDASettings;
            this.screenContainer.Controls.Add(settingsPda);
        }

        private void ShowAllFoldersList()
        {
            changeTitle(_resMan.GetString("TitleFolders"));

			Folders allFolders = Page.LoadControl(@"Controls\Folders.ascx") as Folders;
			this.screenContainer.Controls.Add(allFolders);
		}

		private void ShowMsgList()
		{
			changeTitle(_resMan.GetString("TitleMessagesList"));

			MessagesList messagesList =  Page.LoadControl(@"Controls\MessagesList.ascx") as MessagesList;
			this.screenContainer.Controls.Add(messagesList);
		}

		private void ShowMsgContent()
		{
			changeTitle(_resMan.GetString("TitleViewMessage"));

			MessageView messageContetn =  Page.LoadControl(@"Controls\MessageView.ascx") as MessageView;
			this.screenContainer.Controls.Add(messageContetn);
		}

		/// <summary>
		/// The action value only chooses the title: forward, reply and send_from_drafts get their
		/// own strings, and any other value gets the new-message title; the same NewMessage control
		/// is loaded in every case.
		/// </summary>
		private void ShowNewMsg()
		{
			string action = Request["action"];
            switch(action) {
			    case "forward":
				    changeTitle(_resMan.GetString("Forward"));
				    break;
			    case "reply":
				    changeTitle(_resMan.GetString("Reply"));
				    break;
				case "send_from_drafts":
					changeTitle(_resMan.GetString("EditMessage"));
					break;
			    default:
				    changeTitle(_resMan.GetString("TitleNewMessage"));
				    break;
            }

			NewMessage newMsg =  Page.LoadControl(@"Controls\NewMessage.ascx") as NewMessage;
			this.screenContainer.Controls.Add(newMsg);
		}

		private void ShowDeleteMessage()
		{
			changeTitle(_resMan.GetString("TitleConfirmation"));

			DeleteMsg deleteMsg =  Page.LoadControl(@"Controls\DeleteMsg.ascx") as DeleteMsg;
			this.screenContainer.Controls.Add(deleteMsg);
		}

		void changeTitle(string pageTitle)
		{
			title = settings.Common.SiteName + " - " + pageTitle;
		}

        /// <summary>
        /// Seeds calendar data the first time a user reaches the calendar or settings screen. When
        /// no user row exists, it inserts one from the configured calendar defaults, casting the
        /// week-start and default-tab enums to their integer values, and then creates a default
        /// calendar.
        /// </summary>
        void checkCalendarUserExist() {
            Calendar_NET.DBHelper db = new Calendar_NET.DBHelper();
            int userId = (acct != null) ? acct.IDUser : 0;
            db._userid = userId;
            if (!db.IsUserDataExists(userId)) {
                db.InsertUsersData(userId, 0, settings.Calendar.DefaultDateFormat, settings.Calendar.ShowWeekends, settings.Calendar.WorkdayStarts, settings.Calendar.WorkdayEnds, settings.Calendar.ShowWorkDay, (int)settings.Calendar.WeekStartsOn, (int)settings.Calendar.DefaultTab);
                db.InsertDefaultCalendar(userId);
            }
        }
	}
}
