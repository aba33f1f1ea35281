/*
 * Client-side mail transfer agent built on the Encore_MTA base class. It resolves routes to local
 * users or named users through the injected data-access objects. It delivers each message by
 * writing a copy into a pickup directory: the communications agent's outbox, a user's delivery
 * folder, or a gateway folder with a header file. Before external sending it checks the sender's
 * policy and outbound filters and generates non-delivery reports for rejected routes. It also
 * saves attachments for auto-save rules and can run commands on them, journals copies, and turns
 * remote-config result files into messages. Per-message state lives in the tracking items of
 * Encore_MTA_Message, read and updated with Find, Get and Set; many base overrides are fixed
 * stubs.
 */
using System;
using EncoreClientLibrary;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using Chilkat;
using System.IO;
using System.Text;
using System.Collections;
using EncoreUtils;
using System.Xml;
using System.Diagnostics;
using EncoreCodec.PGP;
using EncoreCodec;
using Ixmeren.TraceLib;
using System.ServiceModel;
using System.IO.Compression;
using MimeKit;
using System.Linq;
using System.Collections.Generic;
using SimpleImpersonation;

namespace EncoreClientMail
{
  class EncoreClientMTA : EncoreMTABase.Encore_MTA
	{
		private IMailSettingsDAO m_MailSettingsDAO;
		private IUserDataDAO m_UserDataDAO;
		private IMailDeliveryFolderDAO m_MailDeliveryFolderDAO;
		private IAutoSaveDAO m_AutoSaveDAO;
		/// <summary>
		/// Receives a ClientMessage record from AddNewMessageToDatabase and answers the
		/// remaining-quota query made in ProcessPolicy.
		/// </summary>
		private IHistory _history;
    private IAutoAttachmentDAO m_AutoAttachmentDAO;
    /// <summary>
    /// Consulted after regular users in FindMailbox, and before the per-sender policy lookup in the
    /// public DeliverMessageToMailbox.
    /// </summary>
    private INamedUserDAO _namedUserDAO;

    /// <summary>
    /// Pseudo-mailbox name that DeliverMessageToMailbox treats as the communications agent rather
    /// than a user; GetDefaultMailbox returns the same text.
    /// </summary>
    private const string MTA_OUTBOX = "{MTA-OUTBOX}";
    private const string MTA_INBOX = "{MTA-INBOX}";
    /// <summary>
    /// Suffix for the header file written beside a gateway copy, and the suffix passed when
    /// searching the remote-config results queue for job headers.
    /// </summary>
    private const string HDR_FILE_SUFFIX = ".HDR";
    #region Constructor
    /// <summary>
    /// overloaded constructor
    /// </summary>
    public EncoreClientMTA(IMailSettingsDAO mailSettingsDAO, IUserDataDAO userDataDAO, IMailDeliveryFolderDAO mailDeliveryFolderDAO, IAutoSaveDAO autoSaveDAO, IHistory history, IAutoAttachmentDAO autoAttachmentDAO, INamedUserDAO namedUserDAO) :
			base()
		{
			// Only stores the data sources and checks none of them, so a null argument surfaces
			// only when a member first uses it.
			m_MailSettingsDAO = mailSettingsDAO;
			m_UserDataDAO = userDataDAO;
			m_MailDeliveryFolderDAO = mailDeliveryFolderDAO;
			m_AutoSaveDAO = autoSaveDAO;
			_history = history;
      m_AutoAttachmentDAO = autoAttachmentDAO;
      _namedUserDAO = namedUserDAO;
    }
    #endregion

    #region EncoreMTABase overrides

    /// <summary>
    /// overrides
    /// </summary>
    /// <returns></returns>
    public override bool Initialise()
		{
			// No setup is needed here because every dependency arrives through the constructor.
			return true;
		}

		/// <summary>
		/// Return false to block distribution list expansion to this site
		/// </summary>
		/// <param name="sDLRoute"></param>
		/// <param name="MTAMsg"></param>
		/// <param name="bIllegalSender"></param>
		/// <returns></returns>
		public override bool ExpandDistributionList( string sDLRoute, ref EncoreMTABase.Encore_MTA_Message MTAMsg, ref bool bIllegalSender)
		{
			return false;
		}

		/// <summary>
		/// never used
		/// </summary>
		/// <param name="MTAMsg"></param>
		/// <param name="nRouteIdx"></param>
		/// <param name="sRoute"></param>
		/// <param name="sMailbox"></param>
		/// <returns></returns>
		public override bool ProcessInboundMailboxRules( ref EncoreMTABase.Encore_MTA_Message MTAMsg, int nRouteIdx, string sRoute, string sMailbox)
		{
			// The client applies no inbound mailbox rules, so this reports that nothing was done.
			return false;
		}

		/// <summary>
		/// returns false
		/// </summary>
		/// <param name="MTAMsg"></param>
		/// <param name="sRoute"></param>
		/// <param name="sMailbox"></param>
		/// <returns></returns>
		public override bool ProcessOutboundMailboxRules( ref EncoreMTABase.Encore_MTA_Message MTAMsg, string sRoutes, string sMailbox)
		{
			// Outbound mailbox rules are likewise not applied on the client.
			return false;
		}
		#endregion

		#region protected methods
    /// <summary>
    /// returns a single string containing the recipients
    /// </summary>
    /// <param name="MTAMsg"></param>
    /// <returns></returns>
    protected string BuildRecipients(EncoreMTABase.Encore_MTA_Message MTAMsg) {
      // Starts empty so that the first route is taken as is and later routes are joined with ';',
      // e.g. routes a@x and b@y give "a@x;b@y".
      string recipients = string.Empty;
      // Find returns the index of the next tracking item whose STATUS matches the given value, or
      // a negative number when none is left; each loop pass resumes one past the last hit.
      int index = MTAMsg.Find(0, EncoreMTABase.XReceiverTrackingItem.STATUS, string.Empty);
      while(index >= 0) {
        EncoreMTABase.XReceiverTrackingItem receiverTracking = new EncoreMTABase.XReceiverTrackingItem();
        MTAMsg.Get(index, ref receiverTracking);

        // IsNullOrWhiteSpace is tested rather than an index, so a blank first route is replaced by
        // the next route instead of leaving a leading ';'.
        if(string.IsNullOrWhiteSpace(recipients)) {
          recipients = receiverTracking.Route;
        } else {
          recipients = recipients + ";" + receiverTracking.Route;
        }

        _Logger("Mailbox route [" + receiverTracking.Route + "]", 1);
        index = MTAMsg.Find(index + 1, EncoreMTABase.XReceiverTrackingItem.STATUS, string.Empty);
      }
      return recipients;
    }

    /// <summary>
    /// Build a ClientMessage instance from an ESA message
    /// </summary>
    /// <param name="MTAMsg"></param>
    /// <returns></returns>
    private ClientMessage BuildClientMessage(EncoreMTABase.Encore_MTA_Message MTAMsg) {
      // Parses the stored message file with MimeKit to get header data the MTA message does not
      // carry: recipient lists, subject, date and attachment count.
      MimeMessage mimeMessage = MimeMessage.Load(MTAMsg.sMessageFilename);
      // To, Cc and Bcc addresses are merged in that order into one ';'-joined string for the
      // history record.
      List<string> toAddressList = new List<string>(mimeMessage.To.Mailboxes.Select(a => a.Address));
      toAddressList.AddRange(mimeMessage.Cc.Mailboxes.Select(a => a.Address));
      toAddressList.AddRange(mimeMessage.Bcc.Mailboxes.Select(a => a.Address));
      // Stays 0 when the From address belongs to no known user, so history still records the
      // message without an owner.
      int userDataID = 0;
      UserData sender;
      if(m_UserDataDAO.GetUserFromEmailAddress(MTAMsg.FromAddress, out sender)) {
        userDataID = sender.IDUserData;
      }
      ClientMessage clientMessage = new ClientMessage(userDataID, 
        MTAMsg.MessageID, MTAMsg.FromAddress, mimeMessage.Subject, mimeMessage.Date.DateTime, MTAMsg.Size,
        string.Join(";", toAddressList), mimeMessage.Attachments.Count());
      return clientMessage;
    }

    /// <summary>
    /// MessageHistory is Client history
    /// </summary>
    /// <param name="MTAMsg"></param>
    /// <returns></returns>
    public override long AddNewMessageToDatabase(EncoreMTABase.Encore_MTA_Message MTAMsg)
    {
      Ixmeren.TraceLib.Logger.LogEssential("Add Message");
      // Always returns 0; the history entry is written through _history, and no database ID is
      // passed back to the caller.
      long nMessageID = 0;
      _history.AddClientMessage(BuildClientMessage(MTAMsg));
      return nMessageID;
    }

    /// <summary>
		/// Move the messages to the deadletter area on the MTA
		/// </summary>
		/// <returns></returns>
		public override void BadMessageHandler(ref EncoreMTABase.Encore_MTA_Message MTAMsg, string sMessageFile)
		{
      Ixmeren.TraceLib.Logger.LogError("Marking message as bad due to error [" + MTAMsg.ErrorMessage + "]");
      string fileName;
			// The RFC822 copy is removed outright, while the message file itself is kept under a
			// .BAD name for inspection.
			if(File.Exists(MTAMsg.sRFC822Filename)) {
        EncoreMailbag.FileDelete(MTAMsg.sRFC822Filename);
      }

      if(File.Exists(MTAMsg.sMessageFilename)) {
        // Replaces the last four characters, which are assumed to be the extension with its dot,
        // e.g. "ABC123.EML" becomes "ABC123.BAD".
        fileName = MTAMsg.sMessageFilename.Substring( 0, MTAMsg.sMessageFilename.Length - 4) + ".BAD";
        // Any earlier .BAD file of the same name is deleted first so that the move has a free
        // target.
        if(File.Exists(fileName)) {
          EncoreMailbag.FileDelete(fileName);
        }
        EncoreMailbag.FileMove(MTAMsg.sMessageFilename, fileName);
      }
		}

