/*
 * Keeps the account given to the constructor. UpdateEventHashAction creates a DBHelper and returns
 * null whatever its arguments are.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Calendar_NET
{
	/// <summary>
	/// Summary description for BaseCalendarActions.
	/// </summary>
	public class BaseCalendarActions
	{
		public BaseCalendarActions(WebMail.Account acct)
		{
			_acct = acct;
		}

		public string UpdateEventHashAction(NameValueCollection queryString, List<string> appointments_save_ids, List<string> appointments_delete_ids)
		{
			DBHelper helper = new DBHelper();

			return null;
		}

		#region Members

		private WebMail.Account _acct;

		#endregion		
	}
}
