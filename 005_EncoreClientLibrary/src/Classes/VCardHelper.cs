/*
 * Turns an AllavoContact into vCard 3.0 text and, alongside it, a string of the same field values
 * separated by spaces. CreateVCard writes the header, then one property line for each non-empty
 * field in a fixed order, then the footer. Empty fields add nothing to the card. Property names
 * and TYPE parameters come from the constants below, combined with a subtype constant such as HOME
 * or WORK.
 */
using System.Net.Mail;
using System.Net.Sockets;

using LumiSoft.Net.SMTP.Client;

using System.Text;
using System.Linq;

using EncoreUtils;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Classes
{
    public static class VCardHelper
    {
        /// <summary>
        /// Used only inside HEADER; every other line break comes from StringBuilder.AppendLine,
        /// which writes Environment.NewLine.
        /// </summary>
        const string NEWLINE            = "\r\n";
        const string SEPARATOR          = ";";
        const string HEADER             = "BEGIN:VCARD" + NEWLINE + "VERSION:3.0";
        const string NAMEPREFIX         = "N:";
        const string FORMATTEDNAMEPREFIX = "FN:";
        const string EMAILPREFIX        = "EMAIL;TYPE=INTERNET;TYPE=";
        const string TITLEPREFIX        = "TITLE:";        
        const string ORGANIZATIONPREFIX = "ORG:";
        const string XDEPARTMENTPREFIX  = "X-DEPARTMENT:";
        const string PHONEPREFIX        = "TEL;TYPE=";
        const string ADDRESSPREFIX      = "ADR;TYPE=";
        const string ADDRESSSUBPREFIX   = ":;;";
        const string BDAYPREFIX         = "BDAY;VALUE=date:";
        const string URLPREFIX          = "URL;TYPE=";
        const string NOTEPREFIX         = "NOTE:";
        const string FOOTER             = "END:VCARD";
        const string HOMESUBPREFIX      = "HOME:";
        const string WORKSUBPREFIX      = "WORK:";
        const string CELLSUBPREFIX      = "CELL:";
        const string HOMEFAXSUBPREFIX   = "HOMEFAX:";
        const string WORKFAXSUBPREFIX   = "WORKFAX:";
        const string HOMEPAGESUBPREFIX  = "HOMEPAGE:";
        const string OTHERSUBPREFIX     = "OTHER:";

        /// <summary>
        /// Returns the card and sets wordsString to each written value with one space in front, so
        /// a non-empty result starts with a space. For example, a contact with only name "Sales
        /// Desk" and businessTitle "Manager" gives the lines "BEGIN:VCARD", "VERSION:3.0",
        /// "FN:Sales Desk", "TITLE:Manager" and "END:VCARD", and the words " Sales Desk Manager".
        /// No line break follows the footer, and contact must be non-null.
        /// </summary>
        public static string CreateVCard(AllavoContact contact, out string wordsString)
        {
            var ret = new StringBuilder();
            var words = new StringBuilder();
            ret.Append(HEADER);
            ret.AppendLine();
            if (!string.IsNullOrEmpty(contact.name))
            {
                ret.Append(FORMATTEDNAMEPREFIX);
                ret.Append(contact.name);
                ret.AppendLine();
                words.Append(" " + contact.name);
            }
            if (!string.IsNullOrEmpty(contact.homeEmail))
            {
                ret.Append(EMAILPREFIX);
                ret.Append(HOMESUBPREFIX);
                ret.Append(contact.homeEmail);
                ret.AppendLine();
                words.Append(" " + contact.homeEmail);
            }
            if (!string.IsNullOrEmpty(contact.businessEmail))
            {
                ret.Append(EMAILPREFIX);
                ret.Append(WORKSUBPREFIX);
                ret.Append(contact.businessEmail);
                ret.AppendLine();
                words.Append(" " + contact.businessEmail);
            }
            if (!string.IsNullOrEmpty(contact.otherEmail))
            {
                ret.Append(EMAILPREFIX);
                ret.Append(OTHERSUBPREFIX);
                ret.Append(contact.otherEmail);
                ret.AppendLine();
                words.Append(" " + contact.otherEmail);
            }
            if (!string.IsNullOrEmpty(contact.businessTitle))
            {
                ret.Append(TITLEPREFIX);
                ret.Append(contact.businessTitle);
                ret.AppendLine();
                words.Append(" " + contact.businessTitle);
            }
            if (!string.IsNullOrEmpty(contact.businessCompany))
            {
                ret.Append(ORGANIZATIONPREFIX);
                ret.Append(contact.businessCompany);
                ret.AppendLine();
                words.Append(" " + contact.businessCompany);
            }
            if (!string.IsNullOrEmpty(contact.businessDepartment))
            {
                ret.Append(XDEPARTMENTPREFIX);
                ret.Append(contact.businessDepartment);
                ret.AppendLine();
                words.Append(" " + contact.businessDepartment);
            }
            if (!string.IsNullOrEmpty(contact.homePhone))
            {
                ret.Append(PHONEPREFIX);
                ret.Append(HOMESUBPREFIX);
                ret.Append(contact.homePhone);
                ret.AppendLine();
                words.Append(" " + contact.homePhone);
            }
            if (!string.IsNullOrEmpty(contact.businessPhone))
            {
                ret.Append(PHONEPREFIX);
                ret.Append(WORKSUBPREFIX);
                ret.Append(contact.businessPhone);
                ret.AppendLine();
                words.Append(" " + contact.businessPhone);
            }
            // homeMobile is written with the CELL type alone, with no HOME marker.
            if (!string.IsNullOrEmpty(contact.homeMobile))
            {
                ret.Append(PHONEPREFIX);
                ret.Append(CELLSUBPREFIX);
                ret.Append(contact.homeMobile);
                ret.AppendLine();
                words.Append(" " + contact.homeMobile);
            }
            if (!string.IsNullOrEmpty(contact.homeFax))
            {
                ret.Append(PHONEPREFIX);
                ret.Append(HOMEFAXSUBPREFIX);
                ret.Append(contact.homeFax);
                ret.AppendLine();
                words.Append(" " + contact.homeFax);
            }
            if (!string.IsNullOrEmpty(contact.businessFax))
            {
                ret.Append(PHONEPREFIX);
                ret.Append(WORKFAXSUBPREFIX);
                ret.Append(contact.businessFax);
                ret.AppendLine();
                words.Append(" " + contact.businessFax);
            }
            // The address line is written when any of its five parts is set, and every part keeps
            // its separator even when empty, so the field positions stay fixed. The words string
            // gets a space for each of the five parts, set or not, and takes zip before state,
            // unlike the card.
            if (!string.IsNullOrEmpty(contact.homeStreet) || 
                !string.IsNullOrEmpty(contact.homeCity) || 
                !string.IsNullOrEmpty(contact.homeState) || 
                !string.IsNullOrEmpty(contact.homeZip) || 
                !string.IsNullOrEmpty(contact.homeCountry))
            {
                ret.Append(ADDRESSPREFIX);
                ret.Append(HOMESUBPREFIX);
                ret.Append(ADDRESSSUBPREFIX);
                ret.Append(contact.homeStreet);
                ret.Append(SEPARATOR);
                ret.Append(contact.homeCity);
                ret.Append(SEPARATOR);
                ret.Append(contact.homeState);
                ret.Append(SEPARATOR);
                ret.Append(contact.homeZip);
                ret.Append(SEPARATOR);
                ret.Append(contact.homeCountry);
                ret.AppendLine();
                words.Append(" " + contact.homeStreet);
                words.Append(" " + contact.homeCity);
                words.Append(" " + contact.homeZip);
                words.Append(" " + contact.homeState);
                words.Append(" " + contact.homeCountry);
            }
            if (!string.IsNullOrEmpty(contact.businessStreet) || 
                !string.IsNullOrEmpty(contact.businessCity) || 
                !string.IsNullOrEmpty(contact.businessState) || 
                !string.IsNullOrEmpty(contact.businessZip) || 
                !string.IsNullOrEmpty(contact.businessCountry))
            {
                ret.Append(ADDRESSPREFIX);
                ret.Append(WORKSUBPREFIX);
                ret.Append(ADDRESSSUBPREFIX);
                ret.Append(contact.businessStreet);
                ret.Append(SEPARATOR);
                ret.Append(contact.businessCity);
                ret.Append(SEPARATOR);
                ret.Append(contact.businessState);
                ret.Append(SEPARATOR);
                ret.Append(contact.businessZip);
                ret.Append(SEPARATOR);
                ret.Append(contact.businessCountry);
                ret.AppendLine();
                words.Append(" " + contact.businessStreet);
                words.Append(" " + contact.businessCity);
                words.Append(" " + contact.businessZip);
                words.Append(" " + contact.businessState);
                words.Append(" " + contact.businessCountry);
            }           
            // Each part goes through int.Parse, which throws on null or non-numeric text, and this
            // method catches nothing. The date is written only when day, month and year are all
            // non-zero, using the stored strings as they are: year "1980", month "7" and day "4"
            // give "BDAY;VALUE=date:1980-7-4", without zero padding. The birthday is not added to
            // wordsString.
            if (int.Parse(contact.birthDay) != 0 &&
                int.Parse(contact.birthMonth) != 0 &&
                int.Parse(contact.birthYear) != 0)
            {
                ret.Append(BDAYPREFIX);
                ret.Append(contact.birthYear + "-" + contact.birthMonth + "-" + contact.birthDay);
                ret.AppendLine();
            }
            if (!string.IsNullOrEmpty(contact.homeWeb))
            {
                ret.Append(URLPREFIX);
                ret.Append(HOMEPAGESUBPREFIX);
                ret.Append(contact.homeWeb);
                ret.AppendLine();
                words.Append(" " + contact.homeWeb);
            }
            if (!string.IsNullOrEmpty(contact.businessWeb))
            {
                ret.Append(URLPREFIX);
                ret.Append(WORKSUBPREFIX);
                ret.Append(contact.businessWeb);
                ret.AppendLine();
                words.Append(" " + contact.businessWeb);
            }
            if (!string.IsNullOrEmpty(contact.notes))
            {
                ret.Append(NOTEPREFIX);
                ret.Append(contact.notes);
                ret.AppendLine();
                words.Append(" " + contact.notes);
            }
            ret.Append(FOOTER);
            wordsString = words.ToString();
            return ret.ToString();
        }
    }

}