    /// <summary>
    /// Saves the attachments of messages that match the auto save rules
    /// </summary>
    /// <param name="MTAMsg"></param>
    /// <returns></returns>
    protected override bool ProcessAutoSave(ref EncoreMTABase.Encore_MTA_Message MTAMsg) {
      // True means an exception stopped rule processing; finding no matching rule still returns
      // false.
      bool failed = false;
      AutoSaveList list;
      List<string> fileNames = new List<string>();
      // Without the AutoSave licence flag the method does nothing and reports success.
      bool licenced = m_MailSettingsDAO.GetLicence().AutoSave;
      if(licenced) {
        list = m_AutoSaveDAO.GetAutoSaveList(true);
        string from = MTAMsg.FromAddress;
        string subject = MTAMsg.GetDecodedSubject();
        ArrayList receivers = new ArrayList();
        // Collects the routes whose status is STATUS_FOUND, that is the local recipients; only
        // these can match a rule's Recipient.
        int index = BuildXReceiverList(ref MTAMsg, ref receivers, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_FOUND);

        if(index > 0) {
          List<AutoSave> autoSavesList = new List<AutoSave>();
          List<string> recipients = receivers.Cast<string>().ToList();

          // Subject contains the rule subject
          autoSavesList.AddRange(list.FindAll(x =>
            string.Compare(x.FromAddr, from.ToLower(), StringComparison.InvariantCultureIgnoreCase) == 0 
            && recipients.Contains(x.Recipient, StringComparer.InvariantCultureIgnoreCase) &&
            subject.IndexOf(x.Subject, StringComparison.InvariantCultureIgnoreCase) >= 0 && x.SubjectMatchType == SubjectMatching.Contains));

          // Subject matches the rule subject exactly
          autoSavesList.AddRange(list.FindAll(x => 
            string.Compare(x.FromAddr, from.ToLower(), StringComparison.InvariantCultureIgnoreCase) == 0 
            && recipients.Contains(x.Recipient, StringComparer.InvariantCultureIgnoreCase) &&
            subject == x.Subject && x.SubjectMatchType == SubjectMatching.Matches));

          Ixmeren.TraceLib.Logger.LogEssential(string.Format("AutoSave::{0} matches {1} rules", MTAMsg.MessageID, autoSavesList.Count));

          try {
            foreach(AutoSave autoSave in autoSavesList) {
              // Copied into locals so that the impersonation lambda captures plain strings rather
              // than the ref parameter, which a lambda cannot capture.
              string rfc822Filename = MTAMsg.sRFC822Filename;
              string messageID = MTAMsg.MessageID;
              Ixmeren.TraceLib.Logger.LogEssential(string.Format("AutoSave::{0} matches Auto Save rule {1} - saving attachments to {2}", MTAMsg.MessageID, autoSave.IDAutoSave, autoSave.Folder));
              // NewCredentials logon keeps the local identity and uses the stored credentials only
              // for network access, which is what writing to a share needs. When no credentials
              // can be built, the rule is skipped silently and no files are saved.
              if(autoSave.UseNetwork) {
                UserCredentials credentials = NetworkHelper.GetCredentials(m_MailSettingsDAO.GetNetworkCredentials());
                if(credentials != null) {
                  SimpleImpersonation.Impersonation.RunAsUser(credentials, SimpleImpersonation.LogonType.NewCredentials, () => {
                    fileNames = ProcessAutoSave(rfc822Filename, messageID, autoSave);
                    // The command runs only after the save, so it receives this rule's saved file
                    // names; it needs both a non-empty Command and RunCommand set.
                    if(autoSave.Command != string.Empty && autoSave.RunCommand) {
                      ProcessAutoSaveCommand(autoSave, subject, fileNames);
                    }
                  });

                }
              } else {
                fileNames = ProcessAutoSave(rfc822Filename, messageID, autoSave);
                if (autoSave.Command != string.Empty && autoSave.RunCommand) {
                  ProcessAutoSaveCommand(autoSave, subject, fileNames);
                }
              }
              // A rule that does not deliver to the mailbox suppresses local delivery for its
              // recipient. The loop starts at index 0 and then moves only through items not yet
              // processed, overruling every route equal to the rule's Recipient.
              if(!autoSave.DeliverToMailbox) {
                index = 0;
                Ixmeren.TraceLib.Logger.LogEssential("AutoSave::" + MTAMsg.MessageID + " will not be delivered to " + autoSave.Recipient);
                while(index >= 0) {
                  EncoreMTABase.XReceiverTrackingItem xrti = new EncoreMTABase.XReceiverTrackingItem();
                  MTAMsg.Get(index, ref xrti);
                  if(string.Equals(xrti.Route, autoSave.Recipient, StringComparison.InvariantCultureIgnoreCase)) {
                    xrti.Status = EncoreMTABase.XReceiverTrackingItem.STATUS_OVERRULED;   // route was okay but overruled by policy
                    xrti.Processed = true;
                    MTAMsg.Set(index, ref xrti);
                  }
                  index = MTAMsg.Find(index + 1, EncoreMTABase.XReceiverTrackingItem.PROCESSED, "false");  // Cant currently do a route find - just does 'equals' not 'contains'
                }
              }
            }
          }
          catch(Exception ex) {
            // A failure in one rule also stops all later rules, because the try encloses the whole
            // loop.
            Ixmeren.TraceLib.Logger.LogException("EncoreClientMTA::ProcessAutoSave", ex);
            failed = true;
          }
        }
      }
      return failed;
    }

    /// <summary>
    /// Saves the attachments to the defined path and unzips zip files if required.
    /// Returns the saved file names so that the command can work on them if required.
    /// </summary>
    /// <param name="autoSave"></param>
    private List<string> ProcessAutoSave(string rfc822Filename, string messageID, AutoSave autoSave) {
      Ixmeren.TraceLib.Logger.LogEssential("AutoSave folder: " + autoSave.Folder);
      List<string> fileNames = new List<string>();
      // Missing folders, including missing parent folders, are created before any attachment is
      // written.
      DirectoryInfo autoSaveFolder = new DirectoryInfo(autoSave.Folder);
      if(autoSaveFolder.Exists == false) {
        autoSaveFolder.Create();
      }

      // Reads the RFC822 copy of the message, not the stored message file used by
      // BuildClientMessage.
      using(FileStream stream = new FileStream(rfc822Filename, FileMode.Open)) {
        MimeMessage mimeMessage = MimeMessage.Load(stream);

        using(MimeIterator iter = new MimeIterator(mimeMessage)) {
          while(iter.MoveNext()) {
            // MimeIterator walks every entity depth first; only leaf MimeParts that sit inside a
            // Multipart are considered, so a single-part message yields no files.
            var multi = iter.Parent as Multipart;
            var part = iter.Current as MimePart;
            string disposition = string.Empty;

            // Current can be a non-MimePart, making part null, and ContentDisposition can be
            // missing; either null reference is caught and treated as no disposition.
            try {
              disposition = part.ContentDisposition.Disposition;
            } catch(NullReferenceException) {
              disposition = string.Empty;
            }

            if(multi != null && part != null) {
              // A part is saved when it is marked as an attachment, or when it has a file name and
              // is not explicitly inline.
              if(part.IsAttachment || ((!string.IsNullOrEmpty(part.FileName)) && (disposition != "inline"))) {
                // GetFileName strips any directory part of the supplied name, so the file always
                // lands directly in the rule folder.
                string attachmentName = Path.GetFileName(part.FileName);
                string fileName = Path.Combine(autoSave.Folder, attachmentName);
                // With Rename, an existing file is kept and the new one is prefixed with the
                // current tick count, e.g. "report.pdf" becomes "<ticks> - report.pdf". With any
                // other setting, FileMode.Create overwrites the existing file.
                if (autoSave.ExistingFileHandling == ExistingFileHandling.Rename) {
                  if (new FileInfo(fileName).Exists) {
                    string newFileName = string.Format("{0} - {1}", DateTime.Now.Ticks, attachmentName);
                    Ixmeren.TraceLib.Logger.LogDetailed("AutoSave::File " + part.FileName + " from " + messageID + " already exisits in " + autoSave.Folder + " renameing to " + newFileName);
                    fileName = Path.Combine(autoSave.Folder, newFileName);
                  }
                }
                using(FileStream fileStream = new FileStream(fileName, FileMode.Create)) {
                  part.Content.DecodeTo(fileStream);
                }
                // Names are stored already wrapped in quotes so that ProcessAutoSaveCommand can
                // join them with spaces into one argument string.
                fileNames.Add("\"" + fileName + "\"");

                // The saved attachment is opened as a zip whatever its extension; files that are
                // not archives raise InvalidDataException, which is logged, and the loose file
                // stays saved.
                if (autoSave.UnZip) {
                  // extract zip file
                  Ixmeren.TraceLib.Logger.LogEssential("AutoSave::Attempting to extract zip file");
                  try {
                    FileInfo file = new FileInfo(fileName);
                    using (var archive = ZipFile.OpenRead(fileName)) {
                      foreach (var entry in archive.Entries) {
                        // gets the full path to ensure that relative segments are removed.
                        string destinationPath = Path.GetFullPath(Path.Combine(file.DirectoryName, entry.FullName));
                        if (autoSave.ExistingFileHandling == ExistingFileHandling.Rename) {
                          // File already exists - Rename it (add timestamp to filename)
                          if (!string.IsNullOrEmpty(entry.Name)) {
                            if (File.Exists(destinationPath)) {
                              string newFileName = string.Format("{0} - {1}", DateTime.Now.Ticks, entry.Name);
                              Ixmeren.TraceLib.Logger.LogDetailed("AutoSave::File " + entry.FullName + " from " + messageID + " already exisits in " + autoSave.Folder + " renameing to " + newFileName);
                              destinationPath = Path.GetFullPath(Path.Combine(autoSave.Folder, entry.FullName.Replace(entry.Name, newFileName)));
                            }
                          }
                        }
                        // An entry whose resolved path leaves the folder, for example one named
                        // "..\x.txt", is logged and skipped, so extraction never writes outside
                        // the rule folder.
                        if (!IsPathInFolder(file.DirectoryName, destinationPath)) {
                          Ixmeren.TraceLib.Logger.LogError("AutoSave::Skipping zip entry " + entry.FullName + " from " + messageID + " as it lies outside " + autoSave.Folder);
                          continue;
                        }
                        // Create the directory if not present.
                        if (!Directory.Exists(Path.GetDirectoryName(destinationPath))) {
                          Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                        }

                        // Only extract if there is a filename present (ignore folders).
                        if (!string.IsNullOrEmpty(entry.Name)) {
                          // Overwrite is true, so with non-Rename handling an existing extracted
                          // file is replaced.
                          entry.ExtractToFile(destinationPath, true);
                        }
                      }
                    }
                  } catch (InvalidDataException) {
                    Ixmeren.TraceLib.Logger.LogError("AutoSave::Invalid zip archive");
                  } catch (Exception ex) {
                    Ixmeren.TraceLib.Logger.LogException("AutoSave::ExtractZip", ex);
                  }
                }


              }
            }
          }
        }
      }

      return fileNames;
    }

