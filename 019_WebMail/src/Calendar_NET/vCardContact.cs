/*
 * Converts address book contacts between database rows, vCard 3.0 text and address book storage.
 * For export, the DataRow constructor fills the fields and createContact writes them as vCard
 * lines; when the row has no group UID or contact UID, it creates one and saves it to storage. For
 * import, ParseVCard unfolds the text into ICalLines, InitFromICalLines copies those lines into
 * the same fields, and ProcessParsedContact creates or updates the group and contact in storage.
 * The storage steps need Acct set first. InitFromICalLines must run between parsing and saving,
 * because ParseVCard leaves every field at its default.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WebMail;
using System.Data;
using System.Globalization;

namespace Calendar_NET
{
	/// <summary>
	/// Analog of vCard contact.
	/// </summary>
	class vCardContact
	{
		/// <summary>
		/// Storage account used by createContact when it must save a generated UID, and by
		/// ProcessParsedContact, which throws when it is null; neither constructor sets it.
		/// </summary>
		public Account Acct
		{
			get { return _acct; }
			set { _acct = value; }
		}
		/// <summary>
		/// Used when create item.
		/// </summary>
		protected Account _acct;

		/// <summary>
		/// The group UID may be empty until createContact generates one on export.
		/// </summary>
		public string GroupStrID
		{
			get
			{
				return _group_uid;
			}
		}

		/// <summary>
		/// Used when create item.
		/// </summary>
		protected DataRow _event_data;

		/// <summary>
		/// Constructor creates empty object.
		/// </summary>
		private vCardContact()
		{
		}

		/// <summary>
		/// Constructor. Input parameters must be correct.
		/// </summary>
		public vCardContact(DataRow contact_data)
		{
			// Numeric columns are converted directly, so they must hold values; only date_modified
			// accepts DBNull, which maps to DateTime.MinValue so createContact later stamps the
			// current UTC time.
			_group_id = Convert.ToInt32(contact_data["id_group"]);
			_group_name = Utils.ConvertFromDBString(null, contact_data["group_nm"].ToString());
			_group_uid =Utils.ConvertFromDBString(null, contact_data["gr_str_id"].ToString());
			_id = Convert.ToInt32(contact_data["id_addr"]);
			_h_email = Utils.ConvertFromDBString(null, contact_data["h_email"].ToString());
			_fullname = Utils.ConvertFromDBString(null, contact_data["fullname"].ToString());
			_notes = Utils.ConvertFromDBString(null, contact_data["notes"].ToString());
			_h_street = Utils.ConvertFromDBString(null, contact_data["h_street"].ToString());
			_h_city = Utils.ConvertFromDBString(null, contact_data["h_city"].ToString());
			_h_state = Utils.ConvertFromDBString(null, contact_data["h_state"].ToString());
			_h_zip = Utils.ConvertFromDBString(null, contact_data["h_zip"].ToString());
			_h_country = Utils.ConvertFromDBString(null, contact_data["h_country"].ToString());
			_h_phone = Utils.ConvertFromDBString(null, contact_data["h_phone"].ToString());
			_h_fax = Utils.ConvertFromDBString(null, contact_data["h_fax"].ToString());
			_h_mobile = Utils.ConvertFromDBString(null, contact_data["h_mobile"].ToString());
			_h_web = Utils.ConvertFromDBString(null, contact_data["h_web"].ToString());
			_b_email = Utils.ConvertFromDBString(null, contact_data["b_email"].ToString());
			_b_company = Utils.ConvertFromDBString(null, contact_data["b_company"].ToString());
			_b_street = Utils.ConvertFromDBString(null, contact_data["b_street"].ToString());
			_b_city = Utils.ConvertFromDBString(null, contact_data["b_city"].ToString());
			_b_state = Utils.ConvertFromDBString(null, contact_data["b_state"].ToString());
			_b_zip = Utils.ConvertFromDBString(null, contact_data["b_zip"].ToString());
			_b_country = Utils.ConvertFromDBString(null, contact_data["b_country"].ToString());
			_b_job_title = Utils.ConvertFromDBString(null, contact_data["b_job_title"].ToString());
			_b_department = Utils.ConvertFromDBString(null, contact_data["b_department"].ToString());
			_b_office = Utils.ConvertFromDBString(null, contact_data["b_office"].ToString());
			_b_phone = Utils.ConvertFromDBString(null, contact_data["b_phone"].ToString());
			_b_fax = Utils.ConvertFromDBString(null, contact_data["b_fax"].ToString());
			_b_web = Utils.ConvertFromDBString(null, contact_data["b_web"].ToString());
			_other_email = Utils.ConvertFromDBString(null, contact_data["other_email"].ToString());
			_birthday_day = Convert.ToByte(contact_data["birthday_day"]);
			_birthday_month = Convert.ToByte(contact_data["birthday_month"]);
			_birthday_year = Convert.ToInt16(contact_data["birthday_year"]);
			_str_id = Utils.ConvertFromDBString(null, contact_data["str_id"].ToString());
			_date_modified = contact_data["date_modified"] != DBNull.Value ? Convert.ToDateTime(contact_data["date_modified"]) : DateTime.MinValue;

		}

		/// <summary>
		/// Create vCard contact using object fields.
		/// </summary>
		/// <returns>Ready string.</returns>
		public string createContact()
		{
			// Every line ends with CRLF; optional properties appear only when their field is
			// non-empty, while both ADR lines are always written so their positional components
			// stay in place.
			StringBuilder res = new StringBuilder("BEGIN:VCARD\r\n");
			res.Append("VERSION:3.0\r\n");
			if (!String.IsNullOrEmpty(_group_name))
				res.AppendFormat("X-WR-GROUPNAME:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.CategoriesEveryLineOrEveryCommaParameter, _group_name));
			// Group properties need a positive group id; an empty group UID is built from a fixed
			// prefix plus the id (id 12 gives the prefix followed by "12") and saved back to the
			// group, so later exports reuse it and imports can find the group by that UID.
			if (_group_id > 0 )
			{
				if (string.IsNullOrEmpty(_group_uid))
				{
					_group_uid = "5765624D61696C50726F" + _group_id.ToString(CultureInfo.InvariantCulture);
					AddressBookStorage stor = AddressBookStorageCreator.CreateAddressBookStorage(_acct);
					AddressBookGroup gr = stor.GetAddressBookGroup(_group_id);
					gr.StrID = _group_uid;
					stor.UpdateAddressBookGroup(gr);
				}
				res.AppendFormat("X-WR-GROUPID:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.CategoriesEveryLineOrEveryCommaParameter, _group_uid));
			}
			if (!String.IsNullOrEmpty(_h_email))
				res.AppendFormat("EMAIL;TYPE=internet;TYPE=home:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.CommaRequired, _h_email));
			if (!String.IsNullOrEmpty(_fullname))
				res.AppendFormat("FN:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.Comma, _fullname));
			if (!String.IsNullOrEmpty(_notes))
				res.AppendFormat("NOTE:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.SemicolonAndComma, _notes));
			// The first two components stay empty, so the value reads
			// ";;street;city;state;zip;country", and InitFromICalLines reads street at index 2
			// through country at index 6.
			res.AppendFormat("ADR;TYPE=home:;;{0};{1};{2};{3};{4}" + iCalendar.CrLf,
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _h_street),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _h_city),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _h_state),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _h_zip),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _h_country));
			if (!String.IsNullOrEmpty(_h_phone))
				res.AppendFormat("TEL;TYPE=home:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _h_phone));
			if (!String.IsNullOrEmpty(_h_fax))
				res.AppendFormat("TEL;TYPE=home;TYPE=fax:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.CategoriesAllLinesParametersAlways, _h_fax));
			if (!String.IsNullOrEmpty(_h_mobile))
				res.AppendFormat("TEL;TYPE=home;TYPE=cell:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.Mobile, _h_mobile));
			if (!String.IsNullOrEmpty(_h_web))
				res.AppendFormat("URL;TYPE=home:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _h_web));
			if (!String.IsNullOrEmpty(_b_email))
				res.AppendFormat("EMAIL;TYPE=internet;TYPE=work:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.CommaRequired, _b_email));
			// Here the office fills the second component, giving
			// ";office;street;city;state;zip;country", which InitFromICalLines reads from index 1
			// to 6.
			res.AppendFormat("ADR;TYPE=work:;{0};{1};{2};{3};{4};{5}" + iCalendar.CrLf,
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _b_office),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _b_street),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _b_city),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _b_state),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _b_zip),
				iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _b_country));
			// With a department, the company is written even when empty, so a department-only
			// contact gives "ORG:;Sales"; with neither, no ORG line appears.
			if (!String.IsNullOrEmpty(_b_department))
				res.AppendFormat("ORG:{0};{1}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.Semicolon, _b_company), iCalendar.EscapeAndJoinAndFold(X_PropertyName.Semicolon, _b_department));
			else if (!String.IsNullOrEmpty(_b_company))
				res.AppendFormat("ORG:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.Semicolon, _b_company));
			if (!String.IsNullOrEmpty(_b_job_title))
				res.AppendFormat("TITLE:{0}"  + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.Title, _b_job_title));
			if (!String.IsNullOrEmpty(_b_phone))
				res.AppendFormat("TEL;TYPE=work:{0}" + iCalendar.CrLf , iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _b_phone));
			if (!String.IsNullOrEmpty(_b_fax))
				res.AppendFormat("TEL;TYPE=work;TYPE=fax:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.CategoriesAllLinesParametersAlways, _b_fax));
			if (!String.IsNullOrEmpty(_b_web))
				res.AppendFormat("URL;TYPE=work:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.Text, _b_web));
			if (!String.IsNullOrEmpty(_other_email))
				res.AppendFormat("EMAIL;TYPE=internet:{0}" + iCalendar.CrLf, iCalendar.EscapeAndJoinAndFold(X_PropertyName.CategoriesAllLinesParameterAlways, _other_email));
			// A birthday is written only when day, month and year are all positive; month and day
			// are zero-padded, so month 3 and day 7 become "03" and "07".
			if (_birthday_day > 0 && _birthday_month > 0 && _birthday_year > 0)
			{
				res.AppendFormat("BDAY:{0}-{1}-{2}" + iCalendar.CrLf,
					_birthday_year.ToString(CultureInfo.InvariantCulture),
					_birthday_month.ToString("00", CultureInfo.InvariantCulture),
					_birthday_day.ToString("00", CultureInfo.InvariantCulture));
			}
			// A missing modification time becomes the current UTC time and is kept in the field; T
			// and Z in the format string are literal characters, so the digits are printed as the
			// value holds them.
			if (_date_modified == DateTime.MinValue)
				_date_modified = DateTime.Now.ToUniversalTime();
			res.AppendFormat("REV:{0}" + iCalendar.CrLf, _date_modified.ToString("yyyyMMddTHHmmssZ"));
			// As with the group, an empty contact UID is built from a fixed prefix plus the
			// contact id and written to the stored contact before being emitted, so repeated
			// exports keep the same UID.
			if ( string.IsNullOrEmpty(_str_id))
			{
				_str_id = "040000008200E00074C5B7101A82E008" + _id.ToString(CultureInfo.InvariantCulture);
				AddressBookStorage stor = AddressBookStorageCreator.CreateAddressBookStorage(_acct);
				AddressBookContact co = stor.GetAddressBookContact(_id);
				co.StrID = _str_id;
				stor.UpdateAddressBookContact(co);
			}
			res.AppendFormat("UID:{0}" + iCalendar.CrLf, iCalendar.JoinAndFold(X_PropertyName.Semicolon, _str_id));
			res.Append("END:VCARD\r\n");
			return res.ToString();
		}

		/// <summary>
		/// Does nothing when ICalLines is empty. Most fields are reset to empty or zero when their
		/// property is absent, but the id, group id, group name and group UID keep their previous
		/// values.
		/// </summary>
		public void InitFromICalLines()
		{
			if (ICalLines.Count > 0)
			{
				// Holds several TYPE values under one key for the lookups that match on more than
				// one; it is cleared after each such lookup so values from one query do not carry
				// into the next.
				DublicatedKeyDictionary<string,string> params_to_get_first_with_several_values = new DublicatedKeyDictionary<string,string>(StringComparer.InvariantCultureIgnoreCase);
				iCalLine id_line = iCalLine.GetICalLineForKey("X-AL-WMP-ADDRID", ICalLines);
				// TryParse sets the id to 0 when the value is not a number.
				if (id_line != null)
					long.TryParse(id_line.Value, out _id);
				iCalLine group_id_line = iCalLine.GetICalLineForKey("X-AL-WMP-GROUPID", ICalLines);
				if (group_id_line != null)
					int.TryParse(group_id_line.Value, out _group_id);
				iCalLine group_name_line = iCalLine.GetICalLineForKey("X-WR-GROUPNAME", ICalLines);
				if (group_name_line != null)
					_group_name = group_name_line.ValueUnescaped;
				iCalLine group_uid_line = iCalLine.GetICalLineForKey("X-WR-GROUPID", ICalLines);
				if (group_uid_line != null)
					_group_uid = group_uid_line.ValueUnescaped;
				// Home e-mail is looked up by TYPE=internet together with TYPE=home, the pair
				// createContact writes.
				params_to_get_first_with_several_values.Add("TYPE", "internet");
				params_to_get_first_with_several_values.Add("TYPE", "home");
				iCalLine word_line = iCalLine.GetICalLineFromArrayByParameters("EMAIL", params_to_get_first_with_several_values, ICalLines);
				if (word_line != null)
					_h_email = word_line.ValueUnescaped;
				else
					_h_email = string.Empty;
				params_to_get_first_with_several_values.Clear();
				iCalLine fn_line = iCalLine.GetICalLineForKey("FN", ICalLines);
				if (fn_line != null)
					_fullname = fn_line.ValueUnescaped;
				else
					_fullname = string.Empty;

				iCalLine note_line = iCalLine.GetICalLineForKey("NOTE", ICalLines);
				if (note_line != null)
					_notes = note_line.ValueUnescaped;
				else
					_notes = string.Empty;
				// The home address is matched by TYPE=home; the work address further down uses
				// TYPE=work.
				iCalLine adr_line = iCalLine.GetICalLineFromArrayByParameter("ADR", new KeyValuePair<string, string>("TYPE", "home"), ICalLines);
				if (adr_line != null)
				{
					// Components are split on semicolons and unescaped; ";;Main St;Town;;;" gives
					// street "Main St", city "Town" and empty state, zip and country. With fewer
					// than seven parts, the missing components keep their previous values.
					string[] parts = iCalLine.SplitBySemicolonAndUnescapeEachElement(adr_line.Value);
					for (int i = 0; i < parts.Length; i++)
					{
						switch (i)
						{
							case 2:
								_h_street = parts[i];
								break;
							case 3:
								_h_city = parts[i];
								break;
							case 4:
								_h_state = parts[i];
								break;
							case 5:
								_h_zip = parts[i];
								break;
							case 6:
								_h_country = parts[i];
								break;
							default:
								break;
						}
					}
				}
				else
				{
					_h_street = _h_city = _h_state = _h_zip = _h_country = string.Empty;
				}
				iCalLine tel_line = iCalLine.GetICalLineFromArrayByParameter("TEL", new KeyValuePair<string, string>("TYPE", "home"), ICalLines);
				if (tel_line != null)
					_h_phone = tel_line.ValueUnescaped;
				else
					_h_phone = string.Empty;
				params_to_get_first_with_several_values.Add("TYPE", "home");
				params_to_get_first_with_several_values.Add("TYPE", "fax");
				iCalLine fax_line = iCalLine.GetICalLineFromArrayByParameters("TEL", params_to_get_first_with_several_values, ICalLines);
				if (fax_line != null)
					_h_fax = fax_line.ValueUnescaped;
				else
					_h_fax = string.Empty;
				params_to_get_first_with_several_values.Clear();
				params_to_get_first_with_several_values.Add("TYPE", "home");
				params_to_get_first_with_several_values.Add("TYPE", "cell");
				iCalLine mobile_line = iCalLine.GetICalLineFromArrayByParameters("TEL", params_to_get_first_with_several_values, ICalLines);
				if (mobile_line != null)
					_h_mobile = mobile_line.ValueUnescaped;
				else
					_h_mobile = string.Empty;
				params_to_get_first_with_several_values.Clear();
				iCalLine url_line = iCalLine.GetICalLineFromArrayByParameter("URL", new KeyValuePair<string, string>("TYPE", "home"), ICalLines);
				if (url_line != null)
					_h_web = url_line.ValueUnescaped;
				else
					_h_web = string.Empty;
				params_to_get_first_with_several_values.Add("TYPE", "internet");
				params_to_get_first_with_several_values.Add("TYPE", "work");
				iCalLine b_email_line = iCalLine.GetICalLineFromArrayByParameters("EMAIL", params_to_get_first_with_several_values, ICalLines);
				if (b_email_line != null)
					_b_email = b_email_line.ValueUnescaped;
				else
					_b_email = string.Empty;
				params_to_get_first_with_several_values.Clear();
				iCalLine org_line = iCalLine.GetICalLineForKey("ORG", ICalLines);
				if (org_line != null)
				{
					// With only a company in ORG, the department is left as it was; the company is
					// always taken from the first part.
					string[] parts = iCalLine.SplitBySemicolonAndUnescapeEachElement(org_line.Value);
					if (parts.Length > 1)
						_b_department = parts[1];
					_b_company = parts[0];
				}
				else
				{
					_b_company = string.Empty;
					_b_department = string.Empty;
				}
				iCalLine adr_line_b = iCalLine.GetICalLineFromArrayByParameter("ADR", new KeyValuePair<string,string>("TYPE", "work"), ICalLines);
				if (adr_line_b != null)
				{
					string[] parts = iCalLine.SplitBySemicolonAndUnescapeEachElement(adr_line_b.Value);
					for (int i = 0; i < parts.Length; i++)
					{
						switch (i)
						{
							case 1:
								_b_office = parts[i];
								break;
							case 2:
								_b_street = parts[i];
								break;
							case 3:
								_b_city = parts[i];
								break;
							case 4:
								_b_state = parts[i];
								break;
							case 5:
								_b_zip = parts[i];
								break;
							case 6:
								_b_country = parts[i];
								break;
							default:
								break;
						}
					}
				}
				else
				{
					// An absent work address clears all six work address fields, matching the home
					// branch above.
					_b_office = _b_street = _b_city = _b_state = _b_zip = _b_country = string.Empty;
				}
				iCalLine title_line = iCalLine.GetICalLineForKey("TITLE", ICalLines);
				if (title_line != null)
					_b_job_title = title_line.ValueUnescaped;
				else
					_b_job_title = string.Empty;
				iCalLine tel_line_b = iCalLine.GetICalLineFromArrayByParameter("TEL", new KeyValuePair<string, string>("TYPE", "work"), ICalLines);
				if (tel_line_b != null)
					_b_phone = tel_line_b.ValueUnescaped;
				else
					_b_phone = string.Empty;
				params_to_get_first_with_several_values.Add("TYPE", "work");
				params_to_get_first_with_several_values.Add("TYPE", "fax");
				iCalLine fax_line_b = iCalLine.GetICalLineFromArrayByParameters("TEL", params_to_get_first_with_several_values, ICalLines);
				if (fax_line_b != null)
					_b_fax = fax_line_b.ValueUnescaped;
				else
					_b_fax = string.Empty;
				params_to_get_first_with_several_values.Clear();
				iCalLine url_line_b = iCalLine.GetICalLineFromArrayByParameter("URL", new KeyValuePair<string,string>("TYPE", "work"), ICalLines);
				if (url_line_b != null)
					_b_web = url_line_b.ValueUnescaped;
				else
					_b_web = string.Empty;
				iCalLine other_email_line = iCalLine.GetICalLineFromArrayByParameter("EMAIL", new KeyValuePair<string,string>("TYPE", "internet"), ICalLines);
				if (other_email_line != null)
					_other_email = other_email_line.ValueUnescaped;
				else
					_other_email = string.Empty;
				// BDAY must be exactly yyyy-MM-dd; if parsing fails, the local result is discarded
				// and the birthday fields keep their previous values, whereas an absent BDAY
				// zeroes them.
				iCalLine bday_line = iCalLine.GetICalLineForKey("BDAY", ICalLines);
				if (bday_line != null)
				{
					DateTime res;
					if (DateTime.TryParseExact(bday_line.Value, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out res))
					{
						_birthday_year = (short)res.Year;
						_birthday_month = (byte)res.Month;
						_birthday_day = (byte)res.Day;
					}
				}
				else
				{
					_birthday_year =
					_birthday_month =
					_birthday_day = 0;
				}
				// REV uses the pattern createContact writes; TryParseExact writes straight into
				// the field and leaves DateTime.MinValue when parsing fails, the same as an absent
				// REV.
				iCalLine time_created = iCalLine.GetICalLineForKey("REV", ICalLines);
				if (time_created != null)
				{
					DateTime.TryParseExact(time_created.ValueUnescaped, "yyyyMMddTHHmmssZ", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out _date_modified);
				}
				else
				{
					_date_modified = DateTime.MinValue;
				}
				iCalLine uid_line = iCalLine.GetICalLineForKey("UID", ICalLines);
				if (uid_line != null)
					_str_id = uid_line.ValueUnescaped;
				else
					_str_id = string.Empty;
			}
		}

		/// <summary>
		/// Splits vCard text into logical lines and adds each parsed one to ICalLines, logging the
		/// whole input first; returns null when the text has no CRLF at all. Only ICalLines is
		/// filled, so InitFromICalLines must be called before the fields hold card data.
		/// </summary>
		public static vCardContact ParseVCard(string strContact)
		{
			Log.WriteLine("ParseVCard", string.Format("CWmpContact::ParseVCard. Parse:\r\n{0}", strContact));
			vCardContact res = null;
			int contactPosition = 0;
			int newLinePosition = strContact.IndexOf("\r\n");
			if (newLinePosition >= 0)
			{
				res = new vCardContact();
				while (newLinePosition >= 0) //while is not end of contact details
				{
					// The physical line runs from the current position up to the CRLF; the
					// position then moves past both CRLF characters.
					StringBuilder string_for_ical_line = new StringBuilder(strContact.Substring(contactPosition, newLinePosition - contactPosition));
					contactPosition = newLinePosition + 2;
					if (contactPosition < strContact.Length)
					{
						bool next_line_begins_with_tab_or_space = true;
						// Unfolds continuation lines: each following line that starts with a tab
						// or space loses that one character and the rest is appended. Example:
						// "NOTE:ab\r\n cd\r\n" becomes the single line "NOTE:abcd".
						do
						{
							if (contactPosition < strContact.Length && (strContact[contactPosition] == '\t' || strContact[contactPosition] == ' '))
							{
								contactPosition += 1;
								newLinePosition = strContact.IndexOf("\r\n", contactPosition);
								// If the last folded line has no trailing CRLF, it runs to the end
								// of the text.
								if (newLinePosition < 0)
									newLinePosition = strContact.Length;
								string_for_ical_line.Append(strContact.Substring(
										contactPosition,
										newLinePosition - contactPosition));
								// Math.Min keeps the position within the string when the folded
								// line ran to the end, so the next bounds check ends the unfolding
								// loop.
								contactPosition = Math.Min(newLinePosition + 2, strContact.Length);
							}
							else
								next_line_begins_with_tab_or_space = false;
						} while (next_line_begins_with_tab_or_space);
					}
					else
						contactPosition = strContact.Length - 1;
					iCalLine newLine = iCalLine.Parse(string_for_ical_line.ToString());
					// Lines that iCalLine.Parse returns as null are skipped.
					if (null != newLine)
						res.ICalLines.Add(newLine);
					// The search resumes after any unfolded lines; text after the last CRLF is
					// read only as a folded continuation of the line before it.
					newLinePosition = strContact.IndexOf("\r\n", contactPosition);
				}
			}
			return res;
		}

		/// <summary>
		/// Saves the parsed card through a newly created and connected storage, which the finally
		/// block disconnects even when a step throws. user_id becomes the owner of any new group or
		/// contact; existing records keep their owner.
		/// </summary>
		public void ProcessParsedContact(int user_id)
		{
			if (_acct == null)
				throw new CalendarException("Account is NULL.");
			AddressBookStorage stor = AddressBookStorageCreator.CreateAddressBookStorage(_acct);
			try
			{
				stor.Connect();
				AddressBookGroup group = null;
				// The group is matched by UID, not by name, and a matched group only has its name
				// updated; a card without a group name leaves the contact's groups unchanged.
				if (!string.IsNullOrEmpty(_group_name))
				{
					group = stor.GetAddressBookGroup(_group_uid);
					if (group == null)
					{
						group = AddressBookGroup.CreateGroup();
						group.IDUser = user_id;
						group.GroupName = _group_name;
						group.StrID = _group_uid;
						group = stor.CreateAddressBookGroup(group);
					}
					else
					{
						group.GroupName = _group_name;
						stor.UpdateAddressBookGroup(group);
					}
				}
				
				// The contact is matched by the card UID; a new contact is stored under this UID,
				// so importing the same card again updates it instead of adding a duplicate.
				AddressBookContact cont = stor.GetAddressBookContact(_str_id);
				bool contact_found = true;
				if (cont == null)
				{
					contact_found = false;
					cont = AddressBookContact.CreateContact();
				}
				if (group != null)
					cont.Groups = new AddressBookGroup[] { group };
				cont.HEmail = _h_email;
				cont.FullName = _fullname;
				cont.Notes = _notes;
				cont.HStreet = _h_street;
				cont.HCity = _h_city;
				cont.HState = _h_state;
				cont.HZip = _h_zip;
				cont.HCountry = _h_country;
				cont.HPhone = _h_phone;
				cont.HFax = _h_fax;
				cont.HMobile = _h_mobile;
				cont.HWeb = _h_web;
				cont.BEmail = _b_email;
				cont.BCompany = _b_company;
				cont.BStreet = _b_street;
				cont.BCity = _b_city;
				cont.BState = _b_state;
				cont.BZip = _b_zip;
				cont.BCountry = _b_country;
				cont.BJobTitle = _b_job_title;
				cont.BDepartment = _b_department;
				cont.BOffice = _b_office;
				cont.BPhone = _b_phone;
				cont.BFax = _b_fax;
				cont.BWeb = _b_web;
				cont.OtherEmail = _other_email;
				cont.BirthdayDay = _birthday_day;
				cont.BirthdayMonth = _birthday_month;
				cont.BirthdayYear = _birthday_year;
				// DateModified never goes below Constants.MinDate, which covers the
				// DateTime.MinValue left by a missing or unreadable REV.
				cont.DateModified = _date_modified > Constants.MinDate ? _date_modified : Constants.MinDate;
				if (contact_found)
				{
					stor.UpdateAddressBookContact(cont);
				}
				else
				{
					// Owner and UID are set only on creation, so an update never moves a contact
					// to another user or changes its UID.
					cont.IDUser = user_id;
					cont.StrID = _str_id;
					stor.CreateAddressBookContact(cont);
				}
			}
			finally
			{
				stor.Disconnect();
			}
		}

		#region public properties.
		public string StrID
		{
			get
			{
				return _str_id;
			}
		}
		#endregion

		#region data fields

		/// <summary>
		/// Card UID; empty until read from a DB row or UID line, or generated by createContact.
		/// </summary>
		private string _str_id = String.Empty;
		protected DateTime _date_modified = DateTime.MinValue;

		#region event data
		/// <summary>
		/// Stays -1 unless a DB row or an X-AL-WMP-ADDRID line sets it; createContact uses it in
		/// the generated contact UID and the storage lookup.
		/// </summary>
		protected long _id = -1;

		/// <summary>
		/// Only positive values make createContact write the group properties.
		/// </summary>
		protected int _group_id = -1;

		protected string _group_name = String.Empty;

		private string _group_uid = string.Empty;

		protected string _h_email = String.Empty;

		protected string _fullname = String.Empty;

		protected string _notes = String.Empty;

		protected string _h_street = String.Empty;

		protected string _h_city = String.Empty;

		protected string _h_state = String.Empty;

		protected string _h_zip = String.Empty;

		protected string _h_country = String.Empty;

		protected string _h_phone = String.Empty;

		protected string _h_fax = String.Empty;

		protected string _h_mobile = String.Empty;

		protected string _h_web = String.Empty;

		protected string _b_email = String.Empty;

		protected string _b_company = String.Empty;

		protected string _b_street = String.Empty;

		protected string _b_city = String.Empty;

		protected string _b_state = String.Empty;

		protected string _b_zip = String.Empty;

		protected string _b_country = String.Empty;

		protected string _b_job_title = String.Empty;

		protected string _b_department = String.Empty;

		protected string _b_office = String.Empty;

		protected string _b_phone = String.Empty;

		protected string _b_fax = String.Empty;

		protected string _b_web = String.Empty;

		protected string _other_email = String.Empty;

		protected byte _birthday_day = 0;

		protected byte _birthday_month = 0;

		protected short _birthday_year = 0;

		#endregion

		/// <summary>
		/// Property lines filled by ParseVCard and read by InitFromICalLines.
		/// </summary>
		public List<iCalLine> ICalLines = new List<iCalLine>();
		#endregion
	}

}
