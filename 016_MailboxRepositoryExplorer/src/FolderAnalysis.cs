/*
 * Holds the outcome of checking one folder: a status text, flags about the folder and its message
 * store, an entry count, and lists of found, missing and orphaned emails.
 */
using System.Collections.Generic;
using System.Reflection;

namespace MailboxRepositoryExplorer
{
    class FolderAnalysis
    {
        public string Status { get; set; }
        public bool MailFolder { get; set; }
        public bool MissingMailMessageStore { get; set; }
        public bool EmptyMailMessageStore { get; set; }
        public int Entries { get; set; }
        public List<RepositoryEmail> OK { get; set; }
        public List<RepositoryEmail> Missing { get; set; }
        public List<string> Orphaned { get; set; }

        /// <summary>
        /// Creates a new folder analysis
        /// </summary>
        public FolderAnalysis()
        {
            // Status reads as an unknown error until a caller sets a real outcome.
            Status = "<UNKNOWN ERROR>";
            MailFolder = false;
            MissingMailMessageStore = false;
            Entries = 0;
            // The lists start empty rather than null, so callers can add to them directly.
            OK = new List<RepositoryEmail>();
            Missing = new List<RepositoryEmail>();
            Orphaned = new List<string>();
        }

    }
}