    /// <summary>
    /// Returns true if the full path lies within the given folder.
    /// </summary>
    /// <param name="folder"></param>
    /// <param name="fullPath"></param>
    /// <returns></returns>
    private static bool IsPathInFolder(string folder, string fullPath) {
      // A trailing separator is appended before the prefix test so that a sibling folder sharing
      // the prefix does not count. With folder "C:\Save", the root becomes "C:\Save\", so
      // "C:\SaveOld\a.txt" is rejected while "C:\Save\a.txt" is accepted.
      string root = Path.GetFullPath(folder);
      if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
        root += Path.DirectorySeparatorChar;
      }
      return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Handles running commands on the auto save files defined in ProcessAutoSave.
    /// </summary>
    /// <param name="autoSave"></param>
    /// <param name="subject"></param>
    /// <param name="filenames"></param>
    private void ProcessAutoSaveCommand(AutoSave autoSave, string subject, List<string> filenames) {
      try {
        string commandArguments = autoSave.Arguments;
        // %s becomes the subject in quotes, with inner quotes removed and trailing backslashes
        // trimmed so that none sits right before the closing quote and escapes it. For example,
        // the subject Q3 "final"\ becomes "Q3 final".
        commandArguments = commandArguments.Replace(@"%s", "\"" + (subject ?? string.Empty).Replace("\"", string.Empty).TrimEnd('\\') + "\"");
        // %f becomes the quoted file names separated by spaces, e.g. "C:\Save\a.pdf"
        // "C:\Save\b.pdf"; with no saved files it becomes an empty string.
        commandArguments = commandArguments.Replace(@"%f", string.Join(" ", filenames));
        // Built only for the log lines; the process itself gets Command and Arguments separately.
        string commandLine = autoSave.Command + " - " + commandArguments;
        _Logger("Start processing AutoSave command - " + commandLine, 1);

        ProcessStartInfo procInfo = new ProcessStartInfo();
        procInfo.FileName = autoSave.Command;
        procInfo.Arguments = commandArguments;
        procInfo.UseShellExecute = false;
        procInfo.RedirectStandardOutput = true;

        // The process is started and not waited for, so the finish log marks the launch, not the
        // end of the command.
        Process.Start(procInfo);

        _Logger("Finish processing AutoSave command - " + commandLine, 1);

      } catch(Exception ex) {
        // Any launch failure is logged and swallowed, so a bad command never fails the auto-save
        // or the message.
        TraceLogger.WriteException("EncoreClientMTA::ProcessAutoSaveCommand", ex);
      }
    }

