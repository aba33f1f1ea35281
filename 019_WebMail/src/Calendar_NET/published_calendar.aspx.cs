/*
 * Resolves a published-calendar hash, taken from the "calendar" request value, to a calendar id
 * and access level and stores both in session. The page settings are read first, then a script
 * stub is added, then the database is queried. Every path that does not find a matching row sets
 * both session keys to null, so a later request never reuses a previous calendar's values.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using Calendar_NET;
using WebMail;
using WebMail.classic;


namespace Calendar_NET
{
	public class published_calendar : System.Web.UI.Page
	{
		protected WebmailResourceManager _resMan;

		protected string action;
		protected string request;
        protected Account acct;
		
		protected jsbuilder js = new jsbuilder();
		protected string id_calendar;
		protected string strBodyOnClick = string.Empty;
		
		protected Settings settings = new Settings().CreateInstance();
		
		protected string defaultSkin = "AllaVo";
		protected string defaultTitle = String.Empty;
		protected string defaultLang = "English";
		protected HtmlForm form;


        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing value becomes an empty string, which takes the branch that clears the
            // session keys.
            String qs = Request["calendar"] ?? "";

            _resMan = new WebmailResourceManagerCreator().CreateResourceManager();

            DBHelper dbh;
            DataTable dt;

            // These values from Settings replace the defaults set where the fields are declared.
            defaultSkin = settings.Webmail.DefaultSkin;
            defaultTitle = settings.Common.SiteName;
            defaultLang = settings.Common.DefaultLanguage;


            // Adds a ResizeElements function with an empty body to the page script.
            js.AddText("function ResizeElements(mode) {}");

            //obtain id from hash 

            if (qs != "")
            {
                dbh = new DBHelper();

                // A null result and an empty table are handled the same way below: both clear the
                // session.
                dt = dbh.GetCalendarParametersByHash(qs);
                if (dt != null)
                {
                    // Only the first row is read, and it counts as a match only when its id_user
                    // is not DBNull.
                    if (dt.Rows.Count > 0 && dt.Rows[0]["id_user"] != DBNull.Value)
                    {
                        id_calendar = dt.Rows[0]["id_calendar"].ToString();
                        // Calendar id and access level are always set or cleared together, so the
                        // pair stays consistent.
                        Session["calendar_id"] = id_calendar;
                        Session["access_level"] = dt.Rows[0]["int_access_level"].ToString();
                    }
                    else
                    {
                        // No data received from database.
                        Session["calendar_id"] = null;
                        Session["access_level"] = null;
                    }
                }
                else
                {
                    // No data received from database.
                    Session["calendar_id"] = null;
                    Session["access_level"] = null;
                }
            }
            else
            {
                Session["calendar_id"] = null;
                Session["access_level"] = null;
            }
        }
	}
}
