/*
 * Builds a read-only snapshot of one stored email from a DataRow, converting each column into a
 * typed property. The constructor needs every listed column to be present, and the string columns
 * must not be null.
 */
using System;
using System.Data;

namespace MailboxRepositoryExplorer
{
    //https://blog.sqlite.org/autoincrement.html
    internal class RepositoryEmail
    {
        /// <summary>
        /// Setters are protected, so values change only here or in derived classes.
        /// </summary>
        public long ID { get; protected set; }

        public Int32 Size { get; protected set; }

        public string[] Flags { get; protected set; }
        
        public DateTime SqLiteDateTime { get; protected set; }

        /// <summary>
        /// Same instant with the time of day set to midnight, useful for grouping by day.
        /// </summary>
        public DateTime SqLiteDate => SqLiteDateTime.Date;

        public string HeaderDecoded { get; protected set; }
        
        public string StructureDecoded { get; protected set; }
        
        public string Header_Bcc { get; protected set; }
        
        public string Header_Cc { get; protected set; }
        
        public string Header_From { get; protected set; }
        
        public Int32 Header_Date { get; protected set; }
        
        public string Header_Subject { get; protected set; }
        
        public string Header_To { get; protected set; }
        
        public string TextParts { get; protected set; }

        public string EmailFileName { get; protected set; }

        public RepositoryEmail(DataRow dr)
        {
            ID = Convert.ToInt64(dr["ID"]);
            Size = Convert.ToInt32(dr["Size"]);
            // A DBNull or empty value gives one empty-string entry, so Flags is never null or
            // zero-length.
            if (dr["Flags"].ToString() == string.Empty)
            {
                Flags = new string []{string.Empty };
            }
            else
            {
                // Splits on single spaces, so "a b" gives two flags, while a double space gives an
                // extra empty entry.
                Flags = dr["Flags"].ToString().Split(' ');
            }            
            SqLiteDateTime = RepositoryUtils.DateTimeFromDateTimeString(dr["SqLiteDateTime"].ToString());
            // A direct cast throws InvalidCastException if the column holds DBNull, so these
            // columns must be non-null text.
            HeaderDecoded = (string)dr["HeaderDecoded"];
            StructureDecoded = (string)dr["StructureDecoded"];
            Header_Bcc = (string)dr["Header_Bcc"];
            Header_Cc = (string)dr["Header_Cc"];
            Header_From = (string)dr["Header_From"];
            Header_Date = Convert.ToInt32(dr["Header_Date"]);
            Header_Subject = (string)dr["Header_Subject"];
            Header_To = (string)dr["Header_To"];
            TextParts = (string)dr["TextParts"];
            EmailFileName = (string)dr["EmailFileName"];
        }

    }
}
