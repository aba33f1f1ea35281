/*
 * Helpers for a tool that checks mail folders, where each folder holds message files plus a SQLite
 * index database, and brings the two back in line. AnalyseFolder lists a folder's files and reads
 * every index row. It sorts the rows into those whose file exists and those whose file is gone,
 * and treats files no row names as orphans. The FixOrphanedEmails overloads then parse orphan
 * files into new index rows or delete them, and FixMissingEmails drops rows whose file is gone.
 * Other helpers fill a TreeView with a directory tree, switch folder encryption on or off through
 * an external process, and query or control Windows services. Long operations report through the
 * static Status, Progress and Marquee events, which every caller shares and which are raised on
 * the calling thread.
 */
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MailboxRepositoryExplorer
{
    /// <summary>
    /// Every member is static and the only shared state is the three events, so the class is used
    /// without creating an instance.
    /// </summary>
    internal class RepositoryUtils
    {
        /// <summary>
        /// Receives a percentage computed by FireProgress; the callers in this class pass a
        /// position below the total, so values run from 0 up to just under 100.
        /// </summary>
        public delegate void        IntHandler (int iProgress);
        public delegate void        StringHandler(string strStatus);
        public delegate void        VoidHandler();

        /// <summary>
        /// Name of the index database kept inside each mail folder; GetFiles removes it from file
        /// listings so it is never reported as an orphaned email.
        /// </summary>
        private const string        m_strMailStoreFolderDB              = "MailMessageStore.db";

        /// <summary>
        /// UpdateFolder writes the embedded executable to this fixed path before each run and
        /// deletes it afterwards; File.WriteAllBytes throws if the parent folder does not exist.
        /// </summary>
        private const string        m_strPSExec                         = @"C:\Encore\PsExec.exe";
        /// <summary>
        /// {0} takes /E to encrypt or /D to decrypt and {1} the folder, so encrypting C:\Mail
        /// gives: -accepteula -s cipher /E /S:"C:\Mail", which applies cipher to that folder and
        /// its subfolders.
        /// </summary>
        private const string        m_strPSExecParams                   = "-accepteula -s cipher {0} /S:\"{1}\"";    // /E or /D      // params: CaFolder

        /// <summary>
        /// Static events are shared by every subscriber in the process; a handler that is never
        /// removed keeps receiving updates from all later operations.
        /// </summary>
        public static event StringHandler Status;
        public static event IntHandler Progress;
        public static event VoidHandler Marquee;

        public static void          FireStatus(string strStatus)
        {
            if(null != Status)
            {
                Status(strStatus);
            }
        }

        /// <summary>
        /// Converts a position and total into a whole percentage; iMax must be nonzero whenever a
        /// Progress handler is attached, or the division throws.
        /// </summary>
        public static void          FireProgress(int iProgress, int iMax)
        {
            if(null != Progress)
            {
                // Integer division truncates, so position 3 of 8 gives 300 / 8 = 37, and the
                // scaled value is passed on instead of the raw position.
                iProgress = iProgress * 100 / iMax;
                Progress(iProgress);
            }
        }

        public static void          FireMarquee()
        {
            if(null != Marquee)
            {
                Marquee();
            }
        }

        /// <summary>
        /// The tree is cleared first and the root is added only after the whole hierarchy has been
        /// built, so any failure while building leaves the tree empty.
        /// </summary>
        public static void          ListDirectory(TreeView treeView, string path)
        {
            try
            {
                treeView.Nodes.Clear();
                var newDirectory = new DirectoryInfo(path);

                treeView.Nodes.Add(CreateDirectoryNode(newDirectory, true));
                treeView.ExpandAll();
            }
            catch (DirectoryNotFoundException)
            {
                // A missing or unreachable root is shown to the user; any other error, such as
                // access denied on a subfolder, is only logged.
                HelperUtils.WarningDialog(string.Format("Error: {0} does not exist or can not be accessed", path));
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("ListDirectory", ex);
            }
        }

        /// <summary>
        /// Builds the hierarchy depth-first by recursion. Only the root shows its full path while
        /// children show their own names, but every node's Tag holds the full path for callers to
        /// read. An unreadable subfolder throws from GetDirectories and aborts the whole build.
        /// </summary>
        private static TreeNode     CreateDirectoryNode(DirectoryInfo diDirectory, bool bRoot)
        {
            var directoryNode = new TreeNode(diDirectory.Name);
            if(bRoot)
            {
                directoryNode.Text = diDirectory.FullName;
            }
            directoryNode.Tag = diDirectory.FullName;
            foreach (var directory in diDirectory.GetDirectories())
            {
                directoryNode.Nodes.Add(CreateDirectoryNode(directory, false));
            }

            return directoryNode;
        }

        /// <summary>
        /// Any error, such as a missing folder, is logged and reported as false, so an unreachable
        /// folder counts as not encrypted.
        /// </summary>
        public static bool          IsFolderEncrypted(string strFolder)
        {
            var result = false;

            try
            {
                var di = new DirectoryInfo(strFolder);
                result = di.Attributes.HasFlag(FileAttributes.Encrypted);
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("IsFolderEncrypted", ex);
            }

            return result;
        }

        public static void          EncryptFolder(string strFolder)
        {
            FireStatus(string.Format("Encrypting: {0}", strFolder));
            UpdateFolder(true, strFolder);
        }

        public static void          DecryptFolder(string strFolder)
        {
            FireStatus(string.Format("Decrypting: {0}", strFolder));
            UpdateFolder(false, strFolder);
        }

        /// <summary>
        /// Runs cipher through the embedded executable and blocks the caller until the process
        /// exits, while still pumping UI messages. The executable is rewritten on every call and
        /// removed once the task completes.
        /// </summary>
        private static void         UpdateFolder(bool bEncrypt, string strFolder)
        {
            using (TraceLogger.LogEntryExit(1, "UpdateFolder", "{0}: {1}", strFolder, bEncrypt))
            {
                // The marquee is raised before the long run because no percentage is known while
                // cipher works.
                FireMarquee();

                try
                {
                    // Overwrites any copy left at the fixed path, so each run uses the embedded
                    // resource bytes.
                    File.WriteAllBytes(m_strPSExec, Properties.Resources.PsExec);

                    var cryptCommand = @"/D";
                    if(bEncrypt)
                    {
                        cryptCommand = @"/E";
                    }

                    // The process is started and awaited on a pool task, so the waiting loop below
                    // can keep the UI thread responsive.
                    var updateTask  =   new Task(() =>
                                        {
                                            using(var process = new System.Diagnostics.Process())
                                            {
                                                process.StartInfo = new System.Diagnostics.ProcessStartInfo(m_strPSExec, string.Format(m_strPSExecParams, cryptCommand, strFolder))
                                                                    {
                                                                        WindowStyle = ProcessWindowStyle.Hidden,
                                                                        CreateNoWindow = true,
                                                                        UseShellExecute = false
                                                                    };
                                                process.Start();
                                                process.WaitForExit();
                                                process.Close();
                                            }
                                        });
                    updateTask.Start();
                    // Polls every 100 ms and calls Application.DoEvents, so the window repaints
                    // and handles input during the wait. Handlers triggered by that input run in
                    // the middle of this method.
                    while(!updateTask.IsCompleted)
                    {
                        Thread.Sleep(100);
                        Application.DoEvents();
                    }
                    // Reached only after the process has exited, so the executable is no longer in
                    // use when it is deleted.
                    File.Delete(m_strPSExec);
                }
                catch(Exception ex)
                {
                    // The folder and direction are logged alongside the exception so a failed run
                    // can be traced to its target.
                    TraceLogger.WriteLine(1, "{0}: {1}", strFolder, bEncrypt);
                    TraceLogger.WriteException("UpdateFolder", ex);
                }
            }
        }

        /// <summary>
        /// Walks ListView rows. Rows tagged with a RepositoryEmail are index entries and are
        /// skipped; every other row's Text is taken as the file name of an orphan. Each orphan is
        /// deleted when bDelete is true, and otherwise parsed into a new index row. iCount should
        /// be the number of items so progress runs 0, 25, 50, 75 for four rows.
        /// </summary>
        public static void          FixOrphanedEmails(string strFolder, System.Collections.IEnumerable items, int iCount, bool bDelete)
        {
            FireStatus(string.Format("Fixing orphaned emails: {0}", strFolder));

            int iCurrent = 0;

            // The foreach casts each element to ListViewItem, so any other element type throws
            // InvalidCastException.
            foreach(ListViewItem item in items)
            {
                FireProgress(iCurrent, iCount);

                if(!(item.Tag is RepositoryEmail))
                {
                    var strEmail = item.Text;
                    FixOrphanedEmail(strFolder, strEmail, bDelete);
                }

                iCurrent++;
            }
        }

        /// <summary>
        /// Indexes every file in the folder without deleting any and raises no status. A row is
        /// added for each file whether or not one already exists, so running it against a populated
        /// index duplicates rows.
        /// </summary>
        public static void          FixOrphanedEmails(string strFolder)
        {
            var files               = GetFiles(strFolder);

            int iCurrent = 0;

            foreach(var strFile in files)
            {
                // Progress is reported before each file, so with 4 files the values are 0, 25, 50
                // and 75.
                FireProgress(iCurrent, files.Count);

                var strEmail = Path.GetFileName(strFile);

                FixOrphanedEmail(strFolder, strEmail, false);

                iCurrent++;
            }
        }

        /// <summary>
        /// strFile is a bare file name joined to the folder with a backslash. The delete path
        /// returns at once and never touches the index.
        /// </summary>
        private static void         FixOrphanedEmail(string strFolder, string strFile, bool bDelete)
        {
            if(bDelete)
            {
                File.Delete(string.Format(@"{0}\{1}", strFolder, strFile));
                return;
            }

            // The index database is created on demand, so the first orphan fixed in a folder
            // without one produces a fresh, empty table before its row is added.
            if(!File.Exists(string.Format(@"{0}\{1}", strFolder, m_strMailStoreFolderDB)))
            {
                CreateMailFolderDBFile(strFolder);
            }

            UpdateFolderDB(strFolder, strFile);
        }

        /// <summary>
        /// Removes index rows only for items whose Tag is a RepositoryEmail; message files on disk
        /// are left untouched and no status is raised.
        /// </summary>
        public static void          FixMissingEmails(string strFolder, System.Collections.IEnumerable items, int iCount)
        {
            int iCurrent = 0;

            foreach(ListViewItem item in items)
            {
                FireProgress(iCurrent, iCount);
                var re = item.Tag as RepositoryEmail;
                if(null != re)
                {
                    DeleteEmailFromDB(strFolder, re);
                }

                iCurrent++;
            }
        }

        /// <summary>
        /// Returns full paths as the file system names them, with the index database removed. On
        /// any error the result is empty, or holds whatever was gathered before the failure.
        /// </summary>
        public static List<string>  GetFiles(string strFolder)
        {
            var files               = new List<string>();
            try
            {
                // Directory.GetFiles lists only the top level, so files in subfolders are never
                // counted.
                files.AddRange(Directory.GetFiles(strFolder));
                // Matched regardless of case, as the paths built in AnalyseFolder are. For example,
                // C:\Mail\A\MSG1.EML and c:\mail\a\msg1.eml match.
                files.RemoveAll(strFile => string.Equals(strFile, GetDBFilename(strFolder), StringComparison.OrdinalIgnoreCase));
            }
            catch{}

            return files;
        }

        public static FolderAnalysis AnalyseFolder(string strFolder, int iLevel)
        {
            var fa                  = new FolderAnalysis();

            // Encryption is checked first, so an encrypted folder at any level gets only a status
            // and no file or index analysis.
            if(IsFolderEncrypted(strFolder))
            {
                fa.Status = "Encrypted, please decrypt";
            }
            else if(iLevel >= 2)
            {
                // Only folders at level 2 or deeper are treated as mail folders; levels 0 and 1
                // fall through to "Not a mail folder".
                FireStatus(string.Format("Analysing: {0}", strFolder));
                fa.MailFolder = true;
                var files               = GetFiles(strFolder);

                // extract emails from db
                if(File.Exists(GetDBFilename(strFolder)))
                {
                    try
                    {
                        // GetEmailSummaryListFromDB logs its own errors and returns whatever rows
                        // it read, possibly none.
                        var emails              = GetEmailSummaryListFromDB(strFolder);
                        fa.Entries              = emails.Count;
                        var iCurrent            = 0;
                        foreach(var re in emails)
                        {
                            FireProgress(iCurrent, emails.Count);
                            // The index stores bare file names, so each one is joined to the
                            // folder to compare against GetFiles' full paths.
                            var strEmail            = Path.Combine(strFolder, re.EmailFileName);
                            if(!File.Exists(strEmail))
                            {
                                fa.Missing.Add(re);
                            }
                            else
                            {
                                fa.OK.Add(re);
                            }
                            // Each indexed path is removed from the listing whether or not the
                            // file exists, so only files that no row names remain.
                            files.RemoveAll(strFile => string.Equals(strFile, strEmail, StringComparison.OrdinalIgnoreCase));
                            iCurrent++;
                        }
                        // Example: rows for a.eml and b.eml with files a.eml and c.eml on disk
                        // give OK = [a], Missing = [b] and Orphaned = [c].
                        fa.Orphaned = files;
                    }
                    catch
                    {
                        // Reached only when an exception escapes the row loop; orphans are then
                        // left unassigned.
                        fa.EmptyMailMessageStore = true;
                    }
                }
                else
                {
                    fa.MissingMailMessageStore = true;
                }

                // The status is chosen in priority order: a missing database first, then an
                // unreadable one, then the outcome of reconciling rows against files.
                if(fa.MissingMailMessageStore)
                {
                    fa.Status = "MailMessageStore.db file missing";
                }
                else if(fa.EmptyMailMessageStore)
                {
                    fa.Status = "Potentially empty MailMessageStore.db file, please rebuild";
                }
                else
                {
                    if(fa.Orphaned.Count == 0 && fa.Missing.Count == 0)
                    {
                        fa.Status = "OK";
                    }
                    else
                    {
                        fa.Status = "There are missing and/or orphaned emails, please fix";
                    }
                }
            }
            else
            {
                fa.Status = "Not a mail folder";
            }

            return fa;
        }

        #region Service Handling

        /// <summary>
        /// ServiceController.Start returns without waiting for the Running state, so callers must
        /// poll IsServiceRunning. Failures are logged, not thrown.
        /// </summary>
        public static void          StartService(ServiceController service)
        {
            try
            {
                service.Start();
            }
            catch(Exception ex)
            {
                TraceLogger.WriteLine(1, "Problem starting: {0}", service.ServiceName);
                TraceLogger.WriteException("StartService", ex);
            }
        }

        /// <summary>
        /// Like StartService, this returns before the service has stopped, and errors are only
        /// logged.
        /// </summary>
        public static void          StopService(ServiceController service)
        {
            try
            {
                service.Stop();
            }
            catch (Exception ex)
            {
                TraceLogger.WriteLine(1, "Problem stopping: {0}", service.ServiceName);
                TraceLogger.WriteException("StopService", ex);
            }
        }

        /// <summary>
        /// ServiceController throws when the named service does not exist, and reading Status is
        /// what triggers that check. Refresh makes the reading current, and any exception yields
        /// false.
        /// </summary>
        public static bool          IsServiceInstalled(ServiceController service)
        {
            var bResult             = false;
            try
            {
                service.Refresh();
                // The value is discarded; only whether reading it throws matters.
                var dummy           = service.Status.ToString();
                bResult             = true;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteLine(1, "Problem: {0}", service.ServiceName);
                TraceLogger.WriteException("IsServiceInstalled", ex);
            }

            return bResult;
        }

        /// <summary>
        /// False covers both any state other than Running and any error, so a false result does not
        /// mean the service is stopped.
        /// </summary>
        public static bool          IsServiceRunning(ServiceController service)
        {
            var bResult             = false;
            try
            {
                service.Refresh();
                if(service.Status == ServiceControllerStatus.Running)
                {
                    bResult         = true;
                }
            }
            catch(Exception ex)
            {
                TraceLogger.WriteLine(1, "Problem: {0}", service.ServiceName);
                TraceLogger.WriteException("IsServiceRunning", ex);
            }

            return bResult;
        }

        /// <summary>
        /// Pending states such as StartPending make both this and IsServiceRunning return false.
        /// </summary>
        public static bool          IsServiceStopped(ServiceController service)
        {
            var bResult             = false;
            try
            {
                service.Refresh();
                if(service.Status == ServiceControllerStatus.Stopped)
                {
                    bResult         = true;
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteLine(1, "Problem: {0}", service.ServiceName);
                TraceLogger.WriteException("IsServiceStopped", ex);
            }

            return bResult;
        }

        /// <summary>
        /// Returns "&lt;NOT INSTALLED&gt;" for any failure, not only for a missing service, and
        /// otherwise the enum name such as Running or Stopped.
        /// </summary>
        public static string        GetServiceStatus(ServiceController service)
        {
            var result              = "<NOT INSTALLED>";
            try
            {
                service.Refresh();
                result              = service.Status.ToString();
            }
            catch (Exception ex)
            {
                TraceLogger.WriteLine(1, "Problem: {0}", service.ServiceName);
                TraceLogger.WriteException("GetServiceStatus", ex);
            }

            return result;
        }
        #endregion Service Handling


        #region Mail Folder DB Handling

        /// <summary>
        /// Expects exactly eight digits in year-month-day order, parsed with invariant culture.
        /// Null, empty or malformed input yields the current local time instead of throwing.
        /// </summary>
        public static DateTime      DateFromDateString(string dateString)
        {
            var dtResult            = DateTime.Now;
            try
            {
                dtResult            = DateTime.ParseExact(dateString, "yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
            }
            catch
            {
            }

            return dtResult;
        }

        /// <summary>
        /// Same fallback as DateFromDateString, for the fourteen-digit year-to-second format that
        /// UpdateFolderDB writes to SqLiteDateTime.
        /// </summary>
        public static DateTime      DateTimeFromDateTimeString(string dateString)
        {
            var dtResult            = DateTime.Now;
            try
            {
                dtResult            = DateTime.ParseExact(dateString, "yyyyMMddHHmmss", DateTimeFormatInfo.InvariantInfo);
            }
            catch
            {
            }

            return dtResult;
        }

    #region db utils

        /// <summary>
        /// The file path is inserted into the connection string exactly as given.
        /// </summary>
        private static string       GetSqlConnectionString(string dbFileName)
        {
            return string.Format("Data Source={0};", dbFileName);
        }

        /// <summary>
        /// Path.Combine inserts a separator only when strFolder lacks a trailing one.
        /// </summary>
        public static string        GetDBFilename(string strFolder)
        {
            // Joined with the platform separator, as Directory.GetFiles returns paths, so GetFiles
            // can remove it from the list.
            return Path.Combine(strFolder, m_strMailStoreFolderDB);
        }

        /// <summary>
        /// Rebuilds an empty index for a folder. The table is created inside a transaction, and
        /// every failure is logged rather than thrown.
        /// </summary>
        public static void          CreateMailFolderDBFile(string userMailFolderDir)
        {
            string dbFile           = GetDBFilename(userMailFolderDir);

            try
            {
                // An existing index is deleted first, so calling this on a populated folder
                // discards all its rows.
                if (File.Exists(dbFile))
                {
                    File.Delete(dbFile);
                }

                // SQLite creates the database file when the connection opens if it does not exist.
                using (var sqlConnection = new SQLiteConnection(GetSqlConnectionString(dbFile)))
                {
                    sqlConnection.Open();
                    using (var tranny = sqlConnection.BeginTransaction())
                    {
                        try
                        {
                            using (var command = sqlConnection.CreateCommand())
                            {
                                // Every text column uses COLLATE NOCASE, so SQL comparisons on
                                // them ignore case; ID values come from AUTOINCREMENT and rise in
                                // insertion order.
                                var st = new System.Text.StringBuilder("CREATE TABLE tblEmailInfo(", 1000);

                                st.Append("ID INTEGER PRIMARY KEY AUTOINCREMENT,");
                                st.Append("Size INTEGER NOT NULL,");
                                st.Append("Flags TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("SqLiteDateTime INTEGER NOT NULL,");
                                st.Append("SqLiteDate INTEGER NOT NULL,");
                                st.Append("Header TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("HeaderDecoded TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("Structure TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("StructureDecoded TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("Header_Bcc TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("Header_Cc TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("Header_From TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("Header_Date INTEGER NOT NULL,");
                                st.Append("Header_Subject TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("Header_To TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("TextParts TEXT COLLATE NOCASE NOT NULL,");
                                st.Append("EmailFileName TEXT COLLATE NOCASE NOT NULL");
                                st.Append(");");

                                command.CommandText = st.ToString();

                                command.ExecuteNonQuery();
                            }

                            tranny.Commit();
                        }
                        catch (Exception ex)
                        {
                            // After a rollback the file exists without the table, and later reads
                            // fail inside GetEmailSummaryListFromDB, which logs and returns an
                            // empty list.
                            tranny.Rollback();
                            TraceLogger.WriteException("RepositoryUtils::CreateMailFolderDBFile1", ex);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                TraceLogger.WriteException("RepositoryUtils::CreateMailFolderDBFile2", ex);
            }
        }

        /// <summary>
        /// The connection is never opened explicitly; DbDataAdapter.Fill opens a closed connection
        /// itself and closes it afterwards. Rows come back in ID order, which is insertion order,
        /// and each one is turned into a RepositoryEmail.
        /// </summary>
        public static List<RepositoryEmail> GetEmailSummaryListFromDB(string userMailFolderDir)
        {
            var result              = new List<RepositoryEmail>();
            try
            {
                using(var sqlConnection = new SQLiteConnection(GetSqlConnectionString(GetDBFilename(userMailFolderDir))))
                {
                    using(var command = sqlConnection.CreateCommand())
                    {
                        command.CommandText = "SELECT * FROM tblEmailInfo ORDER BY ID ASC;";

                        var table           = new System.Data.DataTable();
                        using (var da = new SQLiteDataAdapter(command))
                        {
                            da.Fill(table);
                        }

                        foreach (System.Data.DataRow row in table.Rows)
                        {
                            var emailSummary    = new RepositoryEmail(row);
                            result.Add(emailSummary);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("RepositoryUtils::GetEmailSummaryListFromDB", ex);
            }

            return result;
        }

        /// <summary>
        /// Deletes one row by its ID inside a transaction; the message file on disk is left alone,
        /// and a missing ID deletes nothing without error.
        /// </summary>
        public static void          DeleteEmailFromDB(string userMailFolderDir, RepositoryEmail emailSummary)
        {
            try
            {
                using (var sqlConnection = new SQLiteConnection(GetSqlConnectionString(GetDBFilename(userMailFolderDir))))
                {
                    sqlConnection.Open();
                    using (var tranny = sqlConnection.BeginTransaction())
                    {
                        try
                        {
                            using (var command = sqlConnection.CreateCommand())
                            {
                                command.CommandText = @"DELETE FROM tblEmailInfo WHERE ID=@ID;";
                                command.Parameters.Add(new SQLiteParameter("@ID", emailSummary.ID));
                                command.ExecuteNonQuery();
                            }

                            tranny.Commit();
                        }
                        catch (Exception ex)
                        {
                            tranny.Rollback();
                            TraceLogger.WriteException("RepositoryUtils::DeleteEmailSummaryFromDB1", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("RepositoryUtils::DeleteEmailSummaryFromDB2", ex);
            }
        }

        /// <summary>
        /// Parses one message file with LumiSoft and inserts a single summary row for it. Plain
        /// text is gathered first; then each single-part body's encoded data is emptied so the
        /// decoded structure string leaves the body content out. Header fields that fail to read
        /// are stored as empty strings.
        /// </summary>
        public static void          UpdateFolderDB(string userMailFolderDir, string savedEmailFileName)
        {
            try
            {
                // If the file cannot be parsed, ParseFromFile throws, the outer catch logs the
                // error and no row is added.
                var fullPathName        = string.Format(@"{0}\{1}", userMailFolderDir, savedEmailFileName);

                string dbFile       = GetSqlConnectionString(GetDBFilename(userMailFolderDir));
                // dbFile here holds a full connection string, not a file path.
                LumiSoft.Net.Mail.Mail_Message mailMessage = LumiSoft.Net.Mail.Mail_Message.ParseFromFile(fullPathName);
                var textParts       = new System.Text.StringBuilder();
                // lets extract only text parts
                foreach (var entity in mailMessage.AllEntities)
                {
                    try
                    {
                        // Only single-part bodies are handled; multipart containers appear in
                        // AllEntities as entities of their own and are skipped.
                        if (entity.Body is LumiSoft.Net.MIME.MIME_b_SinglepartBase)
                        {
                            // Parts with no content type are accepted too, along with text/plain.
                            if (entity.ContentType == null || String.Equals(entity.ContentType.TypeWithSubtype, LumiSoft.Net.MIME.MIME_MediaTypes.Text.plain, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Parts carrying any Content-Disposition, such as attachments, are
                                // left out of TextParts.
                                if (entity.ContentDisposition == null)
                                {
                                    try
                                    {
                                        // For an untyped part whose body is not MIME_b_Text the
                                        // cast throws; that part is logged and skipped and the
                                        // loop continues.
                                        var item        = ((LumiSoft.Net.MIME.MIME_b_Text)entity.Body).Text;
                                        textParts.Append(item);
                                    }
                                    catch (Exception ex)
                                    {
                                        TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB1", ex);
                                    }
                                }
                            }

                            // Because we don't actually need body binary data, set it to some small value.
                            var transferEncoding = LumiSoft.Net.MIME.MIME_TransferEncodings.SevenBit;
                            // This step comes after the text is read above, because once a body is
                            // emptied its text can no longer be extracted.
                            if (!string.IsNullOrEmpty(entity.ContentTransferEncoding))
                            { // Preserve original content-trasfer-encoding.
                                transferEncoding = entity.ContentTransferEncoding;
                            }
                            ((LumiSoft.Net.MIME.MIME_b_SinglepartBase)entity.Body).SetEncodedData(transferEncoding, new MemoryStream());
                        }
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB2", ex);
                    }
                }


                using (var sqlConnection = new SQLiteConnection(dbFile))
                {
                    sqlConnection.Open();
                    using (var tranny = sqlConnection.BeginTransaction())
                    {
                        try
                        {
                            using (var command = sqlConnection.CreateCommand())
                            {
                                // SqLiteDate is fixed at 0 and Header and Structure are fixed at
                                // empty strings, which satisfies their NOT NULL rules.
                                command.CommandText = @"INSERT INTO tblEmailInfo(Size, Flags, SqLiteDateTime, SqLiteDate, Header, HeaderDecoded, Structure, StructureDecoded, Header_Bcc, Header_Cc, Header_From, Header_Date, Header_Subject, Header_To, TextParts, EmailFileName)values(@size, @flags, @internalDateTime, 0, '', @HeaderDecoded, '', @StructureDecoded, @Header_Bcc, @Header_Cc, @Header_From, @Header_Date, @Header_Subject, @Header_To, @TextParts, @emailFileName);";

                                var fileinfo            = new FileInfo(fullPathName);
                                // Size is the file's length on disk in bytes, not the decoded
                                // message size.
                                command.Parameters.Add(new SQLiteParameter("@size", fileinfo.Length));

                                // Flags are always stored empty for rows created here.
                                var sFlags              = string.Empty;
                                command.Parameters.Add(new SQLiteParameter("@flags", sFlags));

                                // Stored as fourteen digits, year to second, the format
                                // DateTimeFromDateTimeString reads back.
                                command.Parameters.Add(new SQLiteParameter("@internalDateTime", mailMessage.Date.ToString("yyyyMMddHHmmss")));
                                // Both decoded strings are built after the bodies were emptied, so
                                // StructureDecoded keeps the MIME layout without body data.
                                command.Parameters.Add(new SQLiteParameter("@HeaderDecoded", mailMessage.Header.ToString(null, null, true)));
                                command.Parameters.Add(new SQLiteParameter("@StructureDecoded", mailMessage.ToString(null, null, true)));

                                try
                                {
                                    // Each address header is read in its own try, so one malformed
                                    // header falls back to an empty string instead of aborting the
                                    // insert.
                                    command.Parameters.Add(new SQLiteParameter("@Header_Bcc", mailMessage.Bcc == null ? string.Empty : mailMessage.Bcc.ToString()));
                                }
                                catch(Exception ex)
                                {
                                    TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB3", ex);
                                    command.Parameters.Add(new SQLiteParameter("@Header_Bcc", string.Empty));
                                }

                                var ccVal              = mailMessage.Cc;
                                try
                                {
                                    command.Parameters.Add(new SQLiteParameter("@Header_Cc", ccVal == null ? string.Empty : ccVal.ToString()));
                                }
                                catch(Exception ex)
                                {
                                    TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB4", ex);
                                    command.Parameters.Add(new SQLiteParameter("@Header_Cc", string.Empty));
                                }

                                try
                                {
                                    command.Parameters.Add(new SQLiteParameter("@Header_From", mailMessage.From == null ? string.Empty : mailMessage.From.ToString()));
                                }
                                catch(Exception ex)
                                {
                                    TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB5", ex);
                                    command.Parameters.Add(new SQLiteParameter("@Header_From", string.Empty));
                                }

                                try
                                {
                                    // A message with no date stores today's date; the value is
                                    // eight digits, year-month-day.
                                    command.Parameters.Add(new SQLiteParameter("@Header_Date", (mailMessage.Date == DateTime.MinValue ? DateTime.Now : mailMessage.Date).ToString("yyyyMMdd")));
                                }
                                catch(Exception ex)
                                {
                                    TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB6", ex);
                                    command.Parameters.Add(new SQLiteParameter("@Header_Date", DateTime.Now.ToString("yyyyMMddHHmmss")));
                                }

                                // A null subject is stored as an empty string to satisfy NOT NULL.
                                command.Parameters.Add(new SQLiteParameter("@Header_Subject", mailMessage.Subject == null ? string.Empty : mailMessage.Subject));

                                try
                                {
                                    command.Parameters.Add(new SQLiteParameter("@Header_To", mailMessage.To == null ? string.Empty : mailMessage.To.ToString()));
                                }
                                catch(Exception ex)
                                {
                                    TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB7", ex);
                                    command.Parameters.Add(new SQLiteParameter("@Header_To", string.Empty));
                                }

                                command.Parameters.Add(new SQLiteParameter("@TextParts", textParts.ToString()));
                                // Only the bare file name is stored; AnalyseFolder joins it back
                                // to the folder when checking that the file exists.
                                command.Parameters.Add(new SQLiteParameter("@emailFileName", savedEmailFileName));

                                command.ExecuteNonQuery();
                            }

                            // Each call opens its own connection and commits one row, so a batch
                            // of orphans makes one transaction per file.
                            tranny.Commit();
                        }
                        catch (Exception ex)
                        {
                            tranny.Rollback();
                            TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB8", ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("RepositoryUtils::UpdateFolderDB9", ex);
            }
        }

        #endregion db utils

        #endregion Mail Folder DB Handling
    }
}
