/*
 * Picks up files from configured folders, turns them into MIME messages written as .eml files into
 * the mail router pickup directory, and then deletes or moves the sent files or clears their
 * archive flag. Process walks the job list, impersonating stored network credentials when a job
 * asks for it, and hands each job to ProcessFolder. ProcessFolder gathers files recursively
 * through ProcessFiles. CreateEmail builds messages either one per file while files are gathered,
 * or one for all gathered files afterwards. Only files that end up in the gathered list get
 * post-send processing.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Settings;
using Ixmeren.TraceLib;
using MimeKit;
using SimpleImpersonation;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace EncoreClientLibrary.Classes
{
    public class AutoAttachmentProcessor
    {
        /// <summary>
        /// Jobs to run. When the one-argument constructor is used, this must be set through the
        /// AutoAttachments setter before Process is called, because Process enumerates it directly.
        /// </summary>
        private List<AutoAttachment> m_autoAttachments;
        private IMailSettingsDAO m_ifMailSettingsDAO;

        public List<AutoAttachment> AutoAttachments
        {
            set { m_autoAttachments = value; }
        }


        public AutoAttachmentProcessor(IMailSettingsDAO ifMailSettingsDAO)
        {
            this.m_ifMailSettingsDAO = ifMailSettingsDAO;
        }


        public AutoAttachmentProcessor(IMailSettingsDAO ifMailSettingsDAO, List<AutoAttachment> autoAttachments)
        {
            m_autoAttachments = autoAttachments;
            this.m_ifMailSettingsDAO = ifMailSettingsDAO;
        }

        /// <summary>
        /// Runs the jobs in list order. ProcessFolder catches and logs a failure inside one job, so
        /// later jobs still run.
        /// </summary>
        public void Process()
        {
            using (var iter = m_autoAttachments.GetEnumerator())
            {
                while (iter.MoveNext())
                {
                    var autoAttach = iter.Current;

                    if (autoAttach.UseNetwork)
                    {
                        // A job flagged UseNetwork needs stored credentials. When NetworkHelper
                        // yields null, the job is logged as an error and skipped without touching
                        // any file.
                        var creds = NetworkHelper.GetCredentials(this.m_ifMailSettingsDAO.GetNetworkCredentials());
                        if (creds != null)
                        {
                            Logger.LogEssential("Processing AutoAttach job using network credentials");
                            // A NewCredentials logon keeps the local identity but presents the
                            // supplied credentials for outbound network access, such as reaching a
                            // share.
                            Impersonation.RunAsUser(creds, LogonType.NewCredentials, () => ProcessFolder(autoAttach));
                        }
                        else
                        {
                            Logger.LogError("Error: AutoAttach job is configured to use network credentials and none have be set up");
                            continue;
                        }

                    }
                    else
                    {
                        ProcessFolder(autoAttach);
                    }
                }
            }
        }

        /// <summary>
        /// Runs one job end to end inside a catch-all. If the single combined email fails,
        /// CreateEmail rethrows, and this catch then skips PostSendProcessing, so the files stay in
        /// place for a later run.
        /// </summary>
        private void ProcessFolder(AutoAttachment autoAttachment)
        {
            try
            {
                var sFolder = autoAttachment.Folder;
                Logger.LogEssential(string.Format("AutoAttach folder: {0}", sFolder));
                var di = new DirectoryInfo(sFolder);
                var processedFiles = new List<String>();

                processedFiles = ProcessFolder(sFolder, autoAttachment);


                // In EmailPerFile mode the emails were already sent during gathering, so only
                // SingleEmail sends here. An empty list sends nothing.
                if (autoAttachment.MultipleItemHandling == EncoreClientLibrary.Types.MultipleFileHandling.SingleEmail && processedFiles.Count > 0)
                {
                    CreateEmail(autoAttachment, processedFiles);
                }

                PostSendProcessing(autoAttachment.PostSendAction, processedFiles, autoAttachment.MoveLocation);
            }
            catch (Exception e)
            {
                Logger.LogException("AutoAttachmentProcessor::ProcessFolder", e);
            }

        }

        /// <summary>
        /// Collects files from one directory and, when IncludeSubDirectories is set, from every
        /// directory below it, depth first.
        /// </summary>
        private List<String> ProcessFolder(String Folder, AutoAttachment autoAttachment)
        {

            DirectoryInfo di = new DirectoryInfo(Folder);
            var processedFiles = new List<String>();

            if (String.IsNullOrEmpty(autoAttachment.FileMask) == true)
            {
                processedFiles.AddRange(ProcessFiles(di.EnumerateFiles(), autoAttachment));
            }
            else
            {
                // FileMask holds patterns separated by '|', so "*.pdf|*.csv" enumerates the folder
                // twice. A file that matches two patterns is gathered once per pattern.
                var sFileMasks = autoAttachment.FileMask.Split('|');

                foreach (var FileMask in sFileMasks)
                {
                    processedFiles.AddRange(ProcessFiles(di.EnumerateFiles(FileMask), autoAttachment));
                }
            }

            if (autoAttachment.IncludeSubDirectories == true)
            {
                var dirs = di.EnumerateDirectories();

                foreach (var dir in dirs)
                {
                    processedFiles.AddRange(ProcessFolder(dir.FullName, autoAttachment));
                }
            }

            return processedFiles;

        }

        private List<String> ProcessFiles(IEnumerable<FileInfo> filesToProcess, AutoAttachment autoAttachment)
        {
            var listProcessedFiles = new List<String>();

            foreach (var file in filesToProcess)
            {
                Logger.LogEssential(string.Format("Processing {0}", file.Name));
                // With Retain the files stay in the folder, so only files whose Archive attribute
                // is set are taken. PostSendProcessing clears that attribute afterwards, which
                // keeps unchanged files from being resent. Every other action removes the file, so
                // all files are taken.
                if ((autoAttachment.PostSendAction == PostSendAction.Retain && (file.Attributes.HasFlag(System.IO.FileAttributes.Archive)))
                    || (autoAttachment.PostSendAction != PostSendAction.Retain))
                {
                    Logger.LogEssential(string.Format("Adding {0}", file.Name));

                    if (autoAttachment.MultipleItemHandling == MultipleFileHandling.EmailPerFile)
                    {
                        try
                        {
                            CreateEmail(autoAttachment, new List<string>() { file.FullName });
                        }
                        catch (Exception)
                        {
                            // A file whose own email failed is left out of the returned list. It
                            // is then neither deleted, moved nor marked, and is tried again on the
                            // next run.
                            continue;
                        }
                    }

                    listProcessedFiles.Add(file.FullName);
                }
            }

            return listProcessedFiles;

        }

        /// <summary>
        /// Errors are logged per file, so the list overload still handles the remaining files.
        /// </summary>
        private void PostSendProcessing(PostSendAction postSendAction, string File, string MoveLocation = null)
        {
            try
            {
                var fileInfo = new System.IO.FileInfo(File);

                switch (postSendAction)
                {
                    case PostSendAction.Delete:
                        fileInfo.Delete();
                        break;
                    case PostSendAction.Move:
                        var MoveFile = System.IO.Path.Combine(MoveLocation, fileInfo.Name);
                        var Checkfile = new System.IO.FileInfo(MoveFile);
                        // When the target name is taken, the file gets a local-time prefix in
                        // yyyy-MM-dd-HH-mm-ss format followed by " - ", e.g. "report.pdf" becomes
                        // "<timestamp> - report.pdf". A second clash within the same second makes
                        // MoveTo throw, and that is logged.
                        if (Checkfile == null || Checkfile.Exists == false)
                        {
                            fileInfo.MoveTo(MoveFile);
                        }
                        else
                        {
                            MoveFile = System.IO.Path.Combine(MoveLocation, $"{DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss", System.Globalization.DateTimeFormatInfo.InvariantInfo)} - {fileInfo.Name}"); ;
                            fileInfo.MoveTo(MoveFile);
                        }
                        break;
                    case PostSendAction.Retain:
                        fileInfo.Attributes = fileInfo.Attributes & ~System.IO.FileAttributes.Archive;
                        break;
                }
            }
            catch (Exception E)
            {
                Logger.LogException("AutoAttachmentProcessor::PostSendProcessing", E);
            }
        }

        private void PostSendProcessing(PostSendAction postSendAction, List<string> Files, string MoveLocation = null)
        {
            foreach(var File in Files)
            {
                PostSendProcessing(postSendAction, File, MoveLocation);
            }
        }


        /// <summary>
        /// Exceptions are logged and rethrown so that callers skip post-send handling for these
        /// files.
        /// </summary>
        private void CreateEmail(AutoAttachment autoAttachment, List<string> files)
        {
            try
            {
                var message = new MimeMessage();
                message.From.Add(new MailboxAddress(string.Empty, autoAttachment.FromAddr));
                message.Headers.Add(new Header("x-sender", autoAttachment.FromAddr));
                // Recipient is a ';'-separated list, and each entry becomes a To address plus an
                // x-receiver header.
                foreach (var recipient in autoAttachment.Recipient.Split(';').ToList())
                {
                    message.To.Add(new MailboxAddress(string.Empty, recipient));
                    message.Headers.Add(new Header("x-receiver", recipient));
                }
                message.Subject = autoAttachment.Subject;
                var builder = new BodyBuilder();
                builder.TextBody = autoAttachment.Body;

                if (autoAttachment.Zip)
                {
                    // The archive is named after the job folder's last segment, e.g. folder
                    // C:\Drop\Invoices\ gives "Invoices-<ticks>.zip" in the temp directory. The
                    // ticks keep names from different runs apart.
                    var zipBaseName = Path.GetFileName(autoAttachment.Folder.TrimEnd('\\', '/'));
                    var tempFile = Path.Combine(Path.GetTempPath(), $"{zipBaseName}-{DateTime.Now.Ticks}.zip");

                    // Create archive
                    using (var zipStream = new FileStream(tempFile, FileMode.OpenOrCreate))
                    {
                        using (ZipArchive zip = new ZipArchive(zipStream, ZipArchiveMode.Update))
                        {
                            foreach (var file in files)
                            {
                                // Removes the job folder prefix so entries keep paths relative to
                                // it, e.g. C:\Drop\Invoices\Sub\a.pdf becomes Sub\a.pdf.
                                var zipItemName = file.Replace(autoAttachment.Folder + "\\", "");
                                zip.CreateEntryFromFile(file, zipItemName);
                            }
                        }
                    }


                    // Attach zip to message body
                    using (Stream zipStream = new FileStream(tempFile, FileMode.Open))
                    {
                        // The archive is attached while its stream is open, and the temp file is
                        // deleted only after that stream is closed.
                        builder.Attachments.Add(tempFile, zipStream);
                    }
                    File.Delete(tempFile);


                }
                else
                {
                    foreach (var file in files)
                    {
                        using (Stream stream = new FileStream(file, FileMode.Open))
                        {
                            builder.Attachments.Add(file, stream);
                        }
                    }
                }


                message.Body = builder.ToMessageBody();

                // A new GUID names each .eml file, and CreateNew makes the write fail rather than
                // overwrite an existing file.
                var sDropPath = string.Format("{0}\\{1}.eml", this.m_ifMailSettingsDAO.GetEncoreClientMailRouterMsgPickUpDir(), Guid.NewGuid());
                using (Stream stream = new FileStream(sDropPath, FileMode.CreateNew))
                {
                    message.DosWriteTo(stream);
                }
            }
            catch (Exception e)
            {
                Logger.LogException("AutoAttachmentProcessor::CreateEmail", e);
                throw;
            }
        }






    }
}
