/*
 * Builds a read-only summary of one stored mail message from a data row: id, size, flags,
 * timestamp, decoded header and structure, selected header fields, text parts and file name. Every
 * value is read once in the constructor, and the setters are protected, so only this class or a
 * subclass can change them afterwards.
 */
using System;

namespace EncoreClientLibrary.MailStore
{
    internal class EmailSummary
    {
        public long ID { get; protected set; }
        public int Size { get; protected set; }
        public string[] Flags { get; protected set; }
        public DateTime SqLiteDateTime { get; protected set; }
        /// <summary>
        /// Drops the time of day, so messages stored at 09:15 and at 23:40 on the same day share
        /// one value.
        /// </summary>
        public DateTime SqLiteDate { get { return this.SqLiteDateTime.Date; } }

        public string HeaderDecoded { get; protected set; }
        public string StructureDecoded { get; protected set; }


        public string Header_Bcc { get; protected set; }
        public string Header_Cc { get; protected set; }
        public string Header_From { get; protected set; }
        public int Header_Date { get; protected set; }
        public string Header_Subject { get; protected set; }
        public string Header_To { get; protected set; }
        public string TextParts { get; protected set; }
        public string EmailFileName { get; protected set; }

        public EmailSummary(System.Data.DataRow dr)
        {
            ID = Convert.ToInt64(dr["ID"]);
            Size = Convert.ToInt32(dr["Size"]);

            // An empty flag column still yields a one-element array holding an empty string, so
            // the array is never empty. Otherwise flags are split on single spaces, and two
            // adjacent spaces give an empty entry.
            if (dr["Flags"].ToString() == string.Empty)
            {
                Flags = new string[] { string.Empty };
            }
            else Flags = dr["Flags"].ToString().Split(new char[] { ' ' });

            SqLiteDateTime = MailboxUtils.DateTimeFromDateTimeString(dr["SqLiteDateTime"].ToString());

            // These direct casts need the column to hold a string; a DBNull value makes the cast
            // throw InvalidCastException and the constructor fails.
            HeaderDecoded = (string)(dr["HeaderDecoded"]);
            StructureDecoded = (string)(dr["StructureDecoded"]);
            Header_Bcc = (string)(dr["Header_Bcc"]);
            Header_Cc = (string)(dr["Header_Cc"]);
            Header_From = (string)(dr["Header_From"]);
            Header_Date = Convert.ToInt32(dr["Header_Date"]);
            Header_Subject = (string)(dr["Header_Subject"]);
            Header_To = (string)(dr["Header_To"]);
            TextParts = (string)(dr["TextParts"]);
            EmailFileName = (string)(dr["EmailFileName"]);
        }
    }
}
