/*
 * Exercises RepositoryUtils on a temp repository with one mail folder, captain\Inbox, holding .822
 * message files and the folder's index. Most tests start from MakeBrokenFolder and then call
 * AnalyseFolder with the tree level. They check how it sorts indexed entries into OK and Missing,
 * and files on disk into Orphaned, before and after the Fix methods change the index or the files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MailboxRepositoryExplorer.Tests
{
    /// <summary>
    /// Calls RepositoryUtils as Main does, on a repository\mailbox\folder tree (tree level 2 = mail folder).
    /// </summary>
    public class RepositoryUtilsTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a fresh folder, which Dispose removes recursively.
        /// </summary>
        private readonly string m_strRepository = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string m_strFolder;

        public RepositoryUtilsTests()
        {
            m_strFolder = Path.Combine(m_strRepository, "captain", "Inbox");
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            Directory.Delete(m_strRepository, true);
        }

        private void WriteEmail(string strFile, string strSubject)
        {
            // Each message has From, To, Subject and Date headers, and the subject is what tells
            // the files apart once indexed.
            File.WriteAllText(Path.Combine(m_strFolder, strFile), "From: office@localhost\r\nTo: captain@localhost\r\nSubject: " + strSubject + "\r\nDate: Mon, 02 Dec 2024 12:00:00 +0000\r\n\r\nNoon report, please.\r\n");
        }

        /// <summary>
        /// Indexes msg0 and msg1 (Rebuild), then msg0's file goes and msg3 arrives unindexed.
        /// </summary>
        private void MakeBrokenFolder()
        {
            WriteEmail("msg0.822", "Report 0");
            WriteEmail("msg1.822", "Report 1");
            RepositoryUtils.CreateMailFolderDBFile(m_strFolder);
            RepositoryUtils.FixOrphanedEmails(m_strFolder);
            File.Delete(Path.Combine(m_strFolder, "msg0.822"));
            WriteEmail("msg3.822", "Report 3");
        }

        [Fact]
        public void AnalyseListsMissingOkAndOrphanedEmails()
        {
            MakeBrokenFolder();

            FolderAnalysis fa = RepositoryUtils.AnalyseFolder(m_strFolder, 2);

            Assert.True(fa.MailFolder);
            // Entries counts index entries, msg0 and msg1, so the unindexed msg3 is not among
            // them.
            Assert.Equal(2, fa.Entries);
            Assert.Equal("msg0.822", fa.Missing.Single().EmailFileName);
            Assert.Equal("msg1.822", fa.OK.Single().EmailFileName);
            Assert.Equal("msg3.822", Path.GetFileName(fa.Orphaned.Single()));
            Assert.Equal("There are missing and/or orphaned emails, please fix", fa.Status);
        }

        /// <summary>
        /// The mail store's folder is named Inbox and an orphan may carry capitals: neither is lower-cased on the way.
        /// </summary>
        [Fact]
        public void AnalyseAndAddOrphanedKeepTheCaseOfThePaths()
        {
            MakeBrokenFolder();
            WriteEmail("msg2.822", "Report 2");
            WriteEmail("msg4.822", "Report 4");
            // The false argument adds the files to the index instead of deleting them. Afterwards
            // msg4 loses its file and msg3 is renamed. That leaves msg1 and msg2 as OK, msg0 and
            // msg4 as Missing, and the renamed file as the sole orphan.
            RepositoryUtils.FixOrphanedEmails(m_strFolder, new[] { new ListViewItem("msg2.822"), new ListViewItem("msg4.822") }, 2, false);
            File.Delete(Path.Combine(m_strFolder, "msg4.822"));
            File.Move(Path.Combine(m_strFolder, "msg3.822"), Path.Combine(m_strFolder, "Dropped-C.EML"));

            FolderAnalysis fa = RepositoryUtils.AnalyseFolder(m_strFolder, 2);
            Assert.Equal(new[] { 2, 2, 1 }, new[] { fa.OK.Count, fa.Missing.Count, fa.Orphaned.Count });
            Assert.Equal(new[] { "msg0.822", "msg4.822" }, fa.Missing.Select(re => re.EmailFileName));

            RepositoryUtils.FixOrphanedEmails(m_strFolder, new[] { new ListViewItem(Path.GetFileName(fa.Orphaned.Single())) }, 1, false);
            fa = RepositoryUtils.AnalyseFolder(m_strFolder, 2);
            // An entry added later comes last in OK and keeps its on-disk name with the capitals.
            Assert.Equal("Dropped-C.EML", fa.OK.Last().EmailFileName);
            Assert.Empty(fa.Orphaned);
        }

        [Fact]
        public void AddOrphanedAndRemoveMissingFixTheFolder()
        {
            MakeBrokenFolder();
            FolderAnalysis fa = RepositoryUtils.AnalyseFolder(m_strFolder, 2);
            ListViewItem[] orphaned = fa.Orphaned.Select(strOrphaned => new ListViewItem(Path.GetFileName(strOrphaned))).ToArray();
            // Missing items carry their analysed entry in Tag, while orphaned items carry only the
            // file name.
            ListViewItem[] missing = fa.Missing.Select(re => new ListViewItem(re.EmailFileName) { Tag = re }).ToArray();

            RepositoryUtils.FixOrphanedEmails(m_strFolder, orphaned, orphaned.Length, false);
            RepositoryUtils.FixMissingEmails(m_strFolder, missing, missing.Length);

            // After msg3 is indexed and msg0's entry is removed, only msg1 and msg3 remain, in
            // that order. msg3's entry holds its Subject, and its Date header's day as the number
            // yyyyMMdd.
            fa = RepositoryUtils.AnalyseFolder(m_strFolder, 2);
            Assert.Equal("OK", fa.Status);
            Assert.Equal(new[] { "msg1.822", "msg3.822" }, fa.OK.Select(re => re.EmailFileName));
            Assert.Equal("Report 3", fa.OK[1].Header_Subject);
            Assert.Equal(20241202, fa.OK[1].Header_Date);
        }

        [Fact]
        public void RebuildIndexesEveryFileOnce()
        {
            MakeBrokenFolder();

            // Rebuilding the broken folder indexes from the files present, so msg0 drops out and
            // msg3 comes in. The order is not checked, hence the sort.
            RepositoryUtils.CreateMailFolderDBFile(m_strFolder);
            RepositoryUtils.FixOrphanedEmails(m_strFolder);

            FolderAnalysis fa = RepositoryUtils.AnalyseFolder(m_strFolder, 2);
            Assert.Equal("OK", fa.Status);
            Assert.Equal(new[] { "msg1.822", "msg3.822" }, fa.OK.Select(re => re.EmailFileName).OrderBy(strFile => strFile));
        }

        [Fact]
        public void RemoveOrphanedDeletesTheFile()
        {
            MakeBrokenFolder();

            // True deletes the orphan's file instead of indexing it.
            RepositoryUtils.FixOrphanedEmails(m_strFolder, new[] { new ListViewItem("msg3.822") }, 1, true);

            Assert.False(File.Exists(Path.Combine(m_strFolder, "msg3.822")));
            Assert.Empty(RepositoryUtils.AnalyseFolder(m_strFolder, 2).Orphaned);
        }

        [Fact]
        public void AnalyseReportsFolderWithoutStoreAndFolderAboveMailFolders()
        {
            // No index is created here, so the folder is flagged as lacking its
            // MailMessageStore.db.
            WriteEmail("msg1.822", "Report 1");

            FolderAnalysis fa = RepositoryUtils.AnalyseFolder(m_strFolder, 2);
            Assert.True(fa.MissingMailMessageStore);
            Assert.Equal("MailMessageStore.db file missing", fa.Status);

            // The parent folder at tree level 1 is reported as not a mail folder.
            Assert.Equal("Not a mail folder", RepositoryUtils.AnalyseFolder(Path.GetDirectoryName(m_strFolder), 1).Status);
        }
    }
}
