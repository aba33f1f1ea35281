/*
 * Turns one database row of contact data into a plain object. Its public fields hold a user id
 * plus home, business, other-email, notes and birthday values, all as strings except the id. All
 * the work happens in the single constructor: it reads each column by name and converts it, and
 * nothing is validated or reshaped afterwards.
 */
using System;
using System.Data;

namespace EncoreClientLibrary.Types
{
    public class AllavoContact
    {
	    public int userId;
	    public string homeEmail = string.Empty;
	    public string name = string.Empty;
	    /// <summary>
	    /// firstName and lastName are not read from the row, so they stay empty; only the combined
	    /// name field is filled, from "fullname".
	    /// </summary>
	    public string firstName = string.Empty;
	    public string lastName = string.Empty;
	    /// <summary>
	    /// The fields from here on have no initializer, but the constructor assigns every one of
	    /// them. Convert.ToString returns an empty string rather than null, so none of them is null
	    /// after construction.
	    /// </summary>
	    public string homeStreet;
	    public string homeCity;
	    public string homeState;
	    public string homeZip;
	    public string homeCountry;
	    public string homePhone;
	    public string homeFax;
	    public string homeMobile;
	    public string homeWeb;
	    public string businessEmail;
	    public string businessCompany;
	    public string businessStreet;
	    public string businessCity;
	    public string businessState;
	    public string businessZip;
	    public string businessCountry;
	    public string businessTitle;
	    public string businessDepartment;
	    public string businessOffice;
	    public string businessPhone;
	    public string businessFax;
	    public string businessWeb;
	    public string otherEmail;
	    public string notes;
	    public string birthDay;
	    public string birthMonth;
	    public string birthYear;

        public AllavoContact(DataRow drData)
        {
            // A missing column makes the row indexer throw. A DBNull id makes Convert.ToInt32
            // throw InvalidCastException, so the row must carry a non-null id_user.
            userId = Convert.ToInt32(drData["id_user"]);
            // Convert.ToString turns a DBNull column into an empty string, so null text columns
            // come through as "" rather than null.
            homeEmail = Convert.ToString(drData["h_email"]);
            name = Convert.ToString(drData["fullname"]);
            homeStreet = Convert.ToString(drData["h_street"]);
            homeCity = Convert.ToString(drData["h_city"]);
            homeState = Convert.ToString(drData["h_state"]);
            homeZip = Convert.ToString(drData["h_zip"]);
            homeCountry = Convert.ToString(drData["h_country"]);
            homePhone = Convert.ToString(drData["h_phone"]);
            homeFax = Convert.ToString(drData["h_fax"]);
            homeMobile = Convert.ToString(drData["h_mobile"]);
            homeWeb = Convert.ToString(drData["h_web"]);
            businessEmail = Convert.ToString(drData["b_email"]);
            businessCompany = Convert.ToString(drData["b_company"]);
            businessStreet = Convert.ToString(drData["b_street"]);
            businessCity = Convert.ToString(drData["b_city"]);
            businessState = Convert.ToString(drData["b_state"]);
            businessZip = Convert.ToString(drData["b_zip"]);
            businessCountry = Convert.ToString(drData["b_country"]);
            businessTitle = Convert.ToString(drData["b_job_title"]);
            businessDepartment = Convert.ToString(drData["b_department"]);
            businessOffice = Convert.ToString(drData["b_office"]);
            businessPhone = Convert.ToString(drData["b_phone"]);
            businessFax = Convert.ToString(drData["b_fax"]);
            businessWeb = Convert.ToString(drData["b_web"]);
            otherEmail = Convert.ToString(drData["other_email"]);
            notes = Convert.ToString(drData["notes"]);
            // Birthday parts are kept as strings exactly as stored; for example a day of 7 becomes
            // "7". No date is built or checked.
            birthDay = Convert.ToString(drData["birthday_day"]);
            birthMonth = Convert.ToString(drData["birthday_month"]);
            birthYear = Convert.ToString(drData["birthday_year"]);
        }
    }
}