    /// <summary>
    /// returns the Remote Config Pickup Path
    /// </summary>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    private string RemoteConfigPickupPath( string sFilename = "")
		{
			// All three remote-config folders sit under the message pickup base directory:
			// Config\Pickup, Config\Results and Config\Archive.
			string sPath = string.Format(@"{0}\Config\Pickup\", m_MailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir());

			// With a file name, the name is appended to the folder path; with the default "" the
			// bare folder path with its trailing backslash is returned.
			if( sFilename != "")
			{
				AppendDirectorySlash( ref sPath);
				sPath += sFilename;
			}
			return sPath;
		}

		/// <summary>
		/// returns the Remote Config Results Path
		/// </summary>
		/// <param name="sFilename"></param>
		/// <returns></returns>
		private string RemoteConfigResultsPath( string sFilename = "")
		{
			string sPath = string.Format(@"{0}\Config\Results\", m_MailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir());

			if( sFilename != "")
			{
				AppendDirectorySlash( ref sPath);
				sPath += sFilename;
			}
			return sPath;
		}

		/// <summary>
		/// returns the RemoteConfig Archive Path
		/// </summary>
		/// <param name="sFilename"></param>
		/// <returns></returns>
		private string RemoteConfigArchivePath( string sFilename = "")
		{
			string sPath = string.Format(@"{0}\Config\Archive\", m_MailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir());

			if( sFilename != "")
			{
				AppendDirectorySlash( ref sPath);
				sPath += sFilename;
			}
			return sPath;
		}

		/// <summary>
		/// overrides
		/// </summary>
		/// <param name="sRFC822File"></param>
		public override void HandleRemoteConfigMessage( string sRFC822File)
		{
			EncoreMTABase.Encore_MTA._Logger( "Saving remote config updates from [" + sRFC822File + "]", 1);
			// Attachments of the incoming config message are saved into the Pickup folder, where
			// they wait to be applied.
			SaveRemoteConfigMessageAttachments( sRFC822File, RemoteConfigPickupPath(""));
			return;
		}

		/// <summary>
		/// overrides
		/// </summary>
		/// <param name="nMaxJobCount"></param>
		public override void ProcessRemoteConfigurationJobs( long nMaxJobCount)
		{
			ProcessRemoteConfigurationJobResults( nMaxJobCount);
		}

		/// <summary>
		/// implements
		/// </summary>
		/// <param name="nMaxJobCount"></param>
		protected void ProcessRemoteConfigurationJobResults( long nMaxJobCount)
		{
			// Every loop pass handles one locked header file from the Results folder and turns it
			// into a "Remote Config Update" message, or marks it bad.
			string			        sHeaderFileName;
			MTAJobTypes		      tJobType;
			string			        sLockFileName;
			string			        sJobFilename;
			string			        sSubject;
			string			        sRecipientAddress;
			ArrayList		        listAttachments;
			long			          nJobCount;
			bool			          bBadFile;

			if( RemoteConfigResultsPath("") == "")
			{
				EncoreUtils.TraceLogger.WriteLine( 4, "Job Config Results directory path not defined.");
				return;
			}

			if( Directory.Exists( RemoteConfigResultsPath("")) == false)
			{
				EncoreUtils.TraceLogger.WriteLine( 3, "Job Config Results directory path [{0}] not found.", new object[]{RemoteConfigResultsPath("")});
				return;
			}

			// Stops after nMaxJobCount jobs, on a stop request, or when the queue has no more
			// headers, whichever comes first.
			for( nJobCount = 0; nJobCount < nMaxJobCount; nJobCount++)
			{
				if( bStopRequested)
					break;

				sSubject = "";
				sHeaderFileName = "";
				// Returns UNDEFINED when no header with the .HDR suffix is left to lock, which
				// ends the loop.
				tJobType = FindAndLockNextJobInQueue( RemoteConfigResultsPath(""), ref sHeaderFileName, HDR_FILE_SUFFIX);

				if( tJobType == MTAJobTypes.UNDEFINED)
					break;

				sLockFileName = "";
				sJobFilename = "";
				sRecipientAddress = "";
				listAttachments = new ArrayList();

				// Only REMOTE_CONFIG jobs get a lock file name; any other type leaves it empty, so
				// the job is flagged bad but no file is moved or deleted for it.
				if( tJobType == MTAJobTypes.REMOTE_CONFIG)
				{
					sLockFileName = RemoteConfigResultsPath( MTALockFileName( sHeaderFileName));
					EncoreUtils.TraceLogger.WriteLine( 1, "Processing remote config job [{0}]", new object[]{Path.GetFileNameWithoutExtension(sHeaderFileName)});
				}

				bBadFile = sLockFileName == "";

				if( bBadFile == false)
				{
					// The results document shares the header's base name with an .XML extension,
					// e.g. header "JOB42.HDR" pairs with "JOB42.XML".
					sJobFilename = RemoteConfigResultsPath( Path.GetFileNameWithoutExtension( sHeaderFileName)) + ".XML";

					if( File.Exists( sJobFilename) == false)
					{
						EncoreUtils.TraceLogger.WriteLine( 1, "[{0}] not found", new object[]{sJobFilename});
						bBadFile = true;
					}
				}

				if( bBadFile == false)
				{
					listAttachments.Add( sLockFileName);
					listAttachments.Add( sJobFilename);
					sSubject = "Remote Config Update";

					try
					{
						XmlDocument	resultsDoc = new XmlDocument();
						// The lock file is parsed with no resolver, so external DTDs and entities
						// are not fetched; the root's "subject" attribute, when present, replaces
						// the default subject.
						resultsDoc.XmlResolver = null;
						resultsDoc.Load( sLockFileName);
						XmlAttribute	readHandle = resultsDoc.DocumentElement.Attributes["subject"];

						if(readHandle != null)
						{
							sSubject = readHandle.Value;
						}
					}
					catch( Exception e)
					{
						// A lock file that cannot be parsed is still sent, with the default
						// subject.
						TraceLogger.WriteException( "EncoreClientMTA::ProcessRemoteConfigurationJobResults", e);
					}

					// Results are always addressed to this fixed hub postmaster route.
					sRecipientAddress = "postmaster@hub";
					EncoreUtils.TraceLogger.WriteLine( 1, "Preparing message for [{0}]", new object[]{sRecipientAddress});

					if( CreateRemoteConfigMessage( sRecipientAddress, listAttachments, sSubject) == false)
					{
						EncoreUtils.TraceLogger.WriteLine( 1, "Error preparing message for [{0}]", new object[]{sRecipientAddress});
						bBadFile = true;
					}
				}

				// On success both the lock file and the XML are removed. On failure only the lock
				// file is renamed to .BAD, by replacing its last four characters, and the XML
				// stays where it is.
				if( sLockFileName != "")
				{
					if( bBadFile)
					{
						EncoreMailbag.FileMove( sLockFileName, sLockFileName.Substring( 0, sLockFileName.Length - 4) + ".BAD");
					}
					else
					{
						EncoreUtils.TraceLogger.WriteLine( 1, "Removing [{0}]", new object[]{sLockFileName});
						EncoreMailbag.FileDelete( sLockFileName);
						EncoreUtils.TraceLogger.WriteLine( 1, "Removing [{0}]", new object[]{sJobFilename});
						EncoreMailbag.FileDelete( sJobFilename);
					}
				}
			}
			return;
		}
    #endregion

    #region abstract overrides
    /// <summary>
    /// Override
    /// </summary>
    public override string MTAInstanceID
    {
      get
      {
        return "MTA";
      }
    }

    /// <summary>
    /// Override
    /// </summary>
    public override MTAModes MTAMode
    {
      get
      {
        return MTAModes.CLIENT;
      }
    }

    /// <summary>
    /// returns the MTA path plus a given file name
    /// </summary>
    /// <param name="sMTADirectory"></param>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    private string MTAPath(string sMTADirectory, string sFilename)
    {
      // Every queue path resolves to the router message pickup directory; the directory argument
      // is not used.
      string sMTAPath = m_MailSettingsDAO.GetEncoreClientMailRouterMsgPickUpDir();
      AppendDirectorySlash( ref sMTAPath);
      return sMTAPath + sFilename;
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <returns></returns>
    public override string DebugPath()
    {
      return DebugPath("");
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    public override string DebugPath( string sFilename)
    {
      // Only the debug path adds a subfolder, giving the pickup directory, then "Debug\", then the
      // file name.
      return MTAPath("", @"Debug\") + sFilename;
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <returns></returns>
    public override string BadPath()
    {
      return BadPath("");
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    public override string BadPath( string sFilename)
    {
      return MTAPath("", sFilename);
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <returns></returns>
    public override string InboxPath()
		{
			return InboxPath("");
		}

    /// <summary>
    /// overrides
    /// </summary>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    public override string InboxPath( string sFilename)
    {
      return MTAPath("", sFilename);
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <returns></returns>
    public override string OutboxPath()
    {
      return OutboxPath("");
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    public override string OutboxPath( string sFilename)
    {
      return MTAPath("", sFilename);
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <returns></returns>
    public override string QueuePath()
    {
      return QueuePath("");
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    public override string QueuePath( string sFilename)
    {
      return MTAPath("", sFilename);
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <returns></returns>
    public override string TempPath()
    {
      return TempPath("");
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    public override string TempPath( string sFilename)
    {
      return MTAPath("", sFilename);
    }

    /// <summary>
    /// overrides
    /// </summary>
    /// <param name="sRoute"></param>
    /// <param name="sMailbox"></param>
    /// <returns></returns>
    public override MTARouteStatus FindMailbox( string sRoute, bool bRemoteConfig, ref string sMailbox, ref bool bRouteForeign, ref string ixmerenStream)
    {
      // bRemoteConfig, bRouteForeign and ixmerenStream are neither read nor set here, so callers
      // get them back unchanged.
      MTARouteStatus        tRouteStatus =  MTARouteStatus.ROUTE_DEFAULT;

      //First try to find a username with an address assigned to it
      UserData user;
      // Users are tried before named users, so a user wins when both share an address. Without a
      // match the status stays ROUTE_DEFAULT and sMailbox is left unchanged.
      if (m_UserDataDAO.GetUserFromEmailAddress(sRoute, out user)) {
        sMailbox = user.UserName;
        tRouteStatus = MTARouteStatus.ROUTE_FOUND;
      } else {
        ClientNamedUser namedUser;
        if (_namedUserDAO.GetNamedUserFromEmailAddress(sRoute, out namedUser)) {
          sMailbox = namedUser.Username;
          tRouteStatus = MTARouteStatus.ROUTE_FOUND;
        }
      }
      return tRouteStatus;
    }

    /// <summary>
    /// Find a mailbox by route
    /// Returns the user if found, otherwise null
    /// </summary>
    /// <param name="route"></param>
    /// <returns></returns>
    private UserData FindMailbox(string route) {
      // Returns null when no user owns the route, which lets callers use ?. as in the
      // temporary-account check during delivery.
      UserData user = null;
      m_UserDataDAO.GetUserFromEmailAddress(route, out user);
      return user;
    }

    /// <summary>
    /// return the primary route for an email address
    /// </summary>
    /// <param name="sRoute"></param>
    /// <returns></returns>
    public override string FindPrimaryRoute( string sRoute)
    {
      UserData user;
      string sPrimaryRoute = string.Empty;

      // First try to find a username with an address assigned to it
      if (m_UserDataDAO.GetUserFromEmailAddress(sRoute, out user) && user != null) {
        sPrimaryRoute = user.PrimaryEmail;
      }
      return sPrimaryRoute;
    }

    /// <summary>
    /// client side never adds an email address
    /// </summary>
    /// <param name="sAccountID"></param>
    /// <param name="sRoute"></param>
    public override void AddAddressToMailbox( string sAccountID, string sRoute)
    {
      return;
    }

    /// <summary>
    /// Handle a message for an unknown recipient as specified in the filter
    /// </summary>
    /// <param name="sRoute"></param>
    public override void LocalUnknownRouteHandler( ref EncoreMTABase.Encore_MTA_Message MTAMsg, int nRouteIdx)
    {
      // With temporary accounts enabled, an unknown route gets STATUS_UNKNOWN, which
      // ProcessPoliciesAndOutboundFilters treats as an external recipient. Otherwise it gets
      // STATUS_DEFAULT, which ProcessServerJournaling maps to the default user.
      int nTempAccounts = m_MailSettingsDAO.GetTemporaryAccountsEnabled() ? 1 : 0;
      EncoreMTABase.XReceiverTrackingItem	xrti = new EncoreMTABase.XReceiverTrackingItem();

      MTAMsg.Get(nRouteIdx, ref xrti);

      if( nTempAccounts != 0)
      {
        xrti.Status = EncoreMTABase.XReceiverTrackingItem.STATUS_UNKNOWN;
      }
      else
      {
        xrti.Status = EncoreMTABase.XReceiverTrackingItem.STATUS_DEFAULT;
      }
      MTAMsg.Set(nRouteIdx, ref xrti);
      return;
    }

    /// <summary>
    /// return true if a given domain name matches the site local domain name
    /// </summary>
    /// <param name="sRoute"></param>
    /// <returns></returns>
    public override bool IsLocalDomain( string sRoute)
    {
      bool		          bResult = false;
      string		        sNameStr = "";
      int			          nNameIndex;
      string[]	        nameTokens;

      // An empty or blank route is never local; the domain list is compared case-insensitively
      // after trimming.
      sRoute = sRoute.Trim().ToLower();

      if( sRoute != "")
      {
        sNameStr = m_MailSettingsDAO.GetLocalDomainList();
        sNameStr = sNameStr.Trim().ToLower();

        try
        {
          // When no local domain list is configured, the account email address stands in for it;
          // an exception while reading it is ignored and leaves the list empty, so nothing
          // matches.
          if( sNameStr == "")
          {
            sNameStr = m_MailSettingsDAO.GetAccountDetails().EmailAddress;
          }
        }
        catch
        {}

        nameTokens = sNameStr.Split(new Char[] {','});

        for( nNameIndex = 0; nNameIndex < nameTokens.Length; nNameIndex++)
        {
          if( nameTokens[nNameIndex].Trim() != "")
          {
            if( nameTokens[nNameIndex].IndexOf("@") >= 0)
            {
              if( sRoute.EndsWith("." + nameTokens[nNameIndex].Trim(), StringComparison.OrdinalIgnoreCase) == true)
              {
                bResult = true;
                break;
              }
            }
            else
            {
              if( sRoute.EndsWith( nameTokens[nNameIndex].Trim(), StringComparison.OrdinalIgnoreCase) == true)
              {
                bResult = true;
                break;
              }
            }
          }
        }
      }
      return bResult;
    }

    /// <summary>
    /// return outbox mailbox
    /// </summary>
    /// <returns></returns>
    public override string GetDefaultMailbox()
    {
      // The same text as MTA_OUTBOX, so mail delivered to the default mailbox goes to the
      // communications agent in DeliverMessageToMailbox.
      return "{MTA-OUTBOX}";
    }

    /// <summary>
    /// returns AutoMessageTypeEnum
    /// </summary>
    /// <param name="sAccountID"></param>
    /// <returns></returns>
    public override EncoreUtils.AutoMessageTypeEnum GetAutoMessagePreferenceByAccountID(string sAccountID)
    {
      return EncoreUtils.AutoMessageTypeEnum.ENCORE_AUTOMESSAGE_OOO;
    }

    /// <summary>
    /// returns AutoMessageTypeEnum
    /// </summary>
    /// <param name="sRoute"></param>
    /// <returns></returns>
    public override EncoreUtils.AutoMessageTypeEnum GetAutoMessagePreferenceByRoute(string sRoute)
    {
      return EncoreUtils.AutoMessageTypeEnum.ENCORE_AUTOMESSAGE_OOO;
    }

    /// <summary>
    /// Decides whether to ask for delivery and read receipts, then hands the message to the private
    /// overload. Report messages never get receipt requests. A named user's own policy takes
    /// precedence over the policy found for the sender address. A receipt is requested only when
    /// the policy wants it and the message does not already carry its own request header, e.g. an
    /// empty Return-Receipt-To together with RequestDeliveryReceipt gives a delivery status
    /// request.
    /// </summary>
    public override bool DeliverMessageToMailbox(EncoreMTABase.Encore_MTA_Message MTAMsg, string sMailbox, ArrayList listXReceivers)
		{
			bool bRequestMDN = false;
			bool bRequestDSN = false;
			string sMDNReceiver = "";

			if( MTAMsg.Report == false)
			{
				sMDNReceiver = MTAMsg.DispositionNotificationTo.Trim();
				Policy senderPolicy = null;
        ClientNamedUser user = null;
        if(_namedUserDAO.GetNamedUserFromEmailAddress(MTAMsg.XSender, out user)) {
          senderPolicy = m_UserDataDAO.GetPolicyByUniqueID(user.Policy);
        } else {
          senderPolicy = m_UserDataDAO.GetPolicyForSender(MTAMsg.XSender);
        }

        if(senderPolicy == null) {
					_Logger( "User Policy for X-Sender [" + MTAMsg.XSender + "] not found", 1);
				} else	{
					if(senderPolicy.RequestDeliveryReceipt && MTAMsg.ReturnReceiptTo.Trim() == "") {
						bRequestDSN = true;
					}

					if(senderPolicy.RequestReadReceipt && sMDNReceiver == "") {
						bRequestMDN = true;
					}
				}
			}
			return DeliverMessageToMailbox(MTAMsg.sRFC822Filename, MTAMsg.XSender, MTAMsg.GUID.Trim(), MTAMsg.SystemMessage, sMailbox, listXReceivers, bRequestMDN, bRequestDSN, sMDNReceiver, false, false, MTAMsg.IDMessageInSQL);
    }

    /// <summary>
    /// Delivers a message to the communications agent (outbox), to a local user or named user,
    /// or to the gateway the user belongs to.
    /// </summary>
    /// <param name="sMessageFilename"></param>
    /// <param name="sXSender"></param>
    /// <param name="sID"></param>
    /// <param name="systemMessage"></param>
    /// <param name="sMailbox"></param>
    /// <param name="listXReceivers"></param>
    /// <param name="bAddMDNRequest"></param>
    /// <param name="bAddDSNRequest"></param>
    /// <param name="sMDNReceiver"></param>
    /// <param name="idMessage"></param>
    /// <returns></returns>
    private bool DeliverMessageToMailbox(string sMessageFilename, string sXSender, string sID, bool systemMessage, string sMailbox, ArrayList listXReceivers, bool bAddMDNRequest, bool bAddDSNRequest, string sMDNReceiver,
      bool journalMessage = false, bool clientJournaledMessage = false, long idMessage = 0L)
    {
      // Chooses the pickup file for one of three targets, then lets CreateUniqueMessageInstance
      // write the copy. The targets are the communications agent for the outbox, the delivery
      // folder for local users and named users, and a per-gateway folder otherwise.
      sID = sID.Trim();
      string              sMessageFilename2 = "";
      bool                bCopyMessage = false;
      string              sHeaderFilename = "";
      bool                bTemporaryAccount = false;
      bool                autoHold = false;
      List<string>        bccs = new List<string>();
      // Lower-cased and trimmed, the account ID prefixes outbox file names and is also passed on
      // for client journaling.
      string              clientJournalAccount = m_MailSettingsDAO.GetAccountDetails().AccountID.ToLowerInvariant().Trim();

      // client side message delivery
      if( sMailbox == MTA_OUTBOX) {
        bCopyMessage = true;
        if (m_MailSettingsDAO.GetTemporaryAccountsEnabled()) {
          if(FindMailbox(sXSender)?.Temporary == true) {
            bTemporaryAccount = true;
          }
        }
        // Outbox files are named "<account>.<id>.EML", e.g. "site1.{id}.EML"; journal copies get
        // ".JEML" instead, so the agent can tell them apart.
        string fileNameForCommunications = clientJournalAccount + "." + sID + ".EML";
        if (journalMessage) {
          fileNameForCommunications = Path.ChangeExtension(fileNameForCommunications, "JEML");
        }
        sMessageFilename2 = Path.Combine(m_MailSettingsDAO.GetEncoreClientCommsMsgForCommsPickUpDir().Trim(), fileNameForCommunications);

        Logger.LogEssential("Forwarding message to communications agent.");

        // Auto hold needs every one of these: the setting enabled, the licence, a non-temporary
        // sender, a non-journal and non-system message, and a sender policy whose ApproveAutoHold
        // is false.
        if (m_MailSettingsDAO.GetEnableAutoHold()) {
          if (m_MailSettingsDAO.GetLicence().AutoHold) {
            if(!bTemporaryAccount) {
              if (!journalMessage) {
                if (systemMessage == false) {
                  if (m_UserDataDAO.GetPolicyForSender(sXSender) != null) {
                    if (m_UserDataDAO.GetPolicyForSender(sXSender).ApproveAutoHold == false) {
                      autoHold = true;
                    }
                  }
                }
              }
            }
          }
        }
      }
      else {  // delivery to client mailboxes

        bCopyMessage = true;

        UserData user = m_UserDataDAO.GetUser(sMailbox);
        ClientNamedUser namedUser = null;
        _namedUserDAO.GetNamedUser(sMailbox, out namedUser);
        // A user with no gateway, or any mailbox when gateways are unlicensed, is delivered
        // locally as "<mailbox>@<id>.EML". This test comes before the named-user test, so a user
        // without a gateway wins even if a named user shares the name.
        if((user != null && user.IDGateway == 0) || !m_MailSettingsDAO.GetLicence().MailGateways) {
          sMessageFilename2 = m_MailSettingsDAO.GetEncoreClientMailDeliveryMsgPickUpDir().Trim() + "\\";
          sMessageFilename2 = sMessageFilename2 + sMailbox.Trim() + "@" + sID + ".EML";
          Logger.LogEssential("Forward message to user [" + sMailbox + "]");
        } else if(namedUser != null) {
          sMessageFilename2 = m_MailSettingsDAO.GetEncoreClientMailDeliveryMsgPickUpDir().Trim();
          sMessageFilename2 = Path.Combine(sMessageFilename2, sMailbox.Trim() + "@" + sID  + ".EML");
          Logger.LogEssential("Forward message to named user [" + sMailbox + "]");
        } else {
          // Gateway copies go into a folder named after the gateway, created when missing, as
          // "<mailbox>.<id>.EML" with a header file beside them.
          EncoreClientGateway gateway = m_UserDataDAO.GetGatewayByID(user.IDGateway);
          sMessageFilename2 = m_MailSettingsDAO.GetEncoreClientMailGatewayMsgPickUpDir().Trim() + "\\";
          sMessageFilename2 = sMessageFilename2 + gateway.GatewayName.Trim() + "\\";
          try {
            if(!Directory.Exists(sMessageFilename2)) {
              Directory.CreateDirectory(sMessageFilename2);
            }
          } catch(Exception e) {
            Logger.LogException("EncoreClientMTA::DeliverMessageToMailbox1", e);
          }
          sMessageFilename2 = sMessageFilename2 + sMailbox.Trim() + "." + sID  + ".EML";
          sHeaderFilename = sMessageFilename2 + HDR_FILE_SUFFIX;
          FileStream headerStream = null;
          StreamWriter headerWriter = null;
          try {
            // The header file lists the envelope in ASCII: one x-sender line followed by one
            // x-receiver line per receiver. Write errors are logged, and the writer and stream are
            // closed either way.
            headerStream = new FileStream(sHeaderFilename, FileMode.Create, FileAccess.Write);
            headerWriter = new StreamWriter(headerStream, System.Text.Encoding.ASCII);
            headerWriter.WriteLine("x-sender: " + sXSender);
            foreach(string receiver in listXReceivers) {
              headerWriter.WriteLine("x-receiver: " + receiver);
            }
          } catch(Exception e) {
            Logger.LogException("EncoreClientMTA::DeliverMessageToMailbox2", e);
          }
          if(headerWriter != null)
            headerWriter.Close();
          if(headerStream != null)
            headerStream.Close();
          LogOp("Forwarding", "[" + sMessageFilename + "] to [" + gateway.GatewayName.Trim() + "] gateway.");
        }
      }
      // Journal copies are passed with the copy flag cleared, and the SQL message ID is passed as
      // text.
      bool bRes = CreateUniqueMessageInstance( sMessageFilename, sMessageFilename2, sXSender, listXReceivers, bccs, bCopyMessage & !journalMessage,
        false, false, bAddMDNRequest, bAddDSNRequest, sMDNReceiver, idMessage.ToString(), bTemporaryAccount, journalMessage, clientJournalAccount, autoHold, clientJournaledMessage);
      // When the copy fails, the gateway header file is deleted so that no header is left without
      // its message.
      if(!bRes) {
        if(File.Exists(sHeaderFilename)) {
          LogOp("Error", "Failed to forward message; deleting message file " + sHeaderFilename);
          EncoreMailbag.FileDelete(sHeaderFilename);
        }
      }
      return bRes;
    }

    /// <summary>
    /// forward message for unknown recipient to default delivery address
    /// </summary>
    /// <param name="MTAMsg"></param>
    /// <param name="sSubject"></param>
    /// <param name="sMessageBody"></param>
    /// <returns></returns>
    public override bool AutoforwardToDefaultRecipient(EncoreMTABase.Encore_MTA_Message MTAMsg, string sSubject, string sMessageBody)
    {
      bool bRes = false;
      string sXSender = GetPostmasterAddress();
      string sDefaultUser = m_MailSettingsDAO.GetDefaultUserName();

      // Without a configured default user, or when that user has no primary email, nothing is sent
      // and false is returned.
      if(sDefaultUser == "")
      {
        LogOp("Warning", "No default username specified");
      }
      else
      {
        string sAutoMessageToAddr;
        ArrayList	listToAddr = new ArrayList();

        UserData defaultUser = m_UserDataDAO.GetUser(sDefaultUser);
        if (defaultUser != null && defaultUser.PrimaryEmail != String.Empty)
        {
          listToAddr.Add(defaultUser.PrimaryEmail);
        }

        if(listToAddr.Count == 0)
        {
          LogOp("Warning", "No default username specified");
        }
        else
        {
          // The notice is built into a temporary file addressed to the default user's primary
          // email, delivered to that user's mailbox, and the file is deleted afterwards whether
          // delivery succeeded or not.
          sAutoMessageToAddr = BuildAutoMessage(MTAMsg.sRFC822Filename, MTAMsg.HighPriority, sXSender, sSubject, sMessageBody, (string)listToAddr[0], null, null);
          bRes = DeliverMessageToMailbox(sAutoMessageToAddr, sXSender, MTAMsg.GUID.Trim(), false, sDefaultUser, listToAddr, false, false, "");
          EncoreMailbag.FileDelete(sAutoMessageToAddr);
        }
      }
      return bRes;
    }

    /// <summary>
    /// return postmaster address
    /// </summary>
    /// <returns></returns>
    public override string GetPostmasterAddress()
    {
      string sXSender = "";
      ClientDetails adAccount = m_MailSettingsDAO.GetAccountDetails();
      string sPostmaster = m_MailSettingsDAO.GetPostmaster();

      // The configured postmaster user's primary email is used when available; in every other case
      // the bare name "postmaster" is returned.
      if(sPostmaster == "")
      {
        LogOp("Warning", "No postmaster username specified");
      }
      else
      {
        UserData user = m_UserDataDAO.GetUser(sPostmaster);
        if( user == null)
        {
          LogOp("Warning", "No postmaster userdata found");
        }
        else if (user.PrimaryEmail != String.Empty)
        {
          sXSender = m_UserDataDAO.GetUser(sPostmaster).PrimaryEmail;
        }
      }
      if(sXSender == "")
      {
        LogOp("Warning", "Postmaster address not specified");
        sXSender = "postmaster";
      }
      return sXSender;
    }

    /// <summary>
    /// returns the address for remote config
    /// </summary>
    /// <returns></returns>
    protected override string GetRemoteConfigAddress()
    {
      ClientDetails	accountDetails = m_MailSettingsDAO.GetAccountDetails();
      string				sDomainName = "";

      try
      {
        // Reading EmailAddress throws when the account details are null, and the postmaster
        // address is used instead. For example, account address "site@host" gives
        // "remoteconfig.site@host".
        sDomainName = accountDetails.EmailAddress;
      }
      catch
      {
        sDomainName = GetPostmasterAddress();
      }

      return string.Format("{0}.{1}", "remoteconfig", sDomainName);
    }

    /// <summary>
    /// Marks every route with STATUS_UNKNOWN as processed and sends one non-delivery report to the
    /// return path listing those routes and the filters involved. Exceptions are stored in
    /// ErrorMessage rather than returned.
    /// </summary>
    private void RejectMessageWithOutboundFilters(EncoreMTABase.Encore_MTA_Message MTAMsg, RecipientFilter recipientFilter) {
      try {

        int	nRouteIndex = MTAMsg.Find(0, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_UNKNOWN);
        if(nRouteIndex >= 0) {
          List<string>	rejectedRecipients = new List<string>();

          while(nRouteIndex >= 0) {
            EncoreMTABase.XReceiverTrackingItem		xrti = new EncoreMTABase.XReceiverTrackingItem();
            MTAMsg.Get(nRouteIndex, ref xrti);

            // NDR has been sent - this route has been processed
            xrti.Processed = true;
            MTAMsg.Set(nRouteIndex, ref xrti);
            rejectedRecipients.Add(xrti.Route);
            nRouteIndex = MTAMsg.Find(nRouteIndex + 1, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_UNKNOWN);
          }
          string	sReport = "\n";
          sReport += "This is an automatically generated Delivery Status Notification.\n\n";
          sReport += "Information:\n\n";
          sReport += "Subject: " + DecodeSubject(MTAMsg.Subject) + "\n";
          sReport += "Sent: " + MTAMsg.Date + "\n";

          // The size is shown in kB with two decimals, e.g. 2560 bytes gives "2.50kB".
          sReport += string.Format("Size: {0:N2}kB\n\n", MTAMsg.Size / (double)1024);
          sReport += "Delivery to the following recipient(s) failed.\n\n";
          foreach(string recipient in rejectedRecipients) {
            sReport += string.Format("{0}\n", recipient);
          }
          sReport += "\n";
          sReport += "Due to the following filter(s):\n";
          foreach(KeyValuePair<string, OutboundFilter> pair in recipientFilter) {
            string recipient = pair.Key;
            OutboundFilter filter = pair.Value;
            // Filters flagged IgnoringSizeLimit are left out. An allowed filter is listed only for
            // its size limit, while a blocking filter names the recipient and its filter value,
            // with "*" when that value is empty.
            if(!filter.IgnoringSizeLimit) {
              if(filter.Allowed) {
                if(filter.EnableSizeLimit) {
                  sReport += string.Format("{0} does not allow messages above {1:N2}kB\n", filter.EmailValue, filter.SizeLimit);
                }

              } else {
                string filterText = filter.EmailValue;
                if(filterText == string.Empty) {
                  filterText = "*";
                }
                sReport += string.Format("{0} is blocked by {1}\n", recipient, filterText);
              }
            }
          }
          CreateNDR(MTAMsg.GetReturnPath(), MTAMsg.Subject, new ArrayList(), string.Empty, sReport, String.Empty, MTAMsg.Date, null);
        }
      } catch(Exception e) {
        TraceLogger.WriteException("EncoreClientMTA::RejectMessageWithOutboundFilters", e);
        MTAMsg.ErrorMessage = FormatException(e);
      }
    }

    /// <summary>
    /// returns the length of a file
    /// </summary>
    /// <param name="sFilename"></param>
    /// <returns></returns>
    private long GetFileLength(string sFilename) {
      long length = 0;
      try {
        // Any error, such as a missing file, yields 0, which never exceeds a size limit.
        FileInfo fileInfo = new FileInfo(sFilename);
        length = fileInfo.Length;
      } catch {
        // do nothing
      }

      return length;
    }

    /// <summary>
    /// check the policy 
    /// </summary>
    /// <param name="mtaMSG"></param>
    /// <param name="policy"></param>
    /// <param name="blockedByPolicy"></param>
    /// <param name="policyReason"></param>
    /// <returns></returns>
    private bool ProcessPolicy(ref EncoreMTABase.Encore_MTA_Message mtaMSG, out Policy policy, out bool blockedByPolicy, out string policyReason) {

      // The return value flags only an exception; a policy block is reported through
      // blockedByPolicy and policyReason. The checks run in order and the first block stops the
      // later ones. A sender without a policy is never blocked.
      bool failed = false;
      policy = null;
      policyReason = string.Empty;
      blockedByPolicy = false;
      try {

        policy = m_UserDataDAO.GetPolicyForSender(mtaMSG.XSender);

        if(policy != null) {

          if(!policy.ExternalEmailAllowed) {
            blockedByPolicy = true;
            policyReason = "User Policy does not allow email to be sent externally";
          }

          if(!blockedByPolicy) {
            if(policy.LimitEmailSize) {
              // Sizes are whole kilobytes by integer division. With a 1024 kB limit, a
              // 1,049,600-byte file gives 1025 and is blocked, while a 1,048,575-byte file gives
              // 1023 and passes.
              if(GetFileLength(mtaMSG.sRFC822Filename) / 1024 > policy.LimitEmailSizeValue) {
                blockedByPolicy = true;
                policyReason = string.Format("User Policy does not allow email over {0} kB to be sent externally", policy.LimitEmailSizeValue);
              }
            }
          }

          if(!blockedByPolicy) {
            using(Chilkat.Email email = new Chilkat.Email()) {
              email.LoadEml(mtaMSG.sMessageFilename);

              if(!policy.AllowAttachments) {
                if(email.NumAttachments > 0 || email.NumAttachedMessages > 0) {
                  blockedByPolicy = true;
                  policyReason = "User Policy does not allow emails with attachments to be sent externally";
                }
              }

              if(!blockedByPolicy) {
                // The per-attachment limit covers both file attachments and attached messages. The
                // total-size limit is checked only when the per-attachment limit is off.
                if(policy.LimitAttachmentSize) {
                  for(int i = 0; i < email.NumAttachments; i++) {
                    if(email.GetAttachmentSize(i) / 1024 > policy.LimitAttachmentSizeValue) {
                      blockedByPolicy = true;
                      break;
                    }
                  }
                  if(!blockedByPolicy) {
                    for(int i = 0; i < email.NumAttachedMessages; i++) {
                      string filename = email.GetAttachedMessageFilename(i);
                      Chilkat.Email attachment = email.GetAttachedMessage(i);
                      if(attachment.Size / 1024 > policy.LimitAttachmentSizeValue) {
                        blockedByPolicy = true;
                        break;
                      }
                    }
                  }
                  if(blockedByPolicy) {
                    policyReason = string.Format("User Policy does not allow emails with attachments over {0} kB to be sent externally", policy.LimitAttachmentSizeValue);
                  }
                } else if(policy.LimitTotalAttachmentsSize) {
                  int totalAttachmentsSize = 0;
                  for(int i = 0; i < email.NumAttachments; i++) {
                    totalAttachmentsSize += email.GetAttachmentSize(i);
                  }
                  for(int i = 0; i < email.NumAttachedMessages; i++) {
                    string filename = email.GetAttachedMessageFilename(i);
                    Chilkat.Email attachment = email.GetAttachedMessage(i);
                    totalAttachmentsSize += attachment.Size;
                  }
                  if(totalAttachmentsSize / 1024 > policy.LimitTotalAttachmentsSizeValue) {
                    blockedByPolicy = true;
                  }
                  if(blockedByPolicy) {
                    policyReason = string.Format("User Policy does not allow emails with total attachments of size over {0} kB to be sent externally", policy.LimitTotalAttachmentsSizeValue);
                  }
                }
              }
            }
          }

          // The quota is checked only for senders who are known users. GetRemainingQuota receives
          // the messages value or the size value to match the limit type, and a result of 0 blocks
          // the message.
          if (!blockedByPolicy && policy.EnableQuota) {
            UserData user;
            if (m_UserDataDAO.GetUserFromEmailAddress(mtaMSG.XSender, out user)) {
              long messageCount = _history.GetRemainingQuota(user.IDUserData, policy.QuotaLimit, policy.QuotaPeriod, policy.QuotaLimit == QuotaLimitType.Messages ? policy.QuotaMessagesValue : policy.QuotaSizeValue);
              if (messageCount == 0) {
                blockedByPolicy = true;
                string quotaPeriod = policy.QuotaPeriod.ToString().ToLowerInvariant();
                if (policy.QuotaLimit == QuotaLimitType.Messages) {
                  policyReason = string.Format("User Policy Quota does not allow sending of more than {0} messages {1}.", policy.QuotaMessagesValue, quotaPeriod);
                } else {
                  policyReason = string.Format("User Policy Quota does not allow sending of more than {0}MB of messages {1}.", policy.QuotaSizeValue, quotaPeriod);
                }
                policyReason += " " + GetResetPeriod(policy.QuotaPeriod);
              }
            }
          }
        }
      }
      catch(Exception e) {
        Ixmeren.TraceLib.Logger.LogException("ProcessPolicy", e);
        mtaMSG.ErrorMessage = FormatException(e);
        failed = true;
      }
      return failed;
    }

    /// <summary>
    /// Returns a message describing when the quota is reset.
    /// </summary>
    /// <param name="quotaPeriod"></param>
    /// <returns></returns>
    public string GetResetPeriod(QuotaPeriodType quotaPeriod) {
      string message = string.Empty;
      // Any period other than Weekly is described as a monthly reset.
      if(quotaPeriod == QuotaPeriodType.Weekly) {
        message = "Quota is reset at 00:00 every Sunday.";
      }
      else {
        message = "Quota is reset at 00:00 on the 1st of every month.";
      }
      return message;
    }

        /// <summary>
        /// Checks the recipients against the outbound filters
        /// </summary>
        /// <param name="mtaMSG"></param>
        /// <param name="recipients"></param>
        /// <param name="deliveryInstructions"></param>
        /// <returns></returns>
        private bool ProcessOutboundFilters(ref EncoreMTABase.Encore_MTA_Message mtaMSG, string[] recipients, out ClientDeliveryInstructions deliveryInstructions)
        {

      bool failed = false;
      try {
        // All external recipients are checked in one call as a ';'-joined string, together with
        // the message size cast to int.
        deliveryInstructions = m_UserDataDAO.AreRecipientsAllowed(String.Join(";", recipients), (int)mtaMSG.Size);


        if(deliveryInstructions.Deliver) {
          if(deliveryInstructions.MatchingRecipients.Count > 0) {
            Logger.LogEssential("Some Matching Outbound Filters");
          } else {
            Logger.LogEssential("No Matching Outbound Filters");
          }
        }
      } catch(Exception e) {
        Logger.LogException("ProcessOutboundFilters", e);
        mtaMSG.ErrorMessage = FormatException(e);
        failed = true;
        deliveryInstructions = null;
      }
      return failed;
    }

    /// <summary>
    /// Checks the policy and filter of the sending user.
    /// Policy is checked first followed by outbound filter.
    /// </summary>
    /// <param name="mtaMSG"></param>
    /// <returns></returns>
    protected override bool ProcessPoliciesAndOutboundFilters(ref EncoreMTABase.Encore_MTA_Message mtaMSG) {
      // The return value flags only an exception or a failed policy rejection. A message rejected
      // by filters, and any message that passes, still gets a history entry through
      // AddNewMessageToDatabase.
      bool failed = false;
      try {
        ArrayList recipients = new ArrayList();

        //find recipients to send to (i.e external recipients)
        if(BuildXReceiverList(ref mtaMSG, ref recipients, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_UNKNOWN) > 0) {

          //Check policy for sender of message
          Policy policy;
          bool blockedByPolicy;
          string policyReason;
            failed = ProcessPolicy(ref mtaMSG, out policy, out blockedByPolicy, out policyReason);
            if(!failed) {
              // Without a sender policy the outbound filters are not consulted either.
              if(policy != null) {
                ClientDeliveryInstructions deliveryInstructions;
                failed = ProcessOutboundFilters(ref mtaMSG, (string[])recipients.ToArray(typeof(string)), out deliveryInstructions);

                if (!failed) {
                //If the message is blocked by a policy check for overriding outbound filters,
                //and override if anything is allowed
                bool deliveryDecision = blockedByPolicy;
                bool blockedBecauseOfPolicy = deliveryInstructions.Deliver == false;
                // A policy block is lifted only when the filters allow delivery, at least one
                // filter matches, and every matching filter has OverridePolicy while the policy
                // has AllowOverriding. For example, two matching filters where one cannot override
                // keep the block, and no matching filter keeps it too.
                if (blockedByPolicy == true && deliveryInstructions.Deliver == true) {
                  bool enabled = deliveryInstructions.MatchingRecipients.Any();
                  foreach (KeyValuePair<string, OutboundFilter> pair in deliveryInstructions.MatchingRecipients) {
                    if (pair.Value.OverridePolicy == true && policy.AllowOverriding == true) {
                      enabled &= true;
                      Ixmeren.TraceLib.Logger.LogEssential(policy.PolicyName + " for " + mtaMSG.XSender + " with recipient " + pair.Value.EmailValue + " - OVERRIDDEN");
                    } else {
                      enabled = false;
                      Ixmeren.TraceLib.Logger.LogEssential(policy.PolicyName + " for " + mtaMSG.XSender + " with recipient " + pair.Value.EmailValue + " - BLOCKED");
                    }
                  }
                  //If any of the filters do not allow overriding then the message will be blocked
                  if (enabled == true) {
                    Ixmeren.TraceLib.Logger.LogEssential("Message allowed");
                    deliveryDecision = false;
                  } else {
                    Ixmeren.TraceLib.Logger.LogEssential("Message blocked");
                  }
                }

                // Each rejection also needs its licence: UserPolicies for a policy rejection,
                // OutboundFilters for a filter rejection. A policy rejection takes precedence over
                // a filter rejection.
                if (deliveryDecision == true && m_MailSettingsDAO.GetLicence().UserPolicies) {
                  Ixmeren.TraceLib.Logger.LogEssential("Rejecting message from " + mtaMSG.XSender + " with policy " + policy.PolicyName + " [" + policyReason + "]");
                  failed = RejectMessageWithPolicyRestriction(mtaMSG, policyReason);
                } else if (blockedBecauseOfPolicy == true && m_MailSettingsDAO.GetLicence().OutboundFilters) {
                  Ixmeren.TraceLib.Logger.LogEssential("Rejecting message from " + mtaMSG.XSender + " due to Outbound Filters");
                  RejectMessageWithOutboundFilters(mtaMSG, deliveryInstructions.MatchingRecipients);
                }
              }
            }
          }
          if (!failed) {
            AddNewMessageToDatabase(mtaMSG);
          }
        } else {
          Logger.LogEssential("No external recipients specified");
        }
      } catch(Exception e) {
        Logger.LogException("ProcessPoliciesAndOutboundFilters", e);
        mtaMSG.ErrorMessage = FormatException(e);
        failed = true;
      }
      return failed;
    }

    /// <summary>
    /// rejects message if checking policy fails
    /// </summary>
    /// <param name="MTAMsg"></param>
    /// <param name="sReason"></param>
    /// <returns></returns>
    private bool RejectMessageWithPolicyRestriction( EncoreMTABase.Encore_MTA_Message MTAMsg, string sReason)
		{
			bool		bFailed = false;

			try
			{
				// Same route handling as the filter rejection, but the policy reason goes into the
				// report's reason field and no filter details are listed.
				int	        nRouteIndex = MTAMsg.Find( 0, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_UNKNOWN);
				if(nRouteIndex >= 0)
				{
					List<string>	      rejectedRecipients = new List<string>();

					while( nRouteIndex >= 0)
					{
						EncoreMTABase.XReceiverTrackingItem		xrti = new EncoreMTABase.XReceiverTrackingItem();
						MTAMsg.Get( nRouteIndex, ref xrti);

						// NDR has been sent - this route has been processed
						xrti.Processed = true;
						MTAMsg.Set( nRouteIndex, ref xrti);
            rejectedRecipients.Add(xrti.Route);
						nRouteIndex = MTAMsg.Find( nRouteIndex + 1, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_UNKNOWN);
					}
					string	sReport = "\n";
					sReport += "This is an automatically generated Delivery Status Notification.\n\n";
					sReport += "Information:\n\n";
					sReport += "Subject: " + DecodeSubject( MTAMsg.Subject) + "\n";
					sReport += "Sent: " + MTAMsg.Date + "\n";
					sReport += string.Format("Size: {0:N2}kB\n\n", MTAMsg.Size / (double)1024);
					sReport += "Delivery to the following recipient(s) failed.\n\n";
          foreach(string recipient in rejectedRecipients)
          {
            sReport += string.Format("{0}\n", recipient);
          }
					CreateNDR( MTAMsg.GetReturnPath(), MTAMsg.Subject, new ArrayList(), sReason, sReport, string.Empty, MTAMsg.Date, null);
				}
			}
			catch( Exception e)
			{
				TraceLogger.WriteException( "EncoreClientMTA::RejectMessageWithPolicyRestriction", e);
				MTAMsg.ErrorMessage = FormatException(e);
				bFailed = true;
			}
			return bFailed;
		}

    /// <summary>
    /// nothing to do
    /// </summary>
    /// <param name="MTAMsg"></param>
    /// <returns></returns>
    
   public override bool CreateXReceiverHeadersFromLocalP2Headers(ref EncoreMTABase.Encore_MTA_Message MTAMsg)
    {
      return false;
    }

    /// <summary>
    /// client can't be mvg
    /// </summary>
    /// <param name="MTAMsg"></param>
    /// <returns></returns>
    public override bool MVGPostmasterMessageHandler(ref EncoreMTABase.Encore_MTA_Message MTAMsg)
    {
      // Client side MTA cannot be P2
      return false;
    }

    /// <summary>
    /// do nothing
    /// </summary>
    /// <param name="strFile"></param>
    protected override void AddToMTAInboxQueue(string strFile)
    {
      return;
    }

    /// <summary>
    /// do nothing
    /// </summary>
    /// <param name="strFile"></param>
    protected override void AddToMTAOutboxQueue(string strFile)
    {
      return;
    }

    protected override bool ProcessJournaling(ref EncoreMTABase.Encore_MTA_Message mtaMSG) {
      // The non-short-circuit & makes both journaling passes run for every message; both return
      // false in all cases.
      return ProcessServerJournaling(ref mtaMSG) & ProcessClientJournaling(ref mtaMSG);
    }

    /// <summary>
    /// Journals a message only when its sender and every collected recipient resolve to local
    /// mailboxes. The copy goes to the communications agent as a journal (.JEML) message.
    /// </summary>
    private bool ProcessServerJournaling(ref EncoreMTABase.Encore_MTA_Message mtaMSG)
        {

      bool failed = false;
      if(m_MailSettingsDAO.GetJournalingEnabled() && m_MailSettingsDAO.GetLicence().Journaling) {
              if(!mtaMSG.SystemMessage)
              {
                  string sMailbox = "";
          bool bRouteForeign = false;
          string ixmerenStream = string.Empty;
                  if(FindMailbox(mtaMSG.FromAddress, false, ref sMailbox, ref bRouteForeign, ref ixmerenStream) == MTARouteStatus.ROUTE_FOUND)
                  {
                      ArrayList journalRouteFoundReceivers = new ArrayList();
                      BuildXReceiverList(ref mtaMSG, ref journalRouteFoundReceivers, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_FOUND);

                      ArrayList journalRouteDefaultReceivers = new ArrayList();
                      // Recipients left with STATUS_DEFAULT are represented by the default user's
                      // primary email, so they count as local in the check below.
                      if(BuildXReceiverList(ref mtaMSG, ref journalRouteDefaultReceivers, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_DEFAULT) > 0)
                      {
                          string sDefaultEmail = m_MailSettingsDAO.GetDefaultUserName();
                          if(sDefaultEmail != "")
                          {
                              UserData defaultUserData = m_UserDataDAO.GetUser(sDefaultEmail);

                              if(defaultUserData != null && defaultUserData.PrimaryEmail != String.Empty)
                              {
                                  journalRouteFoundReceivers.Add(defaultUserData.PrimaryEmail);
                              }
                          }
                          else
                          {
                              Logger.LogError("[ProcessJournaling] No default username specified");
                          }
                      }

                      if(journalRouteFoundReceivers.Count > 0)
                      {
            int			nTotalLocalRecipients = 0;
                          foreach(string sRoute in journalRouteFoundReceivers.Cast<string>())
                          {
                              string	sRecipientMailbox = "";
                              bool	bRecipientRouteForeign = false;
                ixmerenStream = string.Empty;
                              if(FindMailbox(sRoute, false, ref sRecipientMailbox, ref bRecipientRouteForeign, ref ixmerenStream) == MTARouteStatus.ROUTE_FOUND)
                              {
                                  ++nTotalLocalRecipients;

                                  Logger.LogEssential(sRoute);
                              }
                          }
                          // One non-local route blocks the journal copy, e.g. 2 of 3 local routes
                          // means nothing is journaled.
                          if(journalRouteFoundReceivers.Count == nTotalLocalRecipients)
                          {
                              DeliverMessageToMailbox(mtaMSG.sRFC822Filename, mtaMSG.XSender, mtaMSG.GUID.Trim(), false, MTA_OUTBOX, journalRouteFoundReceivers, false, false, "", true, false);
                          }
                      }
                  }
              }
      }
      return failed;
        }

    /// <summary>
    /// Sends a copy to the client journaling account's mailbox unless the sender or any found
    /// recipient is that account or appears in the exclusion list.
    /// </summary>
    private bool ProcessClientJournaling(ref EncoreMTABase.Encore_MTA_Message mtaMSG) {
      bool failed = false;
      if(m_MailSettingsDAO.GetClientJournalingEnabled() && m_MailSettingsDAO.GetLicence().Journaling) {
        if(!mtaMSG.SystemMessage) {
          string clientJournalingAccount = m_MailSettingsDAO.GetClientJournalingAccount();
          UserData user = m_UserDataDAO.GetUser(clientJournalingAccount);
          string exclusionList = m_MailSettingsDAO.GetClientJournalingExclusions();

          if(user != null) {
            //if journaling itself is enabled check if any of the senders/recipients match
            if(user.Emails.Contains(mtaMSG.FromAddress, StringComparer.OrdinalIgnoreCase) == false) {
              if(exclusionList.IndexOf(mtaMSG.FromAddress, StringComparison.OrdinalIgnoreCase) < 0) {
                Logger.LogEssential("Client journaling did not match sender " + mtaMSG.FromAddress + " against " + clientJournalingAccount);
                ArrayList recipients = new ArrayList();
                BuildXReceiverList(ref mtaMSG, ref recipients, EncoreMTABase.XReceiverTrackingItem.STATUS, EncoreMTABase.XReceiverTrackingItem.STATUS_FOUND);

                if(recipients.Count > 0) {
                  IEnumerable<string> recipientsConverted = recipients.Cast<string>();
                  bool journal = true;
                  // The first recipient that is the journaling account, or that is excluded,
                  // cancels the copy for the whole message.
                  foreach(string recipient in recipientsConverted) {
                    if(user.Emails.Contains(recipient, StringComparer.OrdinalIgnoreCase) || exclusionList.IndexOf(recipient, StringComparison.OrdinalIgnoreCase) >= 0) {
                      Logger.LogEssential("Client journaling matched recipient " + recipient + " against " + clientJournalingAccount);
                      journal = false;
                      break;
                    }
                  }
                  //No match to exclusions so send a copy to client journaling account
                  if(journal == true) {
                    Logger.LogEssential("journaling message '" + mtaMSG.Subject + "' to " + clientJournalingAccount);
                    // Addressed to the account's primary email and flagged as a client-journaled
                    // copy, not as a journal message, so it is delivered like any other mailbox
                    // copy.
                    DeliverMessageToMailbox(mtaMSG.sRFC822Filename, mtaMSG.XSender, mtaMSG.GUID.Trim(), false, clientJournalingAccount, new ArrayList { user.PrimaryEmail },
                      false, false, string.Empty, false, true);
                  }
                }
              } else {
                Logger.LogEssential("Sender '" + mtaMSG.Sender + "' matched client journaling exclusion.  Not journaling message '" + mtaMSG.Subject + "'");
              }
            } else {
              Logger.LogEssential("Client journaling matched sender " + mtaMSG.XSender + " against " + clientJournalingAccount);
            }
          } else {
            if(string.IsNullOrEmpty(clientJournalingAccount)) {
              Logger.LogError("Client journaling enabled but recipient not set");
            } else {
              Logger.LogError("Client journaling account: " + clientJournalingAccount + " cannot be found");
            }
          }
        }
      }
      return failed;
    }
    #endregion
  }
}
