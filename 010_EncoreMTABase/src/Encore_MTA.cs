/*
 * Runs an abstract mail transfer agent as a background polling thread. Each round takes message
 * (.EML) and delivery-status request (.DSN) job files from the inbox folder, locks each one by
 * renaming it with the instance ID, and drives it through a fixed pipeline of stages. A message's
 * recipients live in an X-Receiver tracking list held by Encore_MTA_Message. Each stage finds
 * entries by field and value, changes their status or processed flag, and saves the list, so a job
 * that stops partway can resume from the saved tracking file. Subclasses supply storage, route
 * lookups, delivery and folder paths through the abstract members. A pipeline stage that returns
 * true has failed: later stages are skipped and the message goes to BadMessageHandler.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using EncoreUtils;
using System.Linq;
using Ixmeren.TraceLib;
using EncoreCodec;
using Chilkat;
using MimeKit;
using System.Xml.Serialization;
using EncoreClientLibrary.Classes;
using System.Runtime.Serialization.Formatters.Binary;
using EmailValidation;
using System.Linq.Expressions;

namespace EncoreMTABase
{
  /// <summary>
  /// Base class for a polling MTA. A subclass must implement the abstract lookups, paths and
  /// delivery calls; then Start runs Process on a background thread and Stop ends it. Stage methods
  /// follow one convention: they return false to let the next stage run, and return true with
  /// MTAMsg.ErrorMessage set to mark the message bad.
  /// </summary>
  public abstract class Encore_MTA
  {
    #region Constants

    /// <summary>
    /// Prefix for the subject of an auto-copy. CreateAutoMessages puts it in front of the original
    /// subject, so a subject S becomes "AUTO-COPY: S".
    /// </summary>
    public const string AUTOCOPY_SUBJECT = "AUTO-COPY: ";
    public const string AUTOCOPY_MESSAGE_BODY = "This message has been automatically copied for your attention";

    /// <summary>
    /// Prefix for the subject of an auto-forward, added in CreateAutoMessages. The body constant
    /// below gets " on behalf of:" and the forwarding routes appended when the tracking entry
    /// carries address parameters, or a plain "." when it has none.
    /// </summary>
    public const string AUTOFORWARD_SUBJECT = "AUTO-FW: ";
    public const string AUTOFORWARD_MESSAGE_BODY = "This message has been automatically forwarded for your attention";

    /// <summary>
    /// Reject notifications are always sent in the new wrapped style, whatever the account's
    /// auto-message preference, because CreateAutoMessages checks for this status explicitly.
    /// </summary>
    public const string REJECTNOTIFICATION_SUBJECT = "AUTO-FW due to account restrictions: ";
    public const string REJECTNOTIFICATION_MESSAGE_BODY = "This message has been automatically forwarded for your attention as it was rejected due to account restrictions";

    public const string DEFAULTRX_SUBJECT = "UNKNOWN-RX: ";
    /// <summary>
    /// The "\\n" sequences are the literal two characters backslash and n, not newlines.
    /// BuildAutoMessage splits bodies on exactly that text, so each marker becomes a line break in
    /// the generated message.
    /// </summary>
    public const string DEFAULTRX_MESSAGE_BODY = "This message has been automatically forwarded for your attention.\\n\\nThe following recipients could not be found:\\n\\n";

    /// <summary>
    /// Value written to the x-gtmailplus-sys header of messages built by CreateRemoteConfigMessage.
    /// </summary>
    public const string REMOTE_CONFIG_USER = "remoteconfig";
    
    /// <summary>
    /// Pause between polling rounds in Process. It is also the pause between database insert
    /// attempts in ProcessMessage.
    /// </summary>
    private const long MTA_SCAN_DELAY = (1000); /* milliseconds */
    /// <summary>
    /// Wait used instead of MTA_SCAN_DELAY after a round throws. This keeps a persistent fault from
    /// spinning the loop once a second.
    /// </summary>
    private const long MTA_SCAN_LONG_DELAY = (60000); /* milliseconds */

    private const long MAX_SCAN_IIS_MESSAGE_COUNT = (500);
    /// <summary>
    /// Upper bound on jobs taken from the inbox in one ProcessQueue call. Each attempt, including
    /// one that locks nothing, uses up one of these.
    /// </summary>
    private const long MAX_SCAN_QUEUE_MESSAGE_COUNT = (500);
    /// <summary>
    /// Passed as the job limit to ProcessRemoteConfigurationJobs at the start of every initialised
    /// round.
    /// </summary>
    private const long MAX_SCAN_REMOTE_CONFIG_JOB_COUNT = (100);

    /// <summary>
    /// Shared by two loops: the rename attempts in LockJob and the database insert attempts in
    /// ProcessMessage. Both try three times.
    /// </summary>
    private const int MAX_LOCK_RETRIES = (3); /* count */

    protected const string INI_FILE_SUFFIX = ".INI";
    protected const string EML_FILE_SUFFIX = ".EML";
    protected const string MSG_FILE_SUFFIX = ".MSG";
    /// <summary>
    /// Files are written under this extra suffix and then renamed to their final name. The queue
    /// scan filters on the final extension, so it never picks up a half-written file.
    /// </summary>
    protected const string BUILD_FILE_SUFFIX = ".$$$";
    /// <summary>
    /// Extension of delivery-status request files. ProcessQueue looks for these only when no .EML
    /// candidate exists.
    /// </summary>
    protected const string DSN_FILE_SUFFIX = ".DSN";
    protected const string REMOTE_CONFIG_RCP_SUFFIX = ".RCP";
    /// <summary>
    /// Remote-config header files. FindAndLockNextJobInQueue treats them as jobs only when the
    /// caller asks for this suffix.
    /// </summary>
    protected const string REMOTE_CONFIG_HDR_SUFFIX = ".HDR";
    /// <summary>
    /// Also used as the suffix of a message's tracking file in the queue folder (see
    /// MTATrackingFileName).
    /// </summary>
    protected const string REMOTE_CONFIG_XML_SUFFIX = ".XML";
  #endregion
    #region Declarations

    /// <summary>
    /// Thread running Process. It is created by Start and is never joined; Stop waits on the
    /// processing flag instead.
    /// </summary>
    System.Threading.Thread m_threadMTA;
    /// <summary>
    /// Lock object that guards m_bProcessing and m_bStopRequested. Those flags are written by the
    /// caller of Stop and read by the polling thread.
    /// </summary>
    object m_objectLock;
    bool m_bProcessing;
    bool m_bStopRequested;
    bool m_bDebug;

    /* Job status types */
    public enum MTAJobTypes
    {
      /// <summary>
      /// Returned by FindAndLockNextJobInQueue when the folder holds no file with the requested
      /// suffix or cannot be read. ProcessQueue then tries the next suffix or ends the round.
      /// </summary>
      UNDEFINED = 0,
      /// <summary>
      /// A candidate file existed but was not locked. ProcessQueue does nothing for it and moves on
      /// to its next iteration.
      /// </summary>
      NONE = 1,
      IPM = 2,
      DSN = 3,
      REMOTE_CONFIG = 4
    }
    /// <summary>
    /// Outcomes of LockJob and UnlockJob. Only JOB_STATUS_OK lets a job proceed.
    /// </summary>
    protected enum MTAJobStatus
    {
      JOB_STATUS_UNKNOWN = 0,
      JOB_STATUS_OK = 1,
      JOB_TAKEN_BY_ANOTHER_MTA = 2,
      JOB_LOCK_ALREADY_EXISTS = 3,
      JOB_LOCK_FAILED = 4,
      JOB_UNLOCK_FAILED = 5
    }

    /* Different smtp MTA modes */
    public enum MTAModes
    {
      CLIENT = 0,
      SERVER = 1
    }

    /* Different smtp MTA routing modes */
    public enum MTARouteStatus
    {
      /// <summary>
      /// Route results from FindMailbox and ProcessRoute. ProcessRoute turns them into the
      /// lower-case strings of MTARouteStatusString before storing them on a tracking entry. Values
      /// that its switch does not list are stored as "unknown".
      /// </summary>
      ROUTE_FOUND,
      ROUTE_DLIST,
      ROUTE_UNKNOWN,
      ROUTE_VIOLATION,
      ROUTE_OVERRULED,
      ROUTE_DEFAULT,
      ROUTE_AUTOFORWARD,
      ROUTE_AUTOCOPY,
      ROUTE_POSTMASTER,
      ROUTE_DISABLED,
      ROUTE_REMOVE_ATTACHMENTS,
      ROUTE_SYSTEM_MESSAGES_ONLY,
      ROUTE_REJECT_NOTIFICATION,
      ROUTE_ILLEGAL,
      ROUTE_DENIED,
      ROUTE_IXMEREN
    }

    /// <summary>
    /// Status strings stored on tracking entries. Later stages select entries by exact string
    /// match: DeliverMessages takes "found", CreateAutoMessages takes "autoforward", "autocopy" and
    /// "rejectnotification", and ProcessNDRs takes the failure statuses.
    /// </summary>
    protected class MTARouteStatusString
    {
      public const string ROUTE_FOUND             = "found";
      public const string ROUTE_DLIST             = "dlist";
      public const string ROUTE_UNKNOWN           = "unknown";
      public const string ROUTE_VIOLATION         = "violation";
      public const string ROUTE_OVERRULED         = "overruled";
      public const string ROUTE_DEFAULT           = "default";
      public const string ROUTE_AUTOFORWARD       = "autoforward";
      /// <summary>
      /// This string has no matching MTARouteStatus value.
      /// </summary>
      public const string ROUTE_QUARANTINED       = "quarantined";
      public const string ROUTE_AUTOCOPY          = "autocopy";
      public const string ROUTE_POSTMASTER        = "postmaster";
      public const string ROUTE_DISABLED          = "disabled";
      public const string ROUTE_REMOVE_ATTACHMENTS= "removeattachments";
      public const string ROUTE_SYSTEM_MESSAGES_ONLY= "systemmessagesonly";
      public const string ROUTE_REJECT_NOTIFICATION = "rejectnotification";
      public const string ROUTE_ILLEGAL           = "illegal";
      public const string ROUTE_DENIED            = "denied";
      public const string ROUTE_IXMEREN           = "ixmeren";
      public const string Route_Unknown_Sender = "unknownsender";
    }
    #endregion

    #region NDR Strings

    /* NDR Reasons */
    protected const string NDR_REASON_NOT_FOUND = "#550 5.1.1 Recipient Not Found";
    /// <summary>
    /// Each reason carries an enhanced status code such as "5.1.1". The regex in CreateDSN extracts
    /// it as the Status field of the delivery-status part. For "#550 5.1.1 Illegal Email Address"
    /// it finds exactly one match, "5.1.1"; "550" has no dots and does not match.
    /// </summary>
    protected const string NDR_REASON_ILLEGAL_EMAIL = "#550 5.1.1 Illegal Email Address";
    protected const string NDR_REASON_DISABLED = "#550 5.5.4 Mailbox Has Been Disabled";      /* Service message may not be sent */
    protected const string NDR_REASON_SYSTEM_MESSAGES_ONLY = "#550 5.5.4 Mailbox Only Allows Service Messages";      /* Allows "Dot" and "List" messages */
    protected const string NDR_REASON_ACCESS_DENIED = "#550 5.4.1 Relay Access Denied";
    protected const string NDR_REASON_ROUTE_DENIED = "#550 5.1.1 Route Denied";
    protected const string NDR_Reason_Unknown_Sender = "#550 5.1.1 Unknown Sender";
    #endregion

    #region Virtual Functions

    /// <summary>
    /// Called from ProcessRoute for server-mode postmaster routes that start with "p2.". Its return
    /// value becomes ProcessRoute's result, so true marks the message as failed.
    /// </summary>
    public abstract bool CreateXReceiverHeadersFromLocalP2Headers(ref Encore_MTA_Message MTAMsg);

    /// <summary>
    /// Called from ProcessRoute for postmaster routes that start with "mvg.". As with the P2
    /// handler, true stops the pipeline and sends the message to the bad handler.
    /// </summary>
    public abstract bool MVGPostmasterMessageHandler(ref Encore_MTA_Message MTAMsg);

    /// <summary>
    /// Called to find a mailbox from a route
    /// </summary>
    public abstract MTARouteStatus FindMailbox(string sRoute, bool bRemoteConfig,
                                               ref string sMailbox,
                                               ref bool bRouteForeign,
                                               ref string ixmerenStream);

    /// <summary>
    /// Gives the From address of delivery reports and the override sender of reject notifications
    /// for SendAlertToPrimary accounts. Callers treat an empty string as "no primary route" and
    /// fall back to the postmaster.
    /// </summary>
    public abstract string FindPrimaryRoute(string sRoute);

    /// <summary>
    /// Called from scanning to add accepted addresses for auto-adding to the receipients list
    /// </summary>
    public abstract void AddAddressToMailbox(string sAccountID, string sRoute);

    /// <summary>
    /// Returns true when sDLRoute is a distribution list. It sets bIllegalSender when the message's
    /// sender may not post to it. ProcessRoute then marks the entry "dlist" or "violation" and
    /// processed. Member addresses are expected to be appended to MTAMsg by the implementation.
    /// </summary>
    public abstract bool ExpandDistributionList(string sDLRoute, ref Encore_MTA_Message MTAMsg, ref bool bIllegalSender);

    /// <summary>
    /// ProcessOutboundSMTPRoutes passes it a whole route, not only a domain, when it decides
    /// whether an unknown route goes to the default mailroom or to LocalUnknownRouteHandler.
    /// </summary>
    public abstract bool IsLocalDomain(string sDomain);

    /// <summary>
    /// Mailbox that receives unknown non-local routes. An empty string is treated as "not
    /// configured" and fails the message in ProcessOutboundSMTPRoutes.
    /// </summary>
    public abstract string GetDefaultMailbox();

    /// <summary>
    /// Preference used by CreateAutoMessages when the message has an originating mailbox.
    /// SendAlways gives the wrapped style; other values give the old-style copy, except for reject
    /// notifications.
    /// </summary>
    public abstract EncoreUtils.AutoMessageTypeEnum GetAutoMessagePreferenceByAccountID(string sAccountID);

    /// <summary>
    /// Preference lookup by the route an auto-message is sent on behalf of. It is used when the
    /// message has no originating mailbox.
    /// </summary>
    public abstract EncoreUtils.AutoMessageTypeEnum GetAutoMessagePreferenceByRoute(string sRoute);

    /// <summary>
    /// Folder accessors. The overloads without arguments give the folder; the ones with a filename
    /// give a path inside it. UnlockJob joins a folder and a filename by plain concatenation, so
    /// the folder string it receives must already end in a separator, as AppendDirectorySlash
    /// gives.
    /// </summary>
    public abstract string BadPath();
    public abstract string BadPath(string sFilename);
    public abstract string DebugPath();
    public abstract string DebugPath(string sFilename);
    public abstract string InboxPath();
    public abstract string InboxPath(string sFilename);
    public abstract string OutboxPath();
    public abstract string OutboxPath(string sFilename);
    public abstract string QueuePath();
    public abstract string QueuePath(string sFilename);
    public abstract string TempPath();
    public abstract string TempPath(string sFilename);

    /// <summary>
    /// Appended to a job file's name to form its lock name, so instances that share an inbox
    /// produce different lock files.
    /// </summary>
    public abstract string MTAInstanceID { get; }
    /// <summary>
    /// SERVER enables database insertion, sender resolution, outbound rules, postmaster handling
    /// and quarantine data. CLIENT enables auto-save and treats any inbound rule match as an
    /// overrule.
    /// </summary>
    public abstract MTAModes MTAMode { get; }

    /// <summary>
    /// Called to deliver message to a mailbox [in behalf of person receiving message with X-Receiver addresses contained in listXReceivers]
    /// </summary>
    public abstract bool DeliverMessageToMailbox(Encore_MTA_Message MTAMsg, string sMailbox, ArrayList listXReceivers);

    /// <summary>
    /// Sends the single combined message for "default" routes. A false return fails the message in
    /// ProcessDefaultRecipientMessage.
    /// </summary>
    public abstract bool AutoforwardToDefaultRecipient(Encore_MTA_Message MTAMsg, string sSubject, string sMessageBody);

    /// <summary>
    /// Postmaster address. It is used as the sender and Return-Path of generated mail, as the
    /// source of the domain in generated Message-IDs, and by IsPostmasterAddress to recognise
    /// postmaster routes.
    /// </summary>
    public abstract string GetPostmasterAddress();

    /// <summary>
    /// Called to get address of message used to been processed as to be a remote config message!
    /// </summary>
    protected abstract string GetRemoteConfigAddress();

    /// <summary>
    /// Called to initialise MTA [eg connect to database etc ...]
    /// </summary>
    public abstract bool Initialise();

    /// <summary>
    /// Called when a route for a local domain is resolved to unknown
    /// </summary>
    public abstract void LocalUnknownRouteHandler(ref Encore_MTA_Message MTAMsg, int nRouteIdx);

    /// <summary>
    /// Called when a "Bad" message was found
    /// </summary>
    public abstract void BadMessageHandler(ref Encore_MTA_Message MTAMsg, string sMessageFile);

    /// <summary>
    /// Called to Process Inbound Mailbox Rules for incoming message to a mailbox 
    /// (defined by the route information)
    /// </summary>
    /// <returns>Returns true if the message has been "overruled" by mailbox rules</returns>
    public abstract bool ProcessInboundMailboxRules(ref Encore_MTA_Message MTAMsg, int nRouteIdx, string sRoute, string sMailbox);

    /// <summary>
    /// Called to Process Outbound Mailbox Rules for outbound messages for specified sender account
    /// </summary>
    /// <param name="sRoutes">Semicolon deliminated list of routes to be considered</param>
    /// <returns>Returns true if the message has been "overruled" by mailbox rules</returns>
    public abstract bool ProcessOutboundMailboxRules(ref Encore_MTA_Message MTAMsg, string sRoutes, string sMailbox);

    /// <summary>
    /// Called to process a remote configuration message once this message has been saved to disk
    /// </summary>
    public abstract void HandleRemoteConfigMessage(string sRFC822File);

    /// <summary>
    /// Called to perform remote configuration jobs
    /// </summary>
    public abstract void ProcessRemoteConfigurationJobs(long nMaxJobCount);

    /// <summary>
    /// Called to add a new message to the SQL database
    /// </summary>
    /// <returns>Returns unique message id on success and ero on failure</returns>
    public abstract long AddNewMessageToDatabase(Encore_MTA_Message MTAMsg);

    /// <summary>
    /// Add processed message to MTA Inbox Queue.
    /// </summary>
    protected abstract void AddToMTAInboxQueue(string strFile);

    /// <summary>
    /// Add messaged to MTA Outbox queue
    /// </summary>
    protected abstract void AddToMTAOutboxQueue(string strFile);

    /// <summary>
    /// Runs after the NDR stages. True fails the message.
    /// </summary>
    protected abstract bool ProcessJournaling(ref Encore_MTA_Message mtaMSG);

    /// <summary>
    /// Default rule: a message whose tracking list is empty is a failure, reported by the caller as
    /// "No X-Receiver headers found". A subclass can override this to accept such messages or to
    /// fill the list.
    /// </summary>
    protected virtual bool HandleNoXReceivers(ref Encore_MTA_Message mtaMSG)
    {
      bool result = false;

      if (mtaMSG.Count() == 0)
      {
        result = true;
      }

      return result;
    }

    /// <summary>
    /// The base versions of these hooks return false, which means "no failure", so their stages do
    /// nothing unless a subclass overrides them.
    /// </summary>
    protected virtual bool ProcessArchiving(ref Encore_MTA_Message mtaMSG)
    {
      return false;
    }
      
    protected virtual bool ProcessContinuity(ref Encore_MTA_Message mtaMSG)
    {
      return false;
    }

    protected virtual void AddRemoteConfigRecipientToDatabase(Encore_MTA_Message mtaMsg)
    {
    }

    /// <summary>
    /// True suppresses a delivery report to this recipient. ProcessDSNRequestFile still counts the
    /// request as done and deletes its file.
    /// </summary>
    protected virtual bool BlockedDR(string recipient)
    {
      return false;
    }

    protected virtual bool ProcessPoliciesAndOutboundFilters(ref Encore_MTA_Message mtaMSG)
    {
      return false;
    }

    /// <summary>
    /// Runs in place of the whole routing and delivery pipeline when ProcessMessage finds the
    /// sender invalid. The message is then deleted unless this returns true.
    /// </summary>
    protected virtual bool ProcessUnauthorisedSender(ref Encore_MTA_Message mtaMSG)
    {
      return false;
    }

    #endregion

    #region Basic Housekeeping

    /// <summary>
    /// Trims the path and adds one trailing backslash if it lacks one. For example " Inbox "
    /// becomes "Inbox\", and "Inbox\" stays as it is.
    /// </summary>
    protected void AppendDirectorySlash(ref string sPath)
    {
      sPath = sPath.Trim();
      if (!sPath.EndsWith("\\")) sPath += "\\";
    }

    /// <summary>
    /// Case-insensitive comparison with the subclass's remote-config address. ProcessMessage uses
    /// it so that remote-config replies from that address are not handed back to
    /// HandleRemoteConfigMessage.
    /// </summary>
    public bool IsRemoteConfigAddress(string strAddress)
    {
      bool bResult = false;
      if (EncoreUtils.HelperUtils.EqualsIgnoreCase(GetRemoteConfigAddress(), strAddress)) bResult = true;
      return bResult;
    }

    /// <summary>
    /// Case-insensitive match against the postmaster address P. A route matches when it equals P or
    /// ends with "." followed by P, so the "p2.P" and "mvg.P" forms that ProcessRoute dispatches on
    /// also count as postmaster routes.
    /// </summary>
    public bool IsPostmasterAddress(string sRoute)
    {
      bool bResult = false;
      string sPostmaster = GetPostmasterAddress().Trim().ToLower();
      if (sRoute.Trim().ToLower() == sPostmaster) bResult = true;
      else if (sRoute.Trim().ToLower().EndsWith("." + sPostmaster)) bResult = true;
      return bResult;
    }

    /// <summary>
    /// Unlike the two flags below, this property takes no lock.
    /// </summary>
    protected bool bDebug
    {
        get
        {
            return m_bDebug;
        }
        set
        {
            m_bDebug = value;
        }
    }

    /// <summary>
    /// Read under the lock on every loop pass. Set by Stop from another thread and cleared by
    /// Process when a run starts.
    /// </summary>
    protected bool bStopRequested
    {
      get
      {
        bool bCurrentValue = false;
        lock (m_objectLock) bCurrentValue = m_bStopRequested;
        return bCurrentValue;
      }
      set
      {
        lock (m_objectLock) m_bStopRequested = value;
      }
    }

    /// <summary>
    /// True while Process is running. Stop waits for it to become false, and
    /// FindAndLockNextJobInQueue stops scanning files when it is cleared.
    /// </summary>
    bool bProcessing
    {
      get
      {
        bool bCurrentValue = false;
        lock (m_objectLock) bCurrentValue = m_bProcessing;
        return bCurrentValue;
      }
      set
      {
        lock (m_objectLock) m_bProcessing = value;
      }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// The lock object must exist before the flags are set, because both property setters lock on
    /// it.
    /// </summary>
    public Encore_MTA()
    {
      m_objectLock = new object();
      bProcessing = false;
      bStopRequested = false;
    }

    #endregion

    #region Control

    /// <summary>
    /// Starts Process on a new background thread, which cannot keep the host process alive. The
    /// thread runs at below-normal priority so mail scanning yields to other work. Nothing happens
    /// when the processing flag is already set.
    /// </summary>
    public void Start()
    {
      if (!IsProcessing())
      {
        m_threadMTA = new System.Threading.Thread(new System.Threading.ThreadStart(Process));
        m_threadMTA.IsBackground = true;
        m_threadMTA.Priority = ThreadPriority.BelowNormal;
        m_threadMTA.Start();
      }
    }

    /// <summary>
    /// Blocks the caller. It re-sets the stop request and polls every 10 ms until Process clears
    /// the processing flag. It returns at once when nothing is running. The wait usually ends
    /// within one 100 ms sleep slice of the polling loop, or after the job that is running when the
    /// request arrives.
    /// </summary>
    public void Stop()
    {
      while (IsProcessing())
      {
        bStopRequested = true;
        if (IsProcessing()) Thread.Sleep(10);
      }
    }

    public bool IsProcessing()
    {
      return bProcessing;
    }

    #endregion

    #region Trace Log

    /// <summary>
    /// Writes at the TRACE_DEBUG level of the trace logger, separate from the essential log used by
    /// _Logger.
    /// </summary>
    public static void Debug(string sText)
    {
        TraceLogger.WriteLine(TraceLogger.TRACE_DEBUG, sText);
    }

    public static void LogOp(string sOp, string sText, params object[] args)
    {
        LogOp( sOp, string.Format(sText, args) );
    }

    /// <summary>
    /// Pads the operation name to 13 characters so the texts line up in the log. For example,
    /// "Error" is followed by eight pad spaces and one separator space, and "X-Receiver" by three
    /// plus one.
    /// </summary>
    public static void LogOp(string sOp, string sText)
    {
        _Logger((sOp.PadRight(13) + " " + sText), Logger.Level.Essential);
    }

    /// <summary>
    /// The level argument is not consulted: every line goes to LogEssential with its trailing
    /// whitespace trimmed.
    /// </summary>
    public static void _Logger(string sText, int loggingLevel)
    {
        Logger.LogEssential(sText.TrimEnd());
    }
    #endregion

    #region MTA Core

    /// <summary>
    /// Polling loop of the background thread. Each round initialises if needed, runs the
    /// remote-config jobs and the queue, then waits out the scan delay in 100 ms slices so a stop
    /// request is noticed quickly.
    /// </summary>
    private void Process()
    {
      // Guards against a second concurrent run on the same instance.
      if (bProcessing) return;

      bProcessing = true;
      bStopRequested = false;

      Stopwatch sw = new Stopwatch();

      // If the first initialisation fails, it is retried at the start of every round. No jobs run
      // until it succeeds.
      bool bInitialised = Initialise();

      while (!bStopRequested)
      {
        // Normally a one-second wait. The catch below raises it to one minute for this round only.
        double dScanTime = MTA_SCAN_DELAY;
        try
        {
          if (!bInitialised)
          {
            bInitialised = Initialise();
            if (!bInitialised)
            {
              TraceLogger.WriteLine(TraceLogger.TRACE_ESSENTIAL, "Failed to initialise");
            }
          }
          else
          {
            // Remote-config jobs run before inbox messages in every initialised round, each capped
            // by its own count.
            ProcessRemoteConfigurationJobs( MAX_SCAN_REMOTE_CONFIG_JOB_COUNT );
            ProcessQueue(MAX_SCAN_QUEUE_MESSAGE_COUNT);
          }
        }
        catch (Exception e)
        {
          dScanTime = MTA_SCAN_LONG_DELAY;
          TraceLogger.WriteException("EncoreMTA::Process", e);
        }

        // Waits for dScanTime milliseconds in 100 ms sleeps, checking for a stop request between
        // them.
        sw.Restart();
        while (sw.ElapsedMilliseconds < dScanTime)
        {
          if (bStopRequested)
          {
            // Clearing the flag here lets Stop return while this thread leaves both loops.
            bProcessing = false;
            break;
          }
          Thread.Sleep(100);
        }
      }

      bProcessing = false;
    }

    /// <summary>
    /// Takes up to nMaxMessageCount jobs. Each iteration locks the oldest-ordered .EML file. Only
    /// when the folder has no .EML candidate at all does it try .DSN files. The loop ends early
    /// when neither suffix has a candidate or a stop is requested.
    /// </summary>
    private void ProcessQueue(long nMaxMessageCount)
    {
      using (TraceLogger.LogEntryExit(TraceLogger.TRACE_DEBUG, "ProcessQueue"))
      {
        for (int nMessageCounter = 0; nMessageCounter < nMaxMessageCount; nMessageCounter++)
        {
          if (bStopRequested) break;

          string sJobFile = "";
          // A NONE result here (an .EML file was found but could not be locked) is not UNDEFINED,
          // so .DSN files are not tried in that iteration.
          MTAJobTypes MTAType = FindAndLockNextJobInQueue(InboxPath(), ref sJobFile, EML_FILE_SUFFIX);
          if (MTAType == MTAJobTypes.UNDEFINED)
          {
            MTAType = FindAndLockNextJobInQueue(InboxPath(), ref sJobFile, DSN_FILE_SUFFIX);
            if (MTAType == MTAJobTypes.UNDEFINED) break;
          }

          switch (MTAType)
          {
            case MTAJobTypes.IPM: ProcessMessage(sJobFile); break;
            case MTAJobTypes.DSN: ProcessDSNRequestFile(sJobFile); break;
            // Nothing was locked; the iteration ends without work and still counts toward the
            // limit.
            case MTAJobTypes.NONE: break;
            default: _Logger("Error: Unsupported job type (" + MTAType.ToString() + " discovered; reference: " + sJobFile, Logger.Level.Essential); break;
          }

          Thread.Sleep(10);
        }
      }
    }

    /// <summary>
    /// Full pipeline for one locked message job. It creates or resumes the tracking list, registers
    /// the message and its sender in server mode, and filters remote-config traffic. It then
    /// resolves and delivers routes, sends auto-messages and NDRs, and journals and archives.
    /// Finally the job files are deleted, the job is unlocked for a later resume, or the message is
    /// passed to BadMessageHandler.
    /// </summary>
    protected void ProcessMessage(string sMessageFile)
    {
      bool bValidSenders = true;

      // Bound to the queue folder (tracking and .822 files) and the inbox folder (the locked
      // message).
      Encore_MTA_Message MTAMsg = new Encore_MTA_Message(MTAInstanceID, sMessageFile, QueuePath(), InboxPath(), MTAMode);
      _Logger("Creating X-Receiver tracking file", Logger.Level.Essential);

      bool bNewMessage = false;
      // True here means failure, with ErrorMessage set. bNewMessage is set for a freshly parsed
      // message, and for a resumed one that has no SQL id yet.
      bool bResult = CreateXReceiverTrackingFile(ref MTAMsg, ref bNewMessage);

      #region Handle New Message

      // Database registration and sender checks happen only in server mode.
      if (MTAMode == MTAModes.SERVER)
      {
        if (!bResult && bNewMessage)
        {
          if( MTAMsg.GTHeaders.Any( h => h.Header == "x-gt-quarantine-release" ) )
          {
            MTAMsg.IDMessageInSQL = 0; // Expected to exist, so do not insert.
          }

          if (MTAMsg.IDMessageInSQL == 0) // Is there still an SQL ID (not defaulted through quarantine release)?
          {
            // Up to three insert attempts, with a one-second pause after each zero id. If attempts
            // 1, 2 and 3 all return 0, bResult becomes true after the third, and the message later
            // goes to BadMessageHandler. The first non-zero id ends the loop.
            for ( int attempt = 0; attempt < MAX_LOCK_RETRIES; attempt++ )
            {
              MTAMsg.IDMessageInSQL = AddNewMessageToDatabase(MTAMsg);
              if (MTAMsg.IDMessageInSQL == 0)
              {
                _Logger(string.Format("Failed to add message to database. Attempt: [{0}]", attempt+1), Logger.Level.Essential);
                System.Threading.Thread.Sleep((int)MTA_SCAN_DELAY);

                if(attempt == (MAX_LOCK_RETRIES - 1) )
                {
                  _Logger("Retries exceeded. Marking " + MTAMsg.IDMessageInSQL + " as bad", Logger.Level.Essential);
                  bResult = true;
                }
              }
              else
              {
                _Logger("Message " + MTAMsg.IDMessageInSQL + " added to database", Logger.Level.Essential);
                break;
              }
            }
          }
        }

        // Sender checks apply only when the message came from a known account. A resolved sender
        // is added to that account's addresses. An unresolved sender marks the message
        // unauthorised, except for remote-config messages. Exceptions here are only traced and do
        // not fail the message.
        if (MTAMsg.OriginatingMailbox != string.Empty)
        {
          try
          {
            if (MTAMsg.RemoteConfigMessage) AddRemoteConfigRecipientToDatabase(MTAMsg);
            if (ResolveSenderAddress(MTAMsg.XSender, MTAMsg.OriginatingMailbox))
            {
              AddAddressToMailbox(MTAMsg.OriginatingMailbox, MTAMsg.XSender);
            } 
            else if (!MTAMsg.RemoteConfigMessage)
            {
              bValidSenders = false;
            }
          }
          catch (Exception e)
          {
            TraceLogger.WriteException("ProcessMessage::AddAddressToMailbox", e);
          }
        }
      }
      #endregion

      // A remote-config message from any address other than the postmaster and the remote-config
      // address is handed to HandleRemoteConfigMessage. All its unprocessed entries are then
      // marked processed, so the normal stages below neither route nor deliver them.
      if (MTAMsg.RemoteConfigMessage && !IsPostmasterAddress(MTAMsg.XSender) && !IsRemoteConfigAddress(MTAMsg.XSender))
      {
        if (MTAMsg.RemoteConfigMessage) HandleRemoteConfigMessage(MTAMsg.sRFC822Filename);

        System.Collections.ArrayList tmpListXReceivers = new System.Collections.ArrayList();
        // Collects the routes of every entry still flagged unprocessed. The marking and saving are
        // skipped when there are none.
        if (BuildXReceiverList(ref MTAMsg, ref tmpListXReceivers, "processed", "false") > 0)
        {
          if (!SetXReceiverListToProcessed(ref MTAMsg, tmpListXReceivers))
          {
            bResult = true;
            MTAMsg.ErrorMessage = "Unable to save revised X-Receiver tracking file.";
          }
        }
      }

      // The stages run in a fixed order, and each runs only while no earlier stage has failed.
      // Outbound rules come before route resolution so that overruled entries are already
      // processed. Unknown remote routes are turned into default-mailroom deliveries before
      // DeliverMessages runs. The NDR stages come last, so only routes still unresolved and
      // unprocessed get reports.
      if (bValidSenders)
      {
        /* Apply outbound/inbound mailbox rules */
        if (!bResult && (MTAMode == MTAModes.SERVER) && (MTAMsg.OriginatingMailbox != "") && !MTAMsg.RemoteConfigMessage)
        { 
          // Outbound rules apply only to server-side messages from a known account that are not
          // remote-config messages.
          bResult = ProcessOutboundRules(ref MTAMsg);
        }

        if (!bResult)
        {
          _Logger("Processing X-Receiver routes", Logger.Level.Essential);
          // Resolves every entry whose status is still empty, including entries added during this
          // pass.
          bResult = ProcessXReceiverRoutes(ref MTAMsg);
        }

        /* If non-server message - apply inbound policies and mail filters */
        if (!bResult && !MTAMsg.SystemMessage)
        {
          // System messages skip policy and filter processing.
          bResult = ProcessPoliciesAndOutboundFilters(ref MTAMsg);
        }

        if (!bResult)
        {
          // Turns "unknown" routes into default-mailroom deliveries or passes them to
          // LocalUnknownRouteHandler.
          bResult = ProcessOutboundSMTPRoutes(ref MTAMsg);
        }

        if (!bResult && !MTAMsg.SystemMessage && MTAMode == MTAModes.CLIENT)
        {
          // Auto-save runs only in client mode and only for non-system messages.
          bResult = ProcessAutoSave(ref MTAMsg);
        }

        /* Deliver all outstanding messages */
        if (!bResult)
        {
          // Delivers every unprocessed "found" entry, one call per mailbox.
          bResult = DeliverMessages(ref MTAMsg);
        }

        /* Process All Auto messages */
        if (!bResult) { bResult = ProcessAutoforwardMessages(ref MTAMsg); }
        // Auto-forward, auto-copy and reject-notification messages are generated in that order,
        // each from entries with the matching status.
        if (!bResult) { bResult = ProcessAutocopyMessages(ref MTAMsg); }
        if (!bResult) { bResult = ProcessRejectNotificationMessages(ref MTAMsg); }

        // All "default" entries are combined into one forward to the default recipient.
        if (!bResult) { bResult = ProcessDefaultRecipientMessage(ref MTAMsg); }

        /* Process NDRs [Note: Normal/Legal NDR's should be the last types processed] */
        if (!bResult) { bResult = ProcessNDRs(ref MTAMsg, MTARouteStatusString.ROUTE_UNKNOWN,             NDR_REASON_NOT_FOUND); }
        // Each failure status gets its own NDR with its own reason text. An entry is reported
        // once, because ProcessNDRs marks it processed.
        if (!bResult) { bResult = ProcessNDRs(ref MTAMsg, MTARouteStatusString.ROUTE_DISABLED,            NDR_REASON_DISABLED); }
        if (!bResult) { bResult = ProcessNDRs(ref MTAMsg, MTARouteStatusString.ROUTE_SYSTEM_MESSAGES_ONLY, NDR_REASON_SYSTEM_MESSAGES_ONLY); }
        if (!bResult) { bResult = ProcessNDRs(ref MTAMsg, MTARouteStatusString.ROUTE_ILLEGAL,             NDR_REASON_ILLEGAL_EMAIL); }
        if (!bResult) { bResult = ProcessNDRs(ref MTAMsg, MTARouteStatusString.ROUTE_DENIED,              NDR_REASON_ROUTE_DENIED); }

        if (!bResult)
        {
          // Journaling runs only after delivery and reporting succeed.
          bResult = ProcessJournaling(ref MTAMsg);
        }

        /* Archive (if not quarantined) */
        if (!bResult && !MTAMsg.QuarantineMessage)
        {
          // Quarantined messages are not archived.
          bResult = ProcessArchiving(ref MTAMsg);
        }
      }
      else
      {
        // An invalid sender skips the whole pipeline; only this hook runs.
        bResult = ProcessUnauthorisedSender(ref MTAMsg);
      }

      // Without a failure there are three outcomes. A complete message, or one from an invalid
      // sender, has its files removed. A stop request part way through purges the in-memory
      // message and renames the job back for a later resume. Any other incomplete state is
      // reported as a failure.
      if (!bResult)
      {
        if (MTAMsg.IsComplete() || !bValidSenders)
        {
          KillMessage(sMessageFile);
        }
        else if(bStopRequested) // If the MTA has been stopped.
        {
          // Unlocking puts the original name back, so the next scan picks the job up again and
          // resumes from the saved tracking file.
          MTAMsg.Purge();
          UnlockJob(InboxPath(), sMessageFile);
        }
        else // This should not be possible!
        {
          bResult = true;
          MTAMsg.ErrorMessage = "Unable to process all routes";
        }
      }

      // On failure, the tracking list is reloaded from disk, so unsaved in-memory changes are
      // dropped. The error text is kept across Load so the reload cannot lose it. The list is then
      // purged and saved before BadMessageHandler receives the locked file's name.
      if (bResult)
      {
        string hold = MTAMsg.ErrorMessage;
        MTAMsg.Load();
        MTAMsg.ErrorMessage = hold;
        MTAMsg.Purge();
        MTAMsg.Save();

        BadMessageHandler(ref MTAMsg, sMessageFile);
      }

    }

    protected virtual bool ResolveSender(Encore_MTA_Message mTAMsg)
    {
      return false;
    }

    /// <summary>
    /// The default accepts every sender. Override it to make ProcessMessage reject unresolved
    /// senders.
    /// </summary>
    protected virtual bool ResolveSenderAddress(string sender, string account)
    {
      return true;
    }

    protected virtual bool ProcessAutoSave(ref Encore_MTA_Message MTAMsg)
    {
      return false;
    }

    /// <summary>
    /// Gathers every unprocessed entry, joins their routes with ";" (routes r1, r2 and r3 give
    /// "r1;r2;r3"), and passes the list to ProcessOutboundMailboxRules. If the rules overrule the
    /// message, each of those entries is marked "overruled" and processed. Changes are made in
    /// memory only. An exception fails the message.
    /// </summary>
    private bool ProcessOutboundRules(ref Encore_MTA_Message MTAMsg)
    {
      bool bResult = false;
      try
      {
        _Logger("Processing outbound mailbox rules for [" + MTAMsg.OriginatingMailbox + "]", Logger.Level.Essential);

        System.Collections.ArrayList tmpListXReceivers = new System.Collections.ArrayList();
        // Find(start, field, value) returns the first matching index at or after start, or -1.
        // Calling it again with idx + 1 walks through every match in order.
        int nRouteIdx = MTAMsg.Find( 0, "processed", "false" );
        string sTmpRoutes = ""; 
        while( nRouteIdx >= 0 ) 
        { 
          XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
          MTAMsg.Get( nRouteIdx, ref trackItem ); 
          tmpListXReceivers.Add( nRouteIdx ); 
          if (sTmpRoutes != "") sTmpRoutes += ";"; 
          sTmpRoutes += trackItem.Route; 
          nRouteIdx = MTAMsg.Find( nRouteIdx + 1, "processed", "false" ); 
        }

        // System messages are never subject to outbound mailbox rules, although their entries are
        // still collected above.
        if( !MTAMsg.SystemMessage ) 
        { 
          if (ProcessOutboundMailboxRules(ref MTAMsg, sTmpRoutes, MTAMsg.OriginatingMailbox))
          {
            foreach (int tmpIdx in tmpListXReceivers)
            {
              XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
              MTAMsg.Get(tmpIdx, ref trackItem);
              trackItem.Status = "overruled";
              trackItem.Processed = true;
              MTAMsg.Set(tmpIdx, ref trackItem);
            }
          }
        }
      }
      catch (Exception e) { TraceLogger.WriteException("EncoreMTA::ProcessOutboundRules", e); MTAMsg.ErrorMessage = FormatException(e); bResult = true; }
      return bResult;
    }

    /// <summary>
    /// Handles one locked .DSN request and returns true on failure. It loads the request, logs its
    /// fields, and generates a delivery report, delay report or NDR. On success it deletes the
    /// request file. If the request cannot be loaded, or the report cannot be created, the file is
    /// moved to the bad folder instead. An exception is only traced, which leaves the locked file
    /// where it is.
    /// </summary>
    protected bool ProcessDSNRequestFile(string sDSNRequestFile)
    {
      bool bResult = true;

      try
      {
        EncoreDSNRequest dsnRequest = new EncoreDSNRequest();
        // The request was renamed to its lock name by FindAndLockNextJobInQueue, so that is the
        // file to load.
        string sPathname = InboxPath( MTALockFileName(sDSNRequestFile) );

        if (dsnRequest.Load(sPathname))
        {
          string sSubject = dsnRequest.Subject == null ? string.Empty : dsnRequest.Subject;

          _Logger("", Logger.Level.Essential);
          _Logger("Processing DSN request file " + sDSNRequestFile, Logger.Level.Essential);
          _Logger("", Logger.Level.Essential);

          if (dsnRequest.StatusType == DSNType.DSN_GENERIC)
          {
            LogMessageHeader("Status", dsnRequest.Status ? "Delivery" : "Non-Delivery");
          }
          else
          {
            LogMessageHeader("Status", dsnRequest.StatusType.ToString());
          }
          LogMessageHeader("Subject", sSubject);
          LogMessageHeader("Date", dsnRequest.Date);
          LogMessageHeader("Originator", dsnRequest.Originator);
          LogMessageHeader("Recipients", dsnRequest.Recipients);
          LogMessageHeader("MTSID", dsnRequest.MTSID);
          LogMessageHeader("Reason", dsnRequest.Reason);
          LogMessageHeader("Note", dsnRequest.Note);
          _Logger("", Logger.Level.Essential);

          System.Collections.ArrayList listRecipients = new System.Collections.ArrayList();
          // Recipients are stored separated by semicolons. "r1;r2" gives two entries, and an empty
          // string gives a single empty entry.
          listRecipients.AddRange(dsnRequest.Recipients.Split(new char[] { ';' }));

          bool bDSNResult = false;
          // A delivery report is made when the request says delivered, whether through the generic
          // Status flag or the explicit delivery type. Otherwise a delay report is made for
          // DSN_DELAY and an NDR for every other type.
          if (dsnRequest.Status || dsnRequest.StatusType == DSNType.DSN_DELIVERY)
          {
            // A suppressed report counts as success, so the request is deleted rather than
            // retried.
            if (!BlockedDR(dsnRequest.Originator))
            {
              bDSNResult = CreateDR(dsnRequest.Originator, sSubject, listRecipients, "", dsnRequest.Date, dsnRequest.DRType);
            }
            else
            {
              _Logger("Suppressed DSN Request to [" + dsnRequest.Originator + "]", Logger.Level.Essential);
              bDSNResult = true; // Pretend it was successfull and delete the request.
            }
          }
          else
          {
            if (dsnRequest.StatusType == DSNType.DSN_DELAY)
            {
              bDSNResult = CreateDelayReport(dsnRequest.Originator, sSubject, listRecipients, dsnRequest.Reason, dsnRequest.Date);
            }
            else
            {
              bDSNResult = CreateNDR(dsnRequest.Originator, sSubject, listRecipients, dsnRequest.Reason, "", dsnRequest.Note, dsnRequest.Date);
            }
          }

          if(!bDSNResult)
          {
            _Logger("Error: Failed to create NDR.", Logger.Level.Essential);
          }
          else
          {
            // Success resets the failure flag and removes the request, so it is never processed
            // again.
            bResult = false;
            if( File.Exists( sPathname ) ) EncoreMailbag.FileDelete(sPathname);
          }
        }

        if (bResult)
        {
          _Logger("Error: Unable to load NDR request file [" + sPathname + "]", Logger.Level.Essential);
          if (File.Exists(sPathname))
          {
            // The bad copy gets the original name plus ".BAD". An older file with the same name is
            // deleted first, so the move does not collide.
            string sNewPathname = BadPath(sDSNRequestFile) + ".BAD";
            if (File.Exists(sNewPathname)) EncoreMailbag.FileDelete(sNewPathname);
            if (Path.GetDirectoryName(sPathname).ToLower().Trim() == Path.GetDirectoryName(sNewPathname).ToLower().Trim()) { _Logger("Renaming [" + sPathname + "] to [" + sNewPathname + "]", Logger.Level.Essential); }
            else { _Logger("Moving [" + sPathname + "] to [" + sNewPathname + "]", Logger.Level.Essential); }
            EncoreMailbag.FileMove(sPathname, sNewPathname);
          }
        }
      }
      catch (Exception e)
      {
        TraceLogger.WriteException("EncoreMTA::ProcessDSNRequestFile", e);
      }

      return bResult;
    }

    /// <summary>
    /// Scans sPath in the order of GetFilesOrderByLastWrite, keeping only files whose extension
    /// equals sSuffix, ignoring case. It returns UNDEFINED when nothing matches or the folder
    /// cannot be read. It returns the job type, with sJobFile set, once a lock succeeds, and NONE
    /// when candidates existed but none was locked.
    /// </summary>
    protected MTAJobTypes FindAndLockNextJobInQueue(string sPath, ref string sJobFile, string sSuffix = ".*")
    {
      MTAJobTypes MTAType = MTAJobTypes.UNDEFINED;
      sJobFile = "";

      IEnumerable<FileInfo> tmpFilesSortedByLastWrite;
      try
      {
        // The extension filter compares with Equals, not a wildcard, so the default ".*" matches
        // only a file whose extension is literally ".*".
        tmpFilesSortedByLastWrite = new DirectoryInfo(sPath).GetFilesOrderByLastWrite("*").Where(fi => fi.Extension.Equals(sSuffix, StringComparison.OrdinalIgnoreCase));
      }
      catch
      {
        _Logger("Failed to access [" + sPath + "]", Logger.Level.Essential);
        return MTAType;
      }

      foreach (FileInfo tmpFile in tmpFilesSortedByLastWrite)
      {
        // Stops scanning once the processing flag is cleared.
        if (!bProcessing) break;
        Thread.Sleep(10);

        // Every candidate starts as NONE, so an extension not listed below leads to no lock
        // attempt.
        MTAType = MTAJobTypes.NONE;
        string sJobType = "";

        // The extension is upper-cased because the suffix constants are upper-case; "job.eml"
        // therefore counts as a message.
        switch (tmpFile.Extension.ToString().ToUpper())
        {
          case EML_FILE_SUFFIX:
            MTAType = MTAJobTypes.IPM;
            sJobType = "Message";
            break;
          
          case DSN_FILE_SUFFIX:
            MTAType = MTAJobTypes.DSN;
            sJobType = "DSN request";
            break;

          // .HDR files count as jobs only for a caller that asked for .HDR. In a scan for another
          // suffix they stay NONE.
          case REMOTE_CONFIG_HDR_SUFFIX:
            if (sSuffix.Trim().ToLower() == REMOTE_CONFIG_HDR_SUFFIX.Trim().ToLower())
            {
              MTAType = MTAJobTypes.REMOTE_CONFIG;
              sJobType = "Remote config";
            }
            break;
        }

        // Only a recognised extension leads to a lock attempt. A failed lock sets NONE, so when
        // every lock fails the caller treats the round as "skip" and processes no unlocked file;
        // only a leftover lock of this instance keeps its type, as that lock file is the job.
        if (MTAType != MTAJobTypes.NONE)
        {
          sJobFile = tmpFile.Name.ToString();

          _Logger("Locking " + sJobType + " [" + Path.GetFileNameWithoutExtension(sJobFile) + "] found in [" + sPath + "]", Logger.Level.Essential);
          MTAJobStatus lockStatus = LockJob(sPath, sJobFile);
          if (lockStatus == MTAJobStatus.JOB_STATUS_OK)
          {
            _Logger(sJobType + " [" + Path.GetFileNameWithoutExtension(sJobFile) + "] is now locked.", Logger.Level.Essential);
            break;
          }
          else 
          {
            if (lockStatus != MTAJobStatus.JOB_LOCK_ALREADY_EXISTS) MTAType = MTAJobTypes.NONE;
            switch (lockStatus)
            {
              case MTAJobStatus.JOB_TAKEN_BY_ANOTHER_MTA: Debug("LockJob status JOB_TAKEN_BY_ANOTHER_MTA"); LogOp("Error", "Unable to lock file; taken by another MTA."); break;
              case MTAJobStatus.JOB_LOCK_FAILED: Debug("LockJob status JOB_LOCK_FAILED"); LogOp("Error", "Unable to lock file; file lock failed."); break;
              case MTAJobStatus.JOB_LOCK_ALREADY_EXISTS: Debug("LockJob status JOB_LOCK_ALREADY_EXISTS"); LogOp("Error", "Unable to lock file; file lock already exists."); break;
              default: Debug("LockJob status UNKNOWN"); LogOp("Error", "Unable to lock file; reason unknown."); break;
            }
          }
        }
      }

      return MTAType;
    }

    /// <summary>
    /// The lock name is the file name plus "." and the instance ID. With instance "A", "M1.EML" is
    /// locked as "M1.EML.A".
    /// </summary>
    protected string MTALockFileName(string sFile)
    {
      return sFile + "." + MTAInstanceID;
    }

    /// <summary>
    /// Tracking file name in the queue folder: "M1.EML" becomes "M1.EML.XML".
    /// </summary>
    private string MTATrackingFileName(string sFile)
    {
      return sFile + REMOTE_CONFIG_XML_SUFFIX;
    }

    /// <summary>
    /// Name of the RFC 822 copy in the queue folder, for example "M1.EML.822". KillMessage deletes
    /// it.
    /// </summary>
    private string MTARFC822FileName(string sFile)
    {
      return sFile + ".822";
    }

    /// <summary>
    /// Locks a job by renaming it to its lock name, so only one instance can win the rename. It
    /// tries up to three times. After each try, an existing lock file means OK and a vanished
    /// original means another MTA took it. If both files remain unchanged after the third try, the
    /// result stays JOB_STATUS_UNKNOWN.
    /// </summary>
    protected MTAJobStatus LockJob(string sPath, string sFile)
    {
      MTAJobStatus bResult = MTAJobStatus.JOB_STATUS_UNKNOWN;

      string sLockFile = MTALockFileName(sFile);
      string sOriginalFilename = Path.Combine(sPath, sFile);
      string sLockFilename = Path.Combine(sPath, sLockFile);

      _Logger("Renaming [" + sOriginalFilename + "] to [" + sLockFile + "]", Logger.Level.Essential);

      // An existing lock file is reported without any rename attempt. The caller keeps its job
      // type in that case.
      if (File.Exists(sLockFilename))
      {
        LogOp("Error", "[" + sLockFilename + "] already exists");
        bResult = MTAJobStatus.JOB_LOCK_ALREADY_EXISTS;
      }
      else
      {
        for (int nLock = 0; nLock < MAX_LOCK_RETRIES; nLock++)
        {
          if (!EncoreMailbag.FileMove(sOriginalFilename, sLockFilename)) LogOp("Error", "Move attempt failed");
          if (File.Exists(sLockFilename)) { bResult = MTAJobStatus.JOB_STATUS_OK; break; }
          else if (!File.Exists(sOriginalFilename)) { bResult = MTAJobStatus.JOB_TAKEN_BY_ANOTHER_MTA; break; }
        }
      }

      return bResult;
    }

    /// <summary>
    /// Cleans up after a finished job. The locked message is moved under its original name into the
    /// debug folder when that folder exists. Any copy still in the inbox is then deleted, along
    /// with the tracking and .822 files in the queue folder.
    /// </summary>
    private MTAJobStatus KillMessage(string sMessageFile)
    {
      MTAJobStatus bResult = MTAJobStatus.JOB_STATUS_UNKNOWN;

      string sLockedMessageFile = InboxPath(MTALockFileName(sMessageFile));
      string sDebugMessageFile = DebugPath(sMessageFile);
      string sTrackingFile = QueuePath(MTATrackingFileName(sMessageFile));
      string sRFC822File = QueuePath(MTARFC822FileName(sMessageFile));

      // The debug copy is made only when a debug path is configured and its folder exists. When
      // the move succeeds, the inbox check below finds nothing left to delete.
      if ((sDebugMessageFile != "") && Directory.Exists(DebugPath()) && EncoreMailbag.FileMove(sLockedMessageFile, sDebugMessageFile)) 
      { 
        _Logger("Moved to debug archive [" + sDebugMessageFile + "]", Logger.Level.Essential); 
      }
      if (System.IO.File.Exists(sLockedMessageFile))
      {
        Logger.LogDiagnostic("Deleting message file [" + sLockedMessageFile + "]"); 
        EncoreMailbag.FileDelete(sLockedMessageFile);
      }

      Logger.LogDiagnostic("Deleting tracking file [" + sTrackingFile + "]"); 
      EncoreMailbag.FileDelete(sTrackingFile);

      Logger.LogDiagnostic("Deleting RFC822 file [" + sRFC822File + "]");
      EncoreMailbag.FileDelete(sRFC822File);

      Logger.LogEssential("Deleted message file [" + sLockedMessageFile + "], deleted tracking file [" + sTrackingFile + "], deleted RFC822 file [" + sRFC822File + "]" );

      return bResult;
    }

    /// <summary>
    /// Renames a locked job back to its original name inside sPath. The last-write time is stamped
    /// first, with the given date or the current UTC time, which sets the job's place in the
    /// last-write ordering of later scans. A failure, including an unparsable date, returns
    /// JOB_UNLOCK_FAILED.
    /// </summary>
    protected MTAJobStatus UnlockJob(string sPath, string sFile, string sDateTime = "")
    {
      MTAJobStatus bResult = MTAJobStatus.JOB_UNLOCK_FAILED;

      string sLockedMessageFile = sPath + MTALockFileName(sFile);
      string sFinalMessageFile = sPath + sFile;
      try
      {
        if (sDateTime != "") File.SetLastWriteTimeUtc(sLockedMessageFile, DateTime.Parse(sDateTime));
        else File.SetLastWriteTimeUtc(sLockedMessageFile, DateTime.UtcNow);
        if (EncoreMailbag.FileMove(sLockedMessageFile, sFinalMessageFile)) bResult = MTAJobStatus.JOB_STATUS_OK;
      }
      catch (Exception e) { TraceLogger.WriteException("EncoreMTA::UnlockJob", e); }

      return bResult;
    }

    #endregion

    #region Special Message Handling

    /// <summary>
    /// Create X-Receiver tracking information
    /// </summary>
    public bool CreateXReceiverTrackingFile(ref Encore_MTA_Message MTAMsg, ref bool bNewMessage)
    {
      // True means failure. An exception is converted into ErrorMessage.
      bool bResult = false;

      try
      {
        Debug("If X-Receiver tracking (XML) file exist - then resuming processing");
        // When earlier tracking state exists for this message, the saved list is loaded instead of
        // parsing the message again. This is how a job unlocked during a stop resumes without
        // repeating finished deliveries.
        if (MTAMsg.ResumeProcessing())
        {
          if (!MTAMsg.Load())
          {
            bResult = true; MTAMsg.ErrorMessage = "Error loading X-Receiver tracking file";
          }
          else
          {
            LogMessageHeaders(ref MTAMsg);
            // A resumed message without an SQL id counts as new, so server mode still inserts it
            // into the database.
            if (MTAMsg.IDMessageInSQL == 0) bNewMessage = true;
          }
          
        }
        else
        {
          Debug("Create X-Receiver Tracking File");
          Debug("Creating X-Receiver initial tracking file");
          if (!MTAMsg.CreateFromMessage())
          {
            bResult = true;
            MTAMsg.ErrorMessage = "Error creating X-Receiver tracking file";
          }
          else
          {
            LogMessageHeaders(ref MTAMsg);
            bNewMessage = true;
          }
        }
        if (!bResult)
        {
          // Runs only after a successful load or create. An empty recipient list then fails the
          // message by default.
          bResult = HandleNoXReceivers(ref MTAMsg);
          if (bResult)
          {
            MTAMsg.ErrorMessage = "No X-Receiver headers found";
          }
        }
      }
      catch (Exception e) { TraceLogger.WriteException("EncoreMTA::CreateXReceiverTrackingFile", e); MTAMsg.ErrorMessage = FormatException(e); bResult = true; }

      return bResult;
    }

    /// <summary>
    /// Process X-Receiver routes
    /// </summary>
    public bool ProcessXReceiverRoutes(ref Encore_MTA_Message MTAMsg)
    {
      // Resolves, in index order, every entry whose status is still empty. Find searches the live
      // list, so entries appended during this loop with an empty status (for example by
      // AddNewRoute) are reached and resolved in the same pass. A stop or a failure breaks the
      // loop, but the list is saved either way, so resolved entries persist.
      bool bResult = false;

      try
      {
        int nRouteIdx = MTAMsg.Find(0, "status", "");
        if (nRouteIdx == -1) _Logger("All X-Receiver routes resolved", Logger.Level.Essential);
        else
        {
          while (nRouteIdx >= 0)
          {
            bResult = ProcessRoute(nRouteIdx, ref MTAMsg);
            if (bStopRequested | bResult) break;

            nRouteIdx = MTAMsg.Find(nRouteIdx + 1, "status", "");
          }

          // The save runs even after a failed route, so a later resume keeps the statuses already
          // set.
          if (!MTAMsg.Save())
          {
            bResult = true;
            MTAMsg.ErrorMessage = "Unable to save revised X-Receiver tracking file.";
          }
        }
      }
      catch (Exception e)
      {
        TraceLogger.WriteException("EncoreMTA::ProcessXReceiverRoutes", e);
        MTAMsg.ErrorMessage = FormatException(e);
        bResult = true;
      }

      return bResult;
    }

    /// <summary>
    /// For each unprocessed "unknown" entry: a non-local route without a default gateway is given
    /// status "found" and the default mailbox, so DeliverMessages sends it to the mailroom. A local
    /// route, or one flagged for the default gateway, goes to LocalUnknownRouteHandler instead.
    /// Changes are made in memory only.
    /// </summary>
    public bool ProcessOutboundSMTPRoutes(ref Encore_MTA_Message MTAMsg)
    {
      bool bResult = false;

      try
      {
        int nTrackIdx = MTAMsg.Find(0, "status", MTARouteStatusString.ROUTE_UNKNOWN);
        if( nTrackIdx >= 0 )
          _Logger("Processing Outbound SMTP routes", Logger.Level.Essential);
       
        while (nTrackIdx >= 0)
        {
          var messageTrackItem = new XReceiverTrackingItem();
          MTAMsg.Get(nTrackIdx, ref messageTrackItem);

          if (!messageTrackItem.Processed)
          {
            if (!IsLocalDomain(messageTrackItem.Route) && !messageTrackItem.DefaultGateway)
            {
              // An empty default mailbox means none is configured, and the message fails.
              string sDefaultMailbox = GetDefaultMailbox();
              if (sDefaultMailbox != "")
              {
                messageTrackItem.Status = MTARouteStatusString.ROUTE_FOUND;
                messageTrackItem.Mailbox = sDefaultMailbox;
                MTAMsg.Set(nTrackIdx, ref messageTrackItem);
                _Logger("Setting [" + messageTrackItem.Route + "] to default mailroom", Logger.Level.Essential);
              }
              else
              {
                bResult = true;
                MTAMsg.ErrorMessage = "Failed to find default mailroom for [" + messageTrackItem + "]";
              }
            }
            else
            {
              // The handler may change the entry at this index. The next search starts after it.
              LocalUnknownRouteHandler(ref MTAMsg, nTrackIdx);
            }
          }

          nTrackIdx = MTAMsg.Find(nTrackIdx + 1, "status", MTARouteStatusString.ROUTE_UNKNOWN);
        }
      }
      catch (Exception e)
      {
        TraceLogger.WriteException("EncoreMTA::ProcessOutboundSMTPRoutes", e);
        MTAMsg.ErrorMessage = FormatException(e);
        bResult = true;
      }

      return bResult;
    }

    /// <summary>
    /// Build list of mailboxes that require archiving
    /// </summary>
    protected int BuildArchiveMailboxList(ref Encore_MTA_Message MTAMsg, ref System.Collections.ArrayList listMailboxes, string sStatus, bool bIncludeProcessed = false)
    {
      // Adds one value for each matching entry to listMailboxes: the route for a roaming entry,
      // otherwise its mailbox. Values already in the list are skipped. The list is appended to,
      // not cleared, so the returned count includes whatever it held before.
      int nRouteIdx = MTAMsg.Find(0, "status", sStatus);
      while (nRouteIdx >= 0)
      {
        XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
        MTAMsg.Get(nRouteIdx, ref trackItem);

        if ((!trackItem.Processed) | bIncludeProcessed)
        {
          // A roaming entry's route belongs to a foreign account, so the route itself stands in
          // for a mailbox.
          if (trackItem.Roaming)
          {
            if (!listMailboxes.Contains(trackItem.Route)) listMailboxes.Add(trackItem.Route);
          }
          else
          {
            if (!listMailboxes.Contains(trackItem.Mailbox)) listMailboxes.Add(trackItem.Mailbox);
          }
        }

        nRouteIdx = MTAMsg.Find(nRouteIdx + 1, "status", sStatus);
      }

      return listMailboxes.Count;
    }

    /// <summary>
    /// Build list of destination mailboxes to be used for delivering for a particular message
    /// </summary>
    protected int BuildMailboxList(ref Encore_MTA_Message MTAMsg, ref System.Collections.ArrayList listMailboxes, string sStatus, bool bIncludeProcessed = false)
    {
      // Adds to the caller's list the distinct mailboxes of entries with the given status,
      // skipping processed entries unless asked. It returns the list's total count, including
      // earlier contents.
      int nRouteIdx = MTAMsg.Find(0, "status", sStatus);
      while (nRouteIdx >= 0)
      {
        XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
        MTAMsg.Get(nRouteIdx, ref trackItem);
        if (((!trackItem.Processed) | bIncludeProcessed) && (!listMailboxes.Contains(trackItem.Mailbox))) listMailboxes.Add(trackItem.Mailbox);
        nRouteIdx = MTAMsg.Find(nRouteIdx + 1, "status", sStatus);
      }

      return listMailboxes.Count;
    }

    /// <summary>
    /// Build list of X-Receiver addresses 
    /// </summary>
    protected int BuildXReceiverList(ref Encore_MTA_Message MTAMsg, ref System.Collections.ArrayList listXReceivers, string sField, string sData)
    {
      // Appends the route of every entry whose sField equals sData, in tracking order, and logs
      // each one. Later helpers such as SetXReceiverListToProcessed rely on that order.
      int nRouteIdx = MTAMsg.Find(0, sField, sData);
      while (nRouteIdx >= 0)
      {
        XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
        MTAMsg.Get(nRouteIdx, ref trackItem);

        listXReceivers.Add(trackItem.Route);
        _Logger("Mailbox route [" + trackItem.Route + "]", Logger.Level.Essential);
        nRouteIdx = MTAMsg.Find(nRouteIdx + 1, sField, sData);
      }

      return listXReceivers.Count;
    }

    /// <summary>
    /// Marks every matching entry processed and saves. The save result is returned, so true here
    /// means success, unlike the stage methods.
    /// </summary>
    private bool SetXReceiversToProcessed(ref Encore_MTA_Message MTAMsg, string sField, string sData)
    {
      int nRouteIdx = MTAMsg.Find(0, sField, sData);
      while (nRouteIdx >= 0)
      {
        XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
        MTAMsg.Get(nRouteIdx, ref trackItem);
        trackItem.Processed = true;
        MTAMsg.Set(nRouteIdx, ref trackItem);
        nRouteIdx = MTAMsg.Find(nRouteIdx + 1, sField, sData);
      }

      return MTAMsg.Save();
    }

    /// <summary>
    /// Finds each route in turn, searching forward from the previous hit, and marks it processed.
    /// The list must be in tracking order, as BuildXReceiverList gives it. When a route appears
    /// twice, each occurrence in the list maps to the next matching entry. True means the save
    /// succeeded.
    /// </summary>
    private bool SetXReceiverListToProcessed(ref Encore_MTA_Message MTAMsg, System.Collections.ArrayList listXReceivers)
    {
      int nTrackIdx = -1;
      foreach (string sRoute in listXReceivers)
      {
        XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
        nTrackIdx = MTAMsg.Find(nTrackIdx + 1, "route", sRoute);
        MTAMsg.Get(nTrackIdx, ref trackItem);
        trackItem.Processed = true;
        MTAMsg.Set(nTrackIdx, ref trackItem);
      }

      return MTAMsg.Save();
    }

    /// <summary>
    /// Groups the unprocessed "found" entries by mailbox and makes one DeliverMessageToMailbox call
    /// per mailbox with all of that mailbox's routes. Each group is marked processed and saved only
    /// after its delivery succeeds. A failed delivery marks the message failed; later mailboxes are
    /// still attempted.
    /// </summary>
    public bool DeliverMessages(ref Encore_MTA_Message MTAMsg)
    {
      bool bResult = false;

      try
      {
        Debug("DeliverMessages");
        System.Collections.ArrayList listMboxes = new System.Collections.ArrayList();
        // Only unprocessed "found" entries give mailboxes, so a resumed job does not deliver again
        // to mailboxes already done.
        BuildMailboxList(ref MTAMsg, ref listMboxes, "found");
        if (listMboxes.Count > 0) _Logger("Deliver to mailboxes", Logger.Level.Essential);
        System.Collections.ArrayList listRoutes = new System.Collections.ArrayList();
        foreach (string sMailbox in listMboxes)
        {
          BuildXReceiverList(ref MTAMsg, ref listRoutes, "mailbox", sMailbox);
        }
        List<string> list = listRoutes.Cast<string>().ToList();
        foreach (string sMailbox in listMboxes)
        {
          System.Threading.Thread.Sleep(10);
          System.Collections.ArrayList listXReceivers = new System.Collections.ArrayList();
          if (sMailbox == GetDefaultMailbox())
          {
            _Logger("Delivering [" + MTAMsg.sMessage + "] to default mailbox", Logger.Level.Essential);
          }
          else
          {
            _Logger("Delivering [" + MTAMsg.sMessage + "] to mailbox [" + sMailbox + "]", Logger.Level.Essential);
          }
          // The selection is by mailbox alone, so it includes every entry carrying that mailbox,
          // whatever its status or processed flag.
          if (BuildXReceiverList(ref MTAMsg, ref listXReceivers, "mailbox", sMailbox) > 0)
          {
            if (DeliverMessageToMailbox(MTAMsg, sMailbox, listXReceivers))
            {
              if (!SetXReceiverListToProcessed(ref MTAMsg, listXReceivers))
              {
                bResult = true;
                MTAMsg.ErrorMessage = "Unable to save revised X-Receiver tracking file.";
              }
            }
            else
            {
              bResult = true;
              MTAMsg.ErrorMessage = "Unable deliver message to [" + sMailbox + "] mailbox.";
            }
          }
        }
      }
      catch (Exception e) { TraceLogger.WriteException("EncoreMTA::DeliverMessages", e); MTAMsg.ErrorMessage = FormatException(e); bResult = true; }

      return bResult;
    }

    /// <summary>
    /// Builds an error text naming the method that caught the exception: Class::Method - File[N],
    /// then a line break and the exception message. The file name and line number come from debug
    /// symbols; without them the file part is empty and N is 0.
    /// </summary>
    public string FormatException(Exception ex)
    {
      StackTrace tmpStackTrace = new StackTrace(true);
      // Frame 0 is this method; frame 1 is the catch block that called it.
      StackFrame tmpStackFrame = tmpStackTrace.GetFrame(1);
      MethodBase tmpMethod = tmpStackFrame.GetMethod();
      return String.Format("{0}::{1} - {2}[{3}]\r\n{4}", tmpMethod.DeclaringType.Name, tmpMethod.Name, Path.GetFileName(tmpStackFrame.GetFileName()), tmpStackFrame.GetFileLineNumber(), ex.Message);
    }

    /// <summary>
    /// Collects every "default" entry into a single forward. The subject gets the UNKNOWN-RX
    /// prefix, and each route is appended to the body followed by the "\\n" marker. When the
    /// forward is sent, those entries are marked processed and saved. A failed send or save fails
    /// the message.
    /// </summary>
    private bool ProcessDefaultRecipientMessage(ref Encore_MTA_Message MTAMsg)
    {
      bool bResult = false;

      try
      {
        Debug("ProcessDefaultRecipientMessage");
        System.Collections.ArrayList listXReceivers = new System.Collections.ArrayList();
        if (BuildXReceiverList(ref MTAMsg, ref listXReceivers, "status", "default") > 0)
        {
          // With subject S and routes r1 and r2, the result is subject "UNKNOWN-RX: S" and a body
          // ending "...could not be found:\\n\\nr1\\nr2\\n".
          string sSubject = DEFAULTRX_SUBJECT + MTAMsg.Subject;
          string sMessageBody = DEFAULTRX_MESSAGE_BODY;
          foreach (string sXReceiver in listXReceivers)
          {
            sMessageBody += sXReceiver + "\\n";
          }

          if (AutoforwardToDefaultRecipient(MTAMsg, sSubject, sMessageBody))
          {
            if (!SetXReceiversToProcessed(ref MTAMsg, "status", "default"))
            {
              bResult = true;
              MTAMsg.ErrorMessage = "Unable to save revised X-Receiver tracking file.";
            }
          }
          else
          {
            bResult = true;
            MTAMsg.ErrorMessage = "Unable to deliver message to default recipient.";
          }
        }
      }
      catch (Exception e) { TraceLogger.WriteException("EncoreMTA::ProcessDefaultRecipientMessage", e); MTAMsg.ErrorMessage = FormatException(e); bResult = true; }

      return bResult;
    }

    /// <summary>
    /// Collects the unprocessed entries with the given status and marks them processed in memory.
    /// It then sends one NDR listing those routes to the message's return path. The list is saved
    /// only after the NDR is created. Failed creation or saving fails the message.
    /// </summary>
    public bool ProcessNDRs(ref Encore_MTA_Message MTAMsg, string sMTARouteStatus, string sReason)
    {
      bool bResult = false;

      try
      {
        Debug("ProcessNDRs");

        System.Collections.ArrayList listXReceivers = new System.Collections.ArrayList();
        int nRouteIdx = MTAMsg.Find(0, "status", sMTARouteStatus);
        if (nRouteIdx >= 0)
        {
          EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_ESSENTIAL, "Processing Non-Delivery Reports for \"{0}\" routes", sMTARouteStatus);
        }
        while( nRouteIdx >= 0 ) 
        {
          XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
          MTAMsg.Get(nRouteIdx, ref trackItem);
          // Processed entries are skipped, so a route already reported, or handled in some other
          // way, gets no second NDR.
          if (!trackItem.Processed)
          {
            listXReceivers.Add(trackItem.Route);
            trackItem.Processed = true;
            MTAMsg.Set(nRouteIdx, ref trackItem);
          }

          nRouteIdx = MTAMsg.Find(nRouteIdx + 1, "status", sMTARouteStatus);
        }

        if (listXReceivers.Count > 0)
        {
          // No NDR is sent for an auto-submitted original, which avoids report loops. The entries
          // stay marked in memory even so.
          if (!MTAMsg.AutoSubmitted)
          {
            if (!CreateNDR(MTAMsg.GetReturnPath(), MTAMsg.Subject, listXReceivers, sReason, "", "", MTAMsg.Date))
            {
              bResult = true;
              MTAMsg.ErrorMessage = "Unable to create NDR for " + MTAMsg.XSender;
            }
            else
            {
              if (!MTAMsg.Save())
              {
                bResult = true;
                MTAMsg.ErrorMessage = "Unable to save revised X-Receiver tracking file.";
              }
            }
          }
          else
          {
            EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_ESSENTIAL, "ProcessNDRs:::NDR will not be sent as original message {0} was auto-submitted.", MTAMsg.MessageID);
          }
          
        }
      }
      catch (Exception e) { TraceLogger.WriteException("EncoreMTA::ProcessNDRs", e); MTAMsg.ErrorMessage = FormatException(e); bResult = true; }

      return bResult;
    }

    /// <summary>
    /// Writes one detail line with the label padded to 12 characters. A null value is logged as
    /// empty. A value that already starts with "[" is written as it is; any other value is wrapped
    /// in brackets, so "3" becomes "[3]".
    /// </summary>
    private void LogMessageHeader(string sAttribute, string sText)
    {
      string sTmpText = "";
      if (sText != null) sTmpText = sText;

      // Callers pass values such as "[123] (bytes)" that already carry their own brackets and a
      // suffix.
      if (sTmpText.StartsWith("["))
        _Logger(" " + sAttribute.PadRight(12) + " " + sTmpText, Logger.Level.Essential);
      else
        _Logger(" " + sAttribute.PadRight(12) + " [" + sTmpText + "]", Logger.Level.Essential);
    }

    /// <summary>
    /// Logs a readable summary of the message. Tracking data (scan count, X-Sender, X-Receivers,
    /// subject, date, return path, report requests) comes from MTAMsg. MIME details (size, content
    /// type, recipients, attachments, nested messages) need the raw file parsed with Chilkat. If
    /// parsing fails, only a warning replaces those details.
    /// </summary>
    protected virtual void LogMessageHeaders(ref Encore_MTA_Message MTAMsg)
    {
      bool bLoadedMessage = false;
      string sTmpText = "";

      Chilkat.Email tmpMessage = new Chilkat.Email();
      // A load exception is treated as a failed load, so logging never stops message processing.
      try { bLoadedMessage = tmpMessage.LoadEml(MTAMsg.sMessageFilename); }
      catch { }

      _Logger("Message details for [" + MTAMsg.sMessage + "]", Logger.Level.Essential);
      if (MTAMsg.OriginatingMailbox != string.Empty) _Logger("Originating from mailbox [" + MTAMsg.OriginatingMailbox + "]", Logger.Level.Essential);

      // A load failure is only a warning here. The fields that need the parsed message are skipped
      // below.
      if (!bLoadedMessage)
      {
        _Logger("", Logger.Level.Essential);
        _Logger("  Warning: Unable to load message; not all information can be shown.", Logger.Level.Essential);
        _Logger("", Logger.Level.Essential);
      }
      
      if (bLoadedMessage)
      {
        if (tmpMessage.IsMultipartReport()) LogMessageHeader("Message Type", "Report");
        else LogMessageHeader("Message Type", "IPM");
        LogMessageHeader("Message Size", "[" + tmpMessage.Size.ToString() + "] (bytes)");
      }
      
      LogMessageHeader("Scan Count", MTAMsg.MTAScanCount.ToString());
      LogMessageHeader("X-Sender", MTAMsg.XSender.ToLower());

      for (Int32 nReceiverAddressIdx = 0; nReceiverAddressIdx < MTAMsg.Count(); nReceiverAddressIdx++)
      {
        XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
        MTAMsg.Get(nReceiverAddressIdx, ref trackItem);
        LogMessageHeader("X-Receiver", trackItem.Route.ToLower());
      }

      sTmpText = "";
      if (MTAMsg.FromDisplayName.Trim() != "") sTmpText = "\"" + MTAMsg.FromDisplayName.Trim() + "\" ";
      if (MTAMsg.FromAddress.Trim() != "") sTmpText = sTmpText + "<" + MTAMsg.FromAddress.Trim().ToLower() + ">";
      LogMessageHeader("Sender/From", sTmpText);

      if (bLoadedMessage)
      {
        for (Int32 nReceiverAddressIdx = 0; nReceiverAddressIdx < tmpMessage.NumTo; nReceiverAddressIdx++)
        {
          sTmpText = "";
          if (tmpMessage.GetToName(nReceiverAddressIdx).Trim() != "") sTmpText = "\"" + tmpMessage.GetToName(nReceiverAddressIdx).Trim() + "\" ";
          if (tmpMessage.GetToAddr(nReceiverAddressIdx).Trim() != "") sTmpText = sTmpText + "<" + tmpMessage.GetToAddr(nReceiverAddressIdx).Trim().ToLower() + ">";
          LogMessageHeader("Recipient ", "[" + sTmpText + "] (To)");
        }

        for (Int32 nReceiverAddressIdx = 0; nReceiverAddressIdx < tmpMessage.NumCC; nReceiverAddressIdx++)
        {
          sTmpText = "";
          if (tmpMessage.GetCcName(nReceiverAddressIdx).Trim() != "") sTmpText = "\"" + tmpMessage.GetCcName(nReceiverAddressIdx).Trim() + "\" ";
          if (tmpMessage.GetCcAddr(nReceiverAddressIdx).Trim() != "") sTmpText = sTmpText + "<" + tmpMessage.GetCcAddr(nReceiverAddressIdx).Trim().ToLower() + ">";
          LogMessageHeader("Recipient ", "[" + sTmpText + "] (Cc)");
        }

        for (Int32 nReceiverAddressIdx = 0; nReceiverAddressIdx < tmpMessage.NumBcc; nReceiverAddressIdx++)
        {
          sTmpText = "";
          if (tmpMessage.GetBccName(nReceiverAddressIdx).Trim() != "") sTmpText = "\"" + tmpMessage.GetBccName(nReceiverAddressIdx).Trim() + "\" ";
          if (tmpMessage.GetBccAddr(nReceiverAddressIdx).Trim() != "") sTmpText = sTmpText + "<" + tmpMessage.GetBccAddr(nReceiverAddressIdx).Trim().ToLower() + ">";
          LogMessageHeader("Recipient ", "[" + sTmpText + "] (Bcc)");
        }
      }

      LogMessageHeader("Subject", MTAMsg.Subject);
      LogMessageHeader("Date", MTAMsg.Date);
      LogMessageHeader("Message ID", MTAMsg.MessageID);

      if (MTAMsg.HighPriority) LogMessageHeader("Priority", "High");
      else LogMessageHeader("Priority", "Normal");
      
      LogMessageHeader("Reply To", MTAMsg.ReplyTo);
      LogMessageHeader("Return Path", MTAMsg.ReturnPath);

      if (bLoadedMessage)
      {
        sTmpText = tmpMessage.GetHeaderField("content-type");
        if (sTmpText == null) sTmpText = "";
        // Keeps only the media type before the first ";". For example, "multipart/mixed;
        // boundary=x" is logged as "multipart/mixed".
        int nSeperatorPos = sTmpText.IndexOf(";");
        if (nSeperatorPos > 0) sTmpText = sTmpText.Substring(0, nSeperatorPos);
        LogMessageHeader("Content Type", sTmpText);
        LogMessageHeader("Charset", tmpMessage.Charset);
        LogMessageHeader("Language", tmpMessage.Language);
        LogMessageHeader("Encoding", tmpMessage.GetHeaderField("content-transfer-encoding"));
      }
      
      if (MTAMsg.ReturnReceiptTo.Trim() == "") LogMessageHeader("DSN Request", "No");
      else LogMessageHeader("DSN Request", "[Yes] (" + MTAMsg.ReturnReceiptTo.Trim().ToLower() + ")");

      if (MTAMsg.DispositionNotificationTo.Trim() == "") LogMessageHeader("MDN Request", "No");
      else LogMessageHeader("MDN Request", "[Yes] (" + MTAMsg.DispositionNotificationTo.Trim().ToLower() + ")");

      if (bLoadedMessage)
      {
        if (tmpMessage.HasPlainTextBody()) LogMessageHeader("Plain Text", "Yes");
        else LogMessageHeader("Plain Text", "No");
        if (tmpMessage.HasHtmlBody()) LogMessageHeader("HTML Text", "Yes");
        else LogMessageHeader("HTML Text", "No");

        if (tmpMessage.ReceivedEncrypted) LogMessageHeader("Encrypted", "Yes");
        else LogMessageHeader("Encrypted", "No");

        if (tmpMessage.ReceivedSigned) LogMessageHeader("Signed", "Yes");
        else LogMessageHeader("Signed", "No");

        if (tmpMessage.NumAttachments > 0) LogMessageHeader("Attachments", tmpMessage.NumAttachments.ToString());
        else LogMessageHeader("Attachments", "None");

        for (Int32 nAttachmentIdx = 0; nAttachmentIdx < tmpMessage.NumAttachments; nAttachmentIdx++)
        {
          string sPrompt = "Attach. (" + (nAttachmentIdx + 1).ToString() + ")";
          string sData = "[" + tmpMessage.GetAttachmentFilename(nAttachmentIdx) + "] (" + tmpMessage.GetAttachmentSize(nAttachmentIdx).ToString() + " bytes)";
          LogMessageHeader(sPrompt, sData);
        }

        if (tmpMessage.NumAttachedMessages > 0) LogMessageHeader("Messages", tmpMessage.NumAttachedMessages.ToString());
        else LogMessageHeader("Messages", "None");

        for (Int32 nMessageIdx = 0; nMessageIdx < tmpMessage.NumAttachedMessages; nMessageIdx++)
        {
          string sFilename = tmpMessage.GetAttachedMessageFilename(nMessageIdx);
          Chilkat.Email tmpEmail = tmpMessage.GetAttachedMessage(nMessageIdx);

          string sPrompt = "Message (" + (nMessageIdx + 1).ToString() + ")";
          string sData = "[" + tmpEmail.Subject + "] (" + tmpEmail.Size.ToString() + " bytes)";
          LogMessageHeader(sPrompt, sData);
        }
      }

      tmpMessage.Dispose();
    }

    /// <summary>
    /// Checks the route's syntax with EmailValidator. One fixed postmaster route that the validator
    /// rejects is accepted anyway. Every decision is logged.
    /// </summary>
    private bool ValidateRoute( string route )
    {
      bool bValid = EmailValidator.Validate(route, false, false);
      if(!bValid && route.Equals("postmaster@hub", StringComparison.OrdinalIgnoreCase))
      {
        _Logger("Postmaster", Logger.Level.Essential);
        bValid = true;
      }
      _Logger(string.Format("ValidateRoute {0} {1}", route, bValid), Logger.Level.Essential);

      return bValid;
    }

    /// <summary>
    /// Resolves one tracking entry and stores its status. Checks run in order: syntax, then the
    /// server postmaster, then distribution lists, then the mailbox lookup; the first one that
    /// settles the status wins. The result is true only when a postmaster handler fails. The entry
    /// is written back with Set whatever the outcome.
    /// </summary>
    protected bool ProcessRoute(int nRouteIdx, ref Encore_MTA_Message MTAMsg)
    {
      bool bResult = false;

      MTARouteStatus nMTAStatus = MTARouteStatus.ROUTE_UNKNOWN;

      XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
      MTAMsg.Get(nRouteIdx, ref trackItem);
      string sRoute = trackItem.Route;

      LogOp("X-Receiver", "[" + sRoute + "] (" + (1 + nRouteIdx).ToString() + " of " + MTAMsg.Count().ToString() + ")");

      // A route that fails validation skips every lookup and becomes "illegal", which later gets
      // an NDR with the illegal-address reason.
      if (ValidateRoute(sRoute)) //Check for invalid recipient
      {
        // Postmaster routes are special only in server mode. In client mode they go through the
        // normal lookups.
        if ((MTAMode == MTAModes.SERVER) && IsPostmasterAddress(sRoute))
        {
          nMTAStatus = MTARouteStatus.ROUTE_POSTMASTER;
          _Logger("X-Receiver is local postmaster", Logger.Level.Essential);

          // The prefix picks the postmaster process. A postmaster route without either prefix is
          // just marked "postmaster" and processed.
          if( sRoute.Trim().ToLower().StartsWith("p2." ) )
          {
            _Logger("Message is for P2 postmaster process.", Logger.Level.Essential);
            bResult = CreateXReceiverHeadersFromLocalP2Headers(ref MTAMsg);
          }
          else if (sRoute.Trim().ToLower().StartsWith("mvg."))
          {
            _Logger("Message is for MVG postmaster process.", Logger.Level.Essential);
            bResult = MVGPostmasterMessageHandler(ref MTAMsg);
          }

        }

        // Distribution lists are checked only when the route is not a postmaster route.
        if (nMTAStatus == MTARouteStatus.ROUTE_UNKNOWN)
        {
          bool bIllegalSender = false;
          // A list match settles the entry: "dlist" when the sender may post, "violation" when
          // not. Either way the entry is processed and gets no NDR.
          if (ProcessDistributionList(sRoute, ref MTAMsg, ref bIllegalSender))
          {
            if (bIllegalSender)
            {
              nMTAStatus = MTARouteStatus.ROUTE_VIOLATION;
              LogOp("DL Disallowed", "[" + sRoute + "] is a distribution list but sender [" + MTAMsg.XSender.Trim().ToLower() + "] is not allowed.");
            }
            else
            {
              nMTAStatus = MTARouteStatus.ROUTE_DLIST;
              LogOp("DL Match", "[" + sRoute + "] is distribution list");
            }
          }
        }

        string sMailbox = string.Empty;
        bool bRouteForeign = false;
        // Mailbox lookup, the last resort. sMailbox and bRouteForeign are filled by FindMailbox.
        if (nMTAStatus == MTARouteStatus.ROUTE_UNKNOWN)
        {
          string sTmpStr = string.Empty;

          nMTAStatus = FindMailbox(sRoute, MTAMsg.RemoteConfigMessage, ref sMailbox, ref bRouteForeign, ref sTmpStr);

          // A mailbox that accepts only system messages takes this message when it is a system
          // message.
          if ((nMTAStatus == MTARouteStatus.ROUTE_SYSTEM_MESSAGES_ONLY) && (MTAMsg.SystemMessage))
          {
            nMTAStatus = MTARouteStatus.ROUTE_FOUND;
          }

          // A ixmeren match is delivered like a found mailbox, with its stream name kept on the
          // tracking item.
          if (nMTAStatus == MTARouteStatus.ROUTE_IXMEREN)
          {
            trackItem.Ixmeren = true;
            trackItem.IxmerenStream = sTmpStr; //ixmerenstream
            nMTAStatus = MTARouteStatus.ROUTE_FOUND;
          }

          if (nMTAStatus == MTARouteStatus.ROUTE_FOUND)
          {
            LogOp("Mailbox match", "[{0}] belongs to [{1}]", new object[] { sRoute, sMailbox });

            if (!MTAMsg.SystemMessage)
            {
              // A foreign route is flagged roaming, so archiving uses the route rather than the
              // mailbox.
              trackItem.Roaming = bRouteForeign;
              // When inbound rules match in server mode, the quarantine and tagging results are
              // copied onto the entry so delivery can apply them. A match that requests none of
              // quarantine, subject tag, banner or attachment wrapping means the rules overruled
              // delivery. In client mode every match is an overrule.
              if (ProcessInboundMailboxRules(ref MTAMsg, nRouteIdx, sRoute, sMailbox))
              {
                if (MTAMode == MTAModes.SERVER)
                {
                  trackItem.OtherQuarantineMatchingFilterTypes = MTAMsg.OtherQuarantineMatchingFilterTypes;
                  trackItem.QuarantineMatchingFilterType = MTAMsg.QuarantineMatchingFilterType;
                  trackItem.OtherQuarantineReasons = MTAMsg.OtherQuarantineReasons; 
                  trackItem.QuarantineReason = MTAMsg.QuarantineReason;
                  trackItem.Quarantined = MTAMsg.QuarantineMessage;

                  trackItem.TagSubjectLine = MTAMsg.TagSubjectLine;
                  trackItem.TagSubjectThreat = MTAMsg.TagSubjectThreat;
                  trackItem.AddBannerToMessageBody = MTAMsg.AddBannerToMessageBody;
                  trackItem.SendMessageAsAttachment = MTAMsg.SendMessageAsAttachment;
                  if (!MTAMsg.QuarantineMessage && !MTAMsg.TagSubjectLine && !MTAMsg.AddBannerToMessageBody && !MTAMsg.SendMessageAsAttachment)
                  {
                    nMTAStatus = MTARouteStatus.ROUTE_OVERRULED;  //we don't quarantine
                  }
                }
                else
                {
                  nMTAStatus = MTARouteStatus.ROUTE_OVERRULED;   //Client side we don't want to process these mailbox rules (tagging quarantine etc)
                }
              }
            }
          }
        }
      
        // Statuses that end handling (overruled, dlist, violation, postmaster) also set processed.
        // Disabled, system-messages-only, denied and unknown stay unprocessed so the NDR stages
        // report them. Found and remove-attachments keep the mailbox for delivery. Any other
        // value, such as ROUTE_DEFAULT or ROUTE_AUTOFORWARD, is stored as "unknown".
        switch (nMTAStatus)
        {
          case MTARouteStatus.ROUTE_OVERRULED: trackItem.Status = MTARouteStatusString.ROUTE_OVERRULED; trackItem.Processed = true; break;
          case MTARouteStatus.ROUTE_DLIST: trackItem.Status = MTARouteStatusString.ROUTE_DLIST; trackItem.Processed = true; break;
          case MTARouteStatus.ROUTE_VIOLATION: trackItem.Status = MTARouteStatusString.ROUTE_VIOLATION; trackItem.Processed = true; break;
          case MTARouteStatus.ROUTE_POSTMASTER: trackItem.Status = MTARouteStatusString.ROUTE_POSTMASTER; trackItem.Processed = true; break;
          case MTARouteStatus.ROUTE_DISABLED: trackItem.Status = MTARouteStatusString.ROUTE_DISABLED; LogOp("Unknown", "[" + sRoute + "] disabled"); break;
          case MTARouteStatus.ROUTE_SYSTEM_MESSAGES_ONLY: trackItem.Status = MTARouteStatusString.ROUTE_SYSTEM_MESSAGES_ONLY; LogOp("Unknown", "[" + sRoute + "] system messages only"); break;
          case MTARouteStatus.ROUTE_FOUND: trackItem.Status = MTARouteStatusString.ROUTE_FOUND; trackItem.Mailbox = sMailbox; break;
          case MTARouteStatus.ROUTE_DENIED: trackItem.Status = MTARouteStatusString.ROUTE_DENIED; LogOp("Unkown", "[" + sRoute + "] denied"); break;
          case MTARouteStatus.ROUTE_REMOVE_ATTACHMENTS: trackItem.Status = MTARouteStatusString.ROUTE_REMOVE_ATTACHMENTS; trackItem.Mailbox = sMailbox; break;
          default: trackItem.Status = MTARouteStatusString.ROUTE_UNKNOWN; LogOp("Unknown", "[" + sRoute + "] not found"); break;
        }
      }
      else
      {
        // Illegal entries stay unprocessed, so ProcessNDRs later reports them with
        // NDR_REASON_ILLEGAL_EMAIL.
        trackItem.Status = MTARouteStatusString.ROUTE_ILLEGAL;
        LogOp("Illegal", "[" + sRoute + "] invalid email address");
      }

      /* Update routing information */
      MTAMsg.Set(nRouteIdx, ref trackItem);

      return bResult;
    }

    /// <summary>
    /// Thin wrapper that traces the address before delegating to the subclass's expansion.
    /// </summary>
    private bool ProcessDistributionList(string sAddress, ref Encore_MTA_Message MTAMsg, ref bool bIllegalSender)
    {
      /* If distribution list then resolve SMTP addresses for members of DL */
      Debug("ProcessDistributionList(" + sAddress + ")");

      return ExpandDistributionList(sAddress, ref MTAMsg, ref bIllegalSender);
    }

    /// <summary>
    /// Adds an auto-message target without duplicates. If an entry with the same route and status
    /// already exists (ignoring case), the on-behalf-of route is added to its parameters, trimmed
    /// and lower-cased, unless already present. Otherwise a new unprocessed entry is appended with
    /// that parameter as given. It returns true when it merged into an existing entry.
    /// </summary>
    protected bool AddAutoRoute(ref Encore_MTA_Message MTAMsg, string sRoute, string sStatus, string sOnBehalfOfRoute)
    {
      bool bFound = false;

      int nRouteIdx = MTAMsg.Find(0, "route", sRoute);
      while (nRouteIdx >= 0)
      {
        XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
        MTAMsg.Get(nRouteIdx, ref trackItem);

        // Merging means two accounts auto-forwarding to the same target produce one entry with two
        // parameters. CreateAutoMessages then sends one message that lists both.
        if (trackItem.Status.Trim().ToLower() == sStatus.Trim().ToLower())
        {
          if (!trackItem.Parameters.Contains(sOnBehalfOfRoute.Trim().ToLower()))
          {
            trackItem.Parameters.Add(sOnBehalfOfRoute.Trim().ToLower());
            MTAMsg.Set(nRouteIdx, ref trackItem);
          }
          bFound = true;
          break;
        }
        nRouteIdx = MTAMsg.Find(nRouteIdx + 1, "route", sRoute);
      }

      // The appended entry is unprocessed with no mailbox. The auto-message stages find it by its
      // status.
      if (!bFound) {
        MTAMsg.Add(sRoute, false, "", sStatus, false, sOnBehalfOfRoute);
      }

      return bFound;
    }

    /// <summary>
    /// Appends the route only when no entry already has it, and returns true when it did append.
    /// The default empty status leaves the new entry for ProcessXReceiverRoutes to resolve in the
    /// same pass.
    /// </summary>
    protected bool AddNewRoute(ref Encore_MTA_Message MTAMsg, string sRoute, string sMailbox = "", string sStatus = "")
    {
      bool bFound = false;
      int nRouteIdx = MTAMsg.Find(0, "route", sRoute);
      if (nRouteIdx == -1)
      {
        _Logger("Adding [" + sRoute + "] to tracking list", Logger.Level.Essential);
        MTAMsg.Add(sRoute, false, sMailbox, sStatus, false, "");
        bFound = true;
      }

      return bFound;
    }

    /// <summary>
    /// Each of these three wrappers calls CreateAutoMessages only when at least one entry has its
    /// status. They pass the original subject; the prefix is added inside.
    /// </summary>
    private bool ProcessAutoforwardMessages(ref Encore_MTA_Message MTAMsg)
    {
      EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_DEBUG, "ProcessAutoforwardMessages");
      bool bResult = false;

      if (MTAMsg.Find(0, "status", "autoforward") >= 0)
      {
        EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_DEBUG, "Auto-forward routes identified.");       
        bResult = CreateAutoMessages(ref MTAMsg, "autoforward", MTAMsg.Subject, AUTOFORWARD_MESSAGE_BODY);
      }

      return bResult;
    }

    private bool ProcessAutocopyMessages(ref Encore_MTA_Message MTAMsg)
    {
      EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_DEBUG, "ProcessAutocopyMessages");
      bool bResult = false;

      if (MTAMsg.Find(0, "status", "autocopy") >= 0)
      {
        EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_DEBUG, "Auto-copy routes identified.");
        bResult = CreateAutoMessages(ref MTAMsg, "autocopy", MTAMsg.Subject, AUTOCOPY_MESSAGE_BODY);
      }

      return bResult;
    }

    private bool ProcessRejectNotificationMessages(ref Encore_MTA_Message MTAMsg)
    {
      EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_DEBUG, "ProcessRejectNotificationMessages");
      bool bResult = false;

      if (MTAMsg.Find(0, "status", "rejectnotification") >= 0)
      {
        EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_DEBUG, "Reject Notification routes identified.");
        bResult = CreateAutoMessages(ref MTAMsg, "rejectnotification", MTAMsg.Subject, REJECTNOTIFICATION_MESSAGE_BODY);
      }

      return bResult;
    }

    /// <summary>
    /// For each unprocessed entry with the given status, sends one auto-message and marks the entry
    /// processed once it is created. An entry whose message fails stays unprocessed, without
    /// failing the message. Only an exception fails it.
    /// </summary>
    private bool CreateAutoMessages(ref Encore_MTA_Message MTAMsg, string sStatus, string sSubject, string sMessageBody)
    {
      bool bResult = false;
      try
      {
       
        EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_DETAIL, "CreateAutoMessages({0} , {1})", sStatus, sSubject);
        int nRouteIdx = MTAMsg.Find(0, "status", sStatus);
        while (nRouteIdx >= 0)
        {
          string sTmpSubject = sSubject;

          XReceiverTrackingItem trackItem = new XReceiverTrackingItem();
          MTAMsg.Get(nRouteIdx, ref trackItem);

          if (!trackItem.Processed)
          {
            // An auto-submitted original gets no auto-message, to avoid mail loops; the entry is
            // still closed.
            if (MTAMsg.AutoSubmitted)
            {
              trackItem.Processed = true;
              MTAMsg.Set(nRouteIdx, ref trackItem);
              EncoreUtils.TraceLogger.WriteLine(EncoreUtils.TraceLogger.TRACE_ESSENTIAL, "Auto-Message will not be sent as original message {0} was auto-submitted.", MTAMsg.MessageID);
            }
            else
            {
              AutoMessageTypeEnum autoMessagePreference = AutoMessageTypeEnum.SendAlways;

              // The preference comes from the sending account when one is known. Otherwise it
              // comes from the first on-behalf-of parameter, and a missing parameter leaves the
              // SendAlways default.
              if (MTAMsg.OriginatingMailbox != string.Empty)
              {
                autoMessagePreference = this.GetAutoMessagePreferenceByAccountID(MTAMsg.OriginatingMailbox);
              }
              else
              {
                try
                {
                  autoMessagePreference = this.GetAutoMessagePreferenceByRoute(trackItem.Parameters[0]);
                }
                catch { }
              }

              // SendAlways, or any reject notification, gets the new wrapped style. Any other
              // preference gets an old-style copy sent from the postmaster.
              if (autoMessagePreference == AutoMessageTypeEnum.SendAlways ||
                  sStatus == "rejectnotification")
              {
                string tmpOverrideSender = string.Empty;

                if (sStatus == "autoforward")
                {
                  sTmpSubject = AUTOFORWARD_SUBJECT + sSubject;
                }
                else if (sStatus == "autocopy")
                {
                  sTmpSubject = Encore_MTA.AUTOCOPY_SUBJECT + sSubject;
                }
                else if (sStatus == "rejectnotification")
                {
                  sTmpSubject = Encore_MTA.REJECTNOTIFICATION_SUBJECT + sSubject;

                  // For SendAlertToPrimary, the notification is sent from the primary route of the
                  // account it is on behalf of. If there is no parameter, or no route is found,
                  // the empty override makes CreateAutoMessage use the postmaster.
                  if (autoMessagePreference == AutoMessageTypeEnum.SendAlertToPrimary)
                  {
                    try
                    {
                      tmpOverrideSender = FindPrimaryRoute(trackItem.Parameters[0]);
                    }
                    catch
                    {
                    }
                  }
                }

                string sTmpMessageBody = sMessageBody;
                // Address parameters are listed after " on behalf of:". For example, parameters r1
                // and r2 turn "...attention" into "...attention on behalf of:\\n\\nr1\\nr2\\n".
                // Parameters that are not addresses are left out. An entry with no parameters just
                // gets a closing ".".
                if (trackItem.Parameters.Count > 0)
                {
                  bool bFound = false;
                  foreach (string sParameter in trackItem.Parameters)
                  {
                    if (trackItem.IsAddressParameter(sParameter))
                    {
                      if (!bFound) sTmpMessageBody += " on behalf of:\\n\\n";
                      bFound = true;
                      sTmpMessageBody += sParameter + "\\n";
                    }
                  }
                }
                else
                {
                  sTmpMessageBody += ".";
                }

                // Only a successful creation closes the entry, so a failed one is retried on a
                // later pass.
                if (CreateAutoMessage(MTAMsg.sRFC822Filename, MTAMsg.HighPriority, trackItem.Route, sTmpSubject, sTmpMessageBody, tmpOverrideSender))
                  {
                    trackItem.Processed = true;
                  MTAMsg.Set(nRouteIdx, ref trackItem);
                }

              }
              else
              {
                // The old style sends the original message itself, with a new Message-ID, from the
                // postmaster to the target.
                string sPostmasterAddress = GetPostmasterAddress();
                if (CreateOldStyleAutoMessage( MTAMsg.sRFC822Filename, sPostmasterAddress, trackItem.Route))
                {
                  trackItem.Processed = true;
                  MTAMsg.Set(nRouteIdx, ref trackItem);
                }
              }
            }
          }

          nRouteIdx = MTAMsg.Find(nRouteIdx + 1, "status", sStatus);
        }
      }
      catch (Exception e) { TraceLogger.WriteException("EncoreMTA::CreateAutoMessages", e); MTAMsg.ErrorMessage = FormatException(e); bResult = true; }

      return bResult;
    }

    /// <summary>
    /// Builds a wrapper message in the temp folder and copies it into the inbox as a new uniquely
    /// named .EML with X-Sender/X-Receiver and Auto-Submitted headers. The temp file is deleted and
    /// the new file is queued. The generated message then passes through ProcessMessage like any
    /// other.
    /// </summary>
    protected bool CreateAutoMessage( string sRFC822Filename, bool bHighPriority, string sReceiver, string sSubject, string sMessageBody, string strOverrideSender )
    {
      string strRFCTmpPath = InboxPath("MTA." + Guid.NewGuid().ToString() + EML_FILE_SUFFIX);

      string strSender = strOverrideSender;
      // An empty override falls back to the postmaster address.
      if (EncoreUtils.HelperUtils.IsEmpty(strSender))
      {
        strSender = GetPostmasterAddress();
      }

      var localBuildMessagePath = BuildAutoMessage(sRFC822Filename, bHighPriority, strSender, sSubject, sMessageBody, sReceiver);
      // The Auto-Submitted header makes the copy count as auto-submitted, which stops it from
      // triggering further auto-messages or NDRs.
      var result = CreateUniqueMessageInstance( localBuildMessagePath, strRFCTmpPath, strSender, sReceiver, new List<string>(), true/*Add X- Headers*/, false, true /*Add Auto Header*/, false, false );
      EncoreMailbag.FileDelete(localBuildMessagePath);

      AddToMTAInboxQueue(Path.GetFileName(strRFCTmpPath));

      return result;
    }

    /// <summary>
    /// Old-style auto-message: a copy of the original with a fresh Message-ID, addressed by X
    /// headers from sSender to sReceiver and queued like any new inbox file. The intermediate file
    /// is deleted afterwards.
    /// </summary>
    protected bool CreateOldStyleAutoMessage( string sRFC822Filename, string sSender, string sReceiver )
    {
      string strRFCTmpPath = InboxPath("MTA." + Guid.NewGuid().ToString() + EML_FILE_SUFFIX);

      string sMessageFile = BuildOldStyleAutoMessage(sRFC822Filename);

      // Arguments in order: X headers on, server header off, Auto-Submitted header on, no MDN and
      // no DSN request.
      bool result = CreateUniqueMessageInstance(sMessageFile, strRFCTmpPath, sSender, sReceiver, new List<string>(), true, false, true, false, false);

      AddToMTAInboxQueue(Path.GetFileName(strRFCTmpPath));

      // Cleanup the outbox of the built file.
      EncoreMailbag.FileDelete(sMessageFile);

      return result;
    }

    /// <summary>
    /// Writes a multipart/mixed message to a new temp file. It has a text/plain part holding the
    /// body, with each "\\n" marker becoming a line, and a message/rfc822 part holding the original
    /// file. Its Message-ID uses the postmaster's domain. The path is returned even when writing
    /// failed; the failure is only logged.
    /// </summary>
    protected string BuildAutoMessage(string sRFC822Filename, bool bHighPriority, string sSender, string sSubject, string sMessageBody, string sReceiver, MimeKit.InternetAddressList lstTo = null, MimeKit.InternetAddressList lstCc = null )
    {
      string sFile = TempPath("~" + Guid.NewGuid().ToString());
      string strPostmaster = GetPostmasterAddress();
      string strMessageID = Guid.NewGuid().ToString();
      string strDomain = GetDomain(strPostmaster);
      string strMessageIDHeader = "<" + strMessageID + "@" + strDomain + ">"; // Echange REQUIRES < >
      // The boundary already starts with "--_", and delimiter lines add another "--". A boundary
      // "--_x=_" therefore appears as "----_x=_" and, at the end, "----_x=_--".
      string sBoundary = "--_" + strMessageID.ToLower() + "=_";

      FileStream fStream = null;
      RFC822Writer msgWriter = null;
      try
      {
        fStream = new FileStream(sFile, FileMode.Create, FileAccess.Write);
        msgWriter = new RFC822Writer(fStream, new UTF8Encoding(false));

        // Write Headers
        msgWriter.WriteLine("From: <" + sSender + ">");

        // Explicit To and Cc lists replace the single receiver. Each list becomes one header
        // folded over several lines: the first line starts "To: " or "Cc: ", the others start with
        // a tab, and every line except the last ends with ",".
        if (lstTo != null || lstCc != null)
        {
          if (lstTo != null)
          {
            int i = 1;
            foreach (var addr in lstTo)
            {
              // For two To addresses a and b this writes "To: a," and then a tab followed by "b".
              var value = i == 1 ? "To: " : string.Format("{0}", '\t');
              value += addr;
              if (i < lstTo.Count)
              {
                value += ",";
              }
              msgWriter.WriteLine(value);
              i++;
            }
          }

          if (lstCc != null)
          {
            int i = 1;
            foreach (var addr in lstCc)
            {
              var value = i == 1 ? "Cc: " : string.Format("{0}", '\t');
              value += addr;
              if (i < lstCc.Count)
              {
                value += ",";
              }
              msgWriter.WriteLine(value);
              i++;
            }
          }
        }
        else
        {
          msgWriter.WriteLine("To: <" + sReceiver + ">");
        }
        msgWriter.WriteLine("Subject: " + sSubject);
        // The "r" format gives an RFC 1123 date in GMT.
        msgWriter.WriteLine("Date:" + DateTime.UtcNow.ToString("r"));
        msgWriter.WriteLine("Message-ID: " + strMessageIDHeader);
        if (bHighPriority)
        {
          msgWriter.WriteLine("X-Priority: 1 (High)");
          msgWriter.WriteLine("X-MSMail-Priority: High");
          msgWriter.WriteLine("Importance: High");
        }
        msgWriter.WriteLine("Return-Path:" + strPostmaster); // The envelope-from / return-path must be global to allow PASS DR releases
        msgWriter.WriteLine("MIME-Version: 1.0");
        // The quoted boundary must match the delimiter lines written below, each of which is "--"
        // plus the boundary.
        msgWriter.WriteLine("Content-Type: multipart/mixed; boundary=\"" + sBoundary + "\"");
        msgWriter.WriteLine("");
        msgWriter.WriteLine("This is a multi-part message in MIME format.");
        msgWriter.WriteLine("");

        // Write Message Body
        msgWriter.WriteLine("--" + sBoundary);
        msgWriter.WriteLine("Content-Transfer-Encoding: 7-bit");
        msgWriter.WriteLine("Content-Type: text/plain;");
        msgWriter.WriteLine("");

        // The split uses the two-character marker text, not newline characters. Real newlines in
        // the body are written unchanged inside a line.
        foreach (string sBodyLine in sMessageBody.Split(new string[] { "\\n" }, StringSplitOptions.None))
        {
          msgWriter.WriteLine(sBodyLine);
        }

        msgWriter.WriteLine("");
        msgWriter.WriteLine("--" + sBoundary);
        msgWriter.WriteLine("Content-Type: message/rfc822");
        msgWriter.WriteLine("");

        // The original RFC 822 file is appended unchanged as the body of the embedded part.
        msgWriter.AppendBodyFile(sRFC822Filename);

        msgWriter.WriteLine("");
        msgWriter.WriteLine("--" + sBoundary + "--");
      }
      catch (Exception e)
      {
        _Logger("Error: Failed to create [" + sFile + "]", Logger.Level.Essential);
        TraceLogger.WriteException("EncoreMTA::BuildAutoMessage", e);
      }

      // The writer and stream are closed outside the try, so both are released whether or not
      // writing succeeded.
      if (msgWriter != null) msgWriter.Close();
      if (fStream != null) fStream.Close();

      return sFile;
    }

    /// <summary>
    /// Copies the original file line by line into a new temp file. Only in the header section,
    /// before the first empty line, is a Message-ID header (matched ignoring case) replaced with a
    /// new id in the postmaster's domain. The path is returned even if copying failed.
    /// </summary>
    protected string BuildOldStyleAutoMessage(string sRFC822Filename)
    {
      string sFile = TempPath("~" + Guid.NewGuid().ToString());
      string strPostmaster = GetPostmasterAddress();
      string strMessageID = Guid.NewGuid().ToString();
      string strDomain = GetDomain(strPostmaster);
      string strMessageIDHeader = "<" + strMessageID + "@" + strDomain + ">"; // Echange REQUIRES < > 
      string sBoundary = "--_" + strMessageID.ToLower() + "=_";
      FileStream fStream = null;
      RFC822Writer msgWriter = null;

      try
      {
        fStream = new FileStream(sFile, FileMode.Create, FileAccess.Write);
        msgWriter = new RFC822Writer(fStream, new UTF8Encoding(false));

        IEnumerable<string> messageLines = File.ReadLines(sRFC822Filename);
        List<string> newText = new List<string>(messageLines);

        // After the first empty line everything is body and is copied verbatim, so a "Message-ID:"
        // line in the body stays as it is.
        bool bBodyStarted = false;
        foreach (string sLine in newText)
        {
          if(!bBodyStarted)
          {
          // The blank separator line is written before the switch to body mode.
          if (sLine == string.Empty)
          {
            msgWriter.WriteLine(sLine);
                bBodyStarted = true;
              }
            else if (sLine.StartsWithIgnoreCase("Message-ID:"))
          {
            msgWriter.WriteLine("Message-ID: " + strMessageIDHeader);
          }
          else
          {
            msgWriter.WriteLine(sLine);
          }
          }
          else
          {
            msgWriter.WriteLine(sLine);
          }
        }
      }
      catch (Exception e)
      {
        _Logger("Error: Failed to create [" + sFile + "]", Logger.Level.Essential);
        TraceLogger.WriteException("EncoreMTA::BuildOldStyleAutoMessage", e);
      }

      if (msgWriter != null) msgWriter.Close();
      if (fStream != null) fStream.Close();
      return sFile;
    }

    /// <summary>
    /// Decodes the first RFC 2047 encoded word at the start of sValue, in the form
    /// "=?charset?Q-or-B?text?". For "=?utf-8?B?SGk=?=" it takes charset "utf-8", encoding "base64"
    /// and text "SGk=" and passes them to DecodeString. Anything after that word is dropped.
    /// </summary>
    protected string DecodeSubject(string sValue)
    {
      string sResult = "";

      Chilkat.Crypt2 cCarlos = new Chilkat.Crypt2();
      // Decoding is tried only when the component unlock succeeds and the value starts with "=?".
      // In every other case the input comes back unchanged.
      if (cCarlos.UnlockComponent("CHILKAT_UNLOCK_CODE") && sValue.StartsWith("=?"))
      {
        string sProcessedPortion = sValue.Substring(2);

        // Each part must be non-empty: an index of 0 (as in "=??") or -1 (no delimiter) stops
        // decoding.
        int nIdx = sProcessedPortion.IndexOf("?");
        if (nIdx > 0)
        {
          string sCharset = sProcessedPortion.Substring(0, nIdx);
          sProcessedPortion = sProcessedPortion.Substring(nIdx + 1);

          nIdx = sProcessedPortion.IndexOf("?");
          if (nIdx > 0)
          {
            string sEncoding = sProcessedPortion.Substring(0, nIdx);

            if (sEncoding.ToLower() == "q") sEncoding = "quoted-printable";
            else if (sEncoding.ToLower() == "b") sEncoding = "base64";
            else sEncoding = "";

            if (sEncoding != "")
            {
              sProcessedPortion = sProcessedPortion.Substring(nIdx + 1);
              nIdx = sProcessedPortion.IndexOf("?");

              if (nIdx > 0)
              {
                string sEncodedText = sProcessedPortion.Substring(0, nIdx);
                sResult = cCarlos.DecodeString(sEncodedText, sCharset, sEncoding);
              }
            }
          }
        }
      }

      // An empty decode result, or any step that did not complete, falls back to the original
      // text.
      if (sResult == "") sResult = sValue;
      return sResult;
    }

    /// <summary>
    /// Makes a delivery report. When no body is supplied, a default text is built with the current
    /// UTC time as "yyyy-MM-dd HH:mm", the decoded subject, the recipient of the report and each
    /// listed route. drType chooses the MIME layout in CreateDSN.
    /// </summary>
    protected bool CreateDR(string sDRRecipient, string sSubject, System.Collections.ArrayList listXReceivers, string sMessageBody, string sDate, DeliveryReportTypeEnum drType)
    {
      if ((sMessageBody == "") || (sMessageBody == null))
      {
        sMessageBody = "\n";

        sMessageBody += "This is an automatically generated Delivery Status Notification from Northbridge Messaging.\n\n";
        sMessageBody += "Your message, detailed below, was successfully collected by the remote system at the following time:\n" + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm") + " (UTC).\n\n";

        sMessageBody += "Subject: " + DecodeSubject(sSubject) + "\n";
        sMessageBody += "Sender: " + sDRRecipient + "\n";
        sMessageBody += "Recipient(s):\n";

        foreach (string sXReceiver in listXReceivers) sMessageBody += sXReceiver.Trim() + "\n";

        sMessageBody += "\n\nNorthbridge Messaging\n";
      }

      return CreateDSN(DSNType.DSN_DELIVERY, sDRRecipient, listXReceivers, sSubject, sDate, sMessageBody, "", "", drType);
    }

    /// <summary>
    /// Makes a delay report. ProcessDSNRequestFile passes the request's reason as sMessageBody, so
    /// a non-empty reason becomes the whole body; only an empty one gets the default warning text.
    /// </summary>
    protected bool CreateDelayReport(string sDRRecipient, string sSubject, System.Collections.ArrayList listXReceivers, string sMessageBody, string sDate)
    {
      // The default body is built only for a null or empty argument.
      if ((sMessageBody == "") || (sMessageBody == null))
      {
        sMessageBody = "\n";

        sMessageBody += "This is an automatically generated Delivery Status Notification.\n\n";
        sMessageBody += "This is a warning message, you do not need to resend your message.\n\n";
        sMessageBody += "Delivery of your message, detailed below, has been delayed.\n\n";

        sMessageBody += "Subject: " + DecodeSubject(sSubject) + "\n";
        sMessageBody += "Sender: " + sDRRecipient + "\n";
        sMessageBody += "Recipient(s):\n";

        foreach (string sXReceiver in listXReceivers) sMessageBody += sXReceiver.Trim() + "\n";
      }
      return CreateDSN(DSNType.DSN_DELAY, sDRRecipient, listXReceivers, sSubject, sDate, sMessageBody, "", "", DeliveryReportTypeEnum.IMMEDIATE);
    }

    /// <summary>
    /// Makes an NDR to sNDRRecipient that lists the failed routes. The reason and note sections are
    /// appended even when the caller supplied its own body. A Sender line is added only when sender
    /// is given.
    /// </summary>
    protected bool CreateNDR(string sNDRRecipient, string sSubject, System.Collections.ArrayList listXReceivers, string sReason, string sMessageBody, string sNote, string sDate, string sender = null)
    {
      // An empty or null ("<>") return path gets no NDR. It returns true so callers treat the
      // routes as handled rather than failed.
      if ((sNDRRecipient == string.Empty) || (sNDRRecipient == "<>"))
      {
        _Logger("Error in Creating Non-Delivery Report (NDR) [No Recipient for NDR]", Logger.Level.Essential);
        return true;
      }

      _Logger("Creating Non-Delivery Report (NDR) for [" + sNDRRecipient.ToLower() + "]", Logger.Level.Essential);
      foreach (string sXReceiver in listXReceivers) LogOp(" Regarding", "[" + sXReceiver.ToLower() + "]");

      if ((sMessageBody == "") || (sMessageBody == null))
      {
        sMessageBody = "\n";

        sMessageBody += "This is an automatically generated Delivery Status Notification.\n\n";
        sMessageBody += "Information:\n\n";

        sMessageBody += "Subject: " + DecodeSubject(sSubject) + "\n";
        if (!string.IsNullOrEmpty(sender))
        {
          sMessageBody += "Sender: " + sender + "\n";
        }
        sMessageBody += "Sent: " + sDate + "\n\n";

        sMessageBody += "Delivery to the following recipients failed.\n\n";

        foreach (string sXReceiver in listXReceivers) sMessageBody += sXReceiver.Trim() + "\n";
      }

      // The reason text also goes to CreateDSN, which takes the enhanced status code from it.
      if ((sReason != "") && (sReason != null))
      {
        sMessageBody += "\n";
        sMessageBody += "Reason:";
        sMessageBody += "\n";
        sMessageBody += "\n";
        sMessageBody += sReason;
        sMessageBody += "\n";
      }

      if ((sNote != "") && (sNote != null))
      {
        sMessageBody += "\n";
        sMessageBody += "Note:";
        sMessageBody += "\n";
        sMessageBody += "\n";
        sMessageBody += sNote;
        sMessageBody += "\n";
      }

      return CreateDSN(DSNType.DSN_FAILED, sNDRRecipient, listXReceivers, sSubject, sDate, sMessageBody, sReason, sNote);
    }

    private string GetDomain(string sPostmaster = "")
    {
      if (sPostmaster == "")
      {
        sPostmaster = GetPostmasterAddress();
      }

      // This fallback includes the "@", so a generated Message-ID would contain two "@"
      // characters.
      string sResult = "@unknown";
      try
      {
        int nPos = sPostmaster.IndexOf('@');
        if (nPos > -1)
        {
          sResult = sPostmaster.Substring(nPos + 1);
        }
      }
      catch { }

      return sResult;
    }

    /// <summary>
    /// Builds a delivery-status message with MimeKit and queues it in the inbox. The message has
    /// X-Sender/X-Receiver headers, a UTF-8 text part holding sMessageBody, and a
    /// message/delivery-status part with one block per recipient. The file is written under the
    /// build suffix and renamed before queueing.
    /// </summary>
    protected bool CreateDSN(DSNType statusType, string sDSNRecipient, System.Collections.ArrayList recipientList, string sSubject, string sDate, string sMessageBody, string sReason = "", string sNote = "", DeliveryReportTypeEnum drType = DeliveryReportTypeEnum.IMMEDIATE)
    {
      string strPostmaster = GetPostmasterAddress();
      Guid messageId = Guid.NewGuid();
      string strMessageID = messageId.ToString();
      string strDomain = GetDomain(strPostmaster);

      MimeMessage message = new MimeMessage();
      Multipart multipart = null; 
      // IMMEDIATE reports use multipart/report with report-type delivery-status and a third part
      // of original headers. Other types use a multipart with subtype "mime" and no header part.
      if (drType == DeliveryReportTypeEnum.IMMEDIATE)
      {
        multipart = new MultipartReport("delivery-status");
      }
      else
      {
        multipart = new Multipart("mime");
      }

      string newFromAddress = strPostmaster;

      // A delivery report is sent from the primary route of the first listed recipient when one
      // exists, so recipientList must not be empty for this type.
      if ((statusType == DSNType.DSN_DELIVERY))
      {
        string primaryRoute = FindPrimaryRoute(recipientList[0].ToString());
        if (primaryRoute != string.Empty)
        {
          newFromAddress = primaryRoute;
        }
      }

      // The X headers give the generated report a sender and receiver, which are the envelope data
      // its tracking entries are built from.
      message.Headers.Add("x-sender", strPostmaster);
      message.Headers.Add("x-receiver", sDSNRecipient);
      message.Subject = string.Format("Delivery Status Notification ({0})", statusType);
      message.To.Add(new MailboxAddress("", sDSNRecipient));
      message.From.Add(new MailboxAddress("", newFromAddress));
      message.MessageId = strMessageID + "@" + strDomain;
	    message.Date = DateTimeOffset.UtcNow;
      message.MimeVersion = new Version("1.0");
      
      // Marks the report as an automatic reply (RFC 3834), so mail systems can recognise it and
      // avoid answering it.
      message.Headers.Add("Auto-Submitted", "auto-replied");
      
      MimePart bodyPart = new MimePart("text/plain");
      bodyPart.Content = new MimeContent(new MemoryStream(Encoding.UTF8.GetBytes(sMessageBody)), ContentEncoding.Default);
      bodyPart.ContentType.Charset = "utf-8";
      multipart.Add(bodyPart);

      string strReportInfo = string.Empty;
      // Each recipient block is preceded by a blank line, after one Reporting-MTA line naming this
      // host's FQDN.
      MimePart reportPart = new MimePart("message/delivery-status");
      switch (statusType)
      {
        case DSNType.DSN_DELIVERY:

          strReportInfo = string.Format("Reporting-MTA: dns; {0}", EncoreUtils.HelperUtils.GetFQDN());
          foreach (string sTmpRecipient in recipientList)
          {
            strReportInfo += Environment.NewLine;
            strReportInfo += Environment.NewLine + string.Format("Final-Recipient: rfc822;{0}", sTmpRecipient.Trim());
            strReportInfo += Environment.NewLine + "Action: relayed";
            strReportInfo += Environment.NewLine + "Status: 2.0.0";
            strReportInfo += Environment.NewLine + "Diagnostic-Code: smtp; #250 2.0.0 Successful Relay";
          }
          strReportInfo += Environment.NewLine;
          break;


        case DSNType.DSN_FAILED:

          strReportInfo = string.Format("Reporting-MTA: dns; {0}", EncoreUtils.HelperUtils.GetFQDN());
          foreach (string sTmpRecipient in recipientList)
          {
            strReportInfo += Environment.NewLine;
            strReportInfo += Environment.NewLine + string.Format("Final-Recipient: rfc822;{0}", sTmpRecipient.Trim());
            strReportInfo += Environment.NewLine + "Action: failed";

            // Matches x.y.z with each part one to three digits and no leading zero. The code is
            // used only when exactly one match is found, for example "5.4.1" from
            // NDR_REASON_ACCESS_DENIED; no match or several matches give "Status: 5.0.0".
            Regex regex = new Regex("[1-9]{1}[0-9]{0,2}\\.[1-9]{1}[0-9]{0,2}\\.[1-9]{1}[0-9]{0,2}");
            MatchCollection matches = regex.Matches(sReason);
            // A reason containing two codes, such as "5.1.1 ... 5.2.2", also falls back to the
            // generic status.
            if (matches.Count == 1)
            {
              strReportInfo += Environment.NewLine + string.Format("Status: {0}", matches[0].Value);
            }
            else
            {
              strReportInfo += Environment.NewLine + string.Format("Status: 5.0.0");
            }

            var noteText = sNote != string.Empty ? " The following note was provided: [" + sNote + "]" : string.Empty;
            strReportInfo += Environment.NewLine + "Diagnostic-Code: smtp; " + sReason + noteText;
          }
          strReportInfo += Environment.NewLine;
          break;

        case DSNType.DSN_DELAY:
          strReportInfo = string.Format("Reporting-MTA: dns; {0}", EncoreUtils.HelperUtils.GetFQDN());
          foreach (string sTmpRecipient in recipientList)
          {
            strReportInfo += Environment.NewLine;
            strReportInfo += Environment.NewLine + string.Format("Final-Recipient: rfc822;{0}", sTmpRecipient.Trim());
            strReportInfo += Environment.NewLine + "Action: delayed";
            // Delay blocks use this fixed status text and carry no Diagnostic-Code.
            strReportInfo += Environment.NewLine + "Status: 400 4.4.7 Message delayed";
          }
          strReportInfo += Environment.NewLine;
          break;
      }

      reportPart.Content = new MimeContent(new MemoryStream(Encoding.UTF8.GetBytes(strReportInfo)), ContentEncoding.Default);
      reportPart.ContentType.Charset = "utf-8"; 
      multipart.Add(reportPart);
      
      // The headers part repeats only the subject and date. To and Cc are written as placeholders.
      if (drType == DeliveryReportTypeEnum.IMMEDIATE)
      {
          MimePart bodyHeaders = new MimePart("text/rfc822-headers");
          string headerContent = string.Format("Subject: {0}", sSubject) + Environment.NewLine +
                                 string.Format("Date: {0}", sDate) + Environment.NewLine +
                                 "To: \"Unavailable\" <>" + Environment.NewLine +
                                 "Cc: \"Unavailable\" <>";
          bodyHeaders.Content = new MimeContent(new MemoryStream(Encoding.UTF8.GetBytes(headerContent)), ContentEncoding.Default);
          bodyHeaders.ContentType.Charset = "utf-8";
          multipart.Add(bodyHeaders);
      }

      message.Body = multipart;
      
      var msgFile = InboxPath(strMessageID + EML_FILE_SUFFIX);
      // The build suffix keeps the queue scan away from the file until the rename completes. The
      // report is queued only when that rename succeeds.
      message.DosWriteTo(msgFile + BUILD_FILE_SUFFIX);
      if (EncoreMailbag.FileMove(msgFile + BUILD_FILE_SUFFIX, msgFile))
      {
        AddToMTAInboxQueue(Path.GetFileName(msgFile));
        _Logger(string.Format("DSN Report ({0}) [{1}] created", statusType, msgFile), Logger.Level.Essential);
      }

      return true;
    }

    /// <summary>
    /// Saves every attachment of a remote-config message into sPath under a name with any directory
    /// part removed, skipping names that end up empty. The first .HDR attachment is saved under the
    /// build suffix and renamed only after all the others are written, so a scan for .HDR jobs sees
    /// it only once its companion files exist.
    /// </summary>
    protected void SaveRemoteConfigMessageAttachments(string sRFC822File, string sPath)
    {
      try
      {
        using (Chilkat.Email tmpEmail = new Chilkat.Email())
        {
          if (tmpEmail.LoadEml(sRFC822File))
          {
            if (tmpEmail.NumAttachments > 0)
            {
              string sFilename = "";
              for (Int32 nAttachmentIdx = 0; nAttachmentIdx < tmpEmail.NumAttachments; nAttachmentIdx++)
              {
                string sTmpFile = AttachmentFileName(tmpEmail.GetAttachmentFilename(nAttachmentIdx).Trim());
                if (sTmpFile != "")
                {
                  tmpEmail.SetAttachmentFilename(nAttachmentIdx, sTmpFile);
                  // Only the first .HDR attachment is held back; any later .HDR attachments are
                  // saved directly.
                  if ((sFilename == "") && (sTmpFile.Trim().ToLower().EndsWith(REMOTE_CONFIG_HDR_SUFFIX.ToLower())))
                  {
                    sFilename = sTmpFile;
                    tmpEmail.SetAttachmentFilename(nAttachmentIdx, sFilename + BUILD_FILE_SUFFIX);
                  }

                  _Logger("Saving  [" + Path.Combine(sPath, sTmpFile) + "]", Logger.Level.Essential);
                  tmpEmail.SaveAttachedFile(nAttachmentIdx, sPath);
                }
              }

              // The rename that releases the header file to a .HDR scan.
              if (sFilename != "")
              {
                EncoreMailbag.FileMove(Path.Combine(sPath, sFilename + BUILD_FILE_SUFFIX), Path.Combine(sPath, sFilename));
              }

            }
          }
        }
      }
      catch (Exception e) { TraceLogger.WriteException("EncoreMTA::SaveRemoteConfigMessageAttachments", e); }
    }

    /// <summary>
    /// Keeps the part after the last "\", "/" or ":", then trims it. "..\\x\\a.HDR" becomes
    /// "a.HDR", and "C:b.txt" becomes "b.txt".
    /// </summary>
    private static string AttachmentFileName(string sName)
    {
      string sResult = sName.Substring(sName.LastIndexOfAny(new char[] { '\\', '/', ':' }) + 1).Trim();
      // Bare "." or ".." names become empty, which makes the caller skip those attachments.
      if ((sResult == ".") || (sResult == "..")) sResult = "";
      return sResult;
    }

    protected bool CreateRemoteConfigMessage(string sXReceiver, ArrayList listAttachments, string strSubject)
    {
      System.Collections.ArrayList listXReceivers = new System.Collections.ArrayList();
      listXReceivers.Add(sXReceiver);

      return CreateRemoteConfigMessage(listXReceivers, listAttachments, strSubject);
    }

    /// <summary>
    /// Builds a remote-config message from the remote-config address to each receiver. It adds X
    /// headers, the remoteconfig sys header and the listed files as attachments, then saves it
    /// under the build suffix, renames it into the inbox and queues it. It returns false when there
    /// are no attachments, an attachment cannot be added, or saving fails.
    /// </summary>
    protected bool CreateRemoteConfigMessage(ArrayList listXReceivers, ArrayList listAttachments, string strSubject)
    {
      string strPostmaster = GetRemoteConfigAddress();
      Guid messageId = System.Guid.NewGuid();
      string strMessageID = messageId.ToString();
      string strMessageFile = InboxPath(strMessageID + EML_FILE_SUFFIX);
      // Attachments whose names end in "." plus the instance ID are renamed inside the message
      // without that last extension. With instance "A", "JOB.RCP.A" is attached as "JOB.RCP".
      string strRCPFileSuffix = "." + MTAInstanceID;

      Chilkat.Email tmpMessage = new Chilkat.Email();
      tmpMessage.AddHeaderField("x-gtmailplus-sys", Encore_MTA.REMOTE_CONFIG_USER);
      tmpMessage.AddHeaderField("x-sender", strPostmaster);
      foreach (string sXReceiver in listXReceivers)
      {
        tmpMessage.AddHeaderField("x-receiver", sXReceiver);
      }
      tmpMessage.Subject = strSubject;
      tmpMessage.Body = strSubject;
      tmpMessage.From = strPostmaster;
      foreach (string sXReceiver in listXReceivers)
      {
        tmpMessage.AddTo(sXReceiver, sXReceiver );
      }
      

      // Stays false for an empty attachment list, so no message is created without attachments.
      bool bResult = false;
      foreach (string sAttachmentFilename in listAttachments)
      {
        TraceLogger.WriteLine(TraceLogger.TRACE_ESSENTIAL, "Adding [{0}]", sAttachmentFilename);
        bResult = (tmpMessage.AddFileAttachment(sAttachmentFilename) != null);
        if (bResult)
        {
          // GetFileNameWithoutExtension also drops any directory part of the path, leaving just
          // the name.
          if (sAttachmentFilename.EndsWith(strRCPFileSuffix))
          {
            tmpMessage.SetAttachmentFilename(tmpMessage.NumAttachments - 1, Path.GetFileNameWithoutExtension(sAttachmentFilename));
          }
        }
        else
        {
          TraceLogger.WriteLine(TraceLogger.TRACE_ESSENTIAL, "Failed to add attachement");
          break;
        }
      }

      // Saving fails while an attachment file is still open. The exception is swallowed, and the
      // caller can retry on a later round.
      if (bResult)
      {
        try { bResult = tmpMessage.SaveEml(strMessageFile + BUILD_FILE_SUFFIX); }
        catch { /* Fails if attachment is open - re-try later */ }
      }

      tmpMessage.Dispose();
      if (bResult)
      {
        if (EncoreMailbag.FileMove(strMessageFile + BUILD_FILE_SUFFIX, strMessageFile))
        {
          AddToMTAInboxQueue(Path.GetFileName(strMessageFile));
          _Logger("Remote configuration message [" + strMessageFile + "] created", Logger.Level.Essential);
        }
      }

      // Removes a leftover build file after a failed save or rename, so a retry starts clean.
      if (File.Exists(strMessageFile + BUILD_FILE_SUFFIX))
      {
        TraceLogger.WriteLine(TraceLogger.TRACE_ESSENTIAL, "Removing build file [{0}]", strMessageFile + BUILD_FILE_SUFFIX);
        EncoreMailbag.FileDelete(strMessageFile + BUILD_FILE_SUFFIX);
      }

      return bResult;
    }

    /// <summary>
    /// Create copy of mail message
    /// </summary>
    /// <param name="bAddAutoHeader">Will add Auto-Submitted header to prevent auto receiver responses to stop mail loops</param>
    protected bool CreateUniqueMessageInstance(string sSource, string sTarget, string sXSender, string sXReceiver, List<string> extraHeaders, bool bAddXHeaders, bool bAddServerHeader, bool bAddAutoHeader, bool bAddMDNRequest, bool bAddDSNRequest )
    {
      // Convenience overload for a single receiver, with no MDN receiver, no message id and every
      // optional flag off.
      ArrayList tmpXReceiverList = new ArrayList();
      tmpXReceiverList.Add(sXReceiver);
      return CreateUniqueMessageInstance( sSource, sTarget, sXSender, tmpXReceiverList, extraHeaders, bAddXHeaders, bAddServerHeader, bAddAutoHeader, bAddMDNRequest, bAddDSNRequest, "", "", false, false, "", false, false );
    }
    
    /// <summary>
    /// Copies sSource to sTarget in one of three ways. If any header is to be added, the new header
    /// lines are written first and the whole original is copied after them. With only an MDN
    /// receiver, the header section is rewritten so it carries that single
    /// disposition-notification-to. Otherwise the file is copied plainly. Output always goes to
    /// sTarget plus the build suffix and is renamed to sTarget only once copying finished.
    /// </summary>
    protected bool CreateUniqueMessageInstance(string sSource, string sTarget, string sXSender, ArrayList listXReceivers, List<string> extraHeaders, bool bAddXHeaders, bool bAddServerHeader, bool bAddAutoHeader, bool bAddMDNRequest, bool bAddDSNRequest, string sMDNReceiver, string sIDMessage, bool addTemporaryAccountFlag = false, bool addJournalHeader = false, string journalAccount = "", bool addApprovalHeader = false, bool clientJournaledMessage = false)
    {
      bool bResult = false;
      bool bMsgCopied = false;

      FileStream sourceStream = null, tmpStream = null, targetStream = null;
      MemoryStream outStream = null;
      RFC822Reader msgReader = null;
      RFC822Writer msgWriter = null;

      // Non-short-circuit ORs; each operand is a plain value, so the result is the same as with
      // ||.
      if ((extraHeaders.Count > 0) | bAddServerHeader | bAddXHeaders | bAddAutoHeader | bAddMDNRequest | bAddDSNRequest | addJournalHeader | addApprovalHeader)
      {
        _Logger("Creating [" + sTarget + ".$$$]", Logger.Level.Essential);
        try
        {
          using ( tmpStream = sourceStream = new FileStream(sSource, FileMode.Open, FileAccess.Read))
          {
            using (outStream = new MemoryStream())
            {
              using (msgReader = new RFC822Reader(sourceStream, Encoding.UTF8))
              {
                using (msgWriter = new RFC822Writer(outStream, new UTF8Encoding(false)))
                {
                  // Added headers appear before every original header line.
                  if (bAddXHeaders)
                  {
                    msgWriter.WriteLine("x-sender: " + sXSender);
                    foreach (string sXReceiver in listXReceivers)
                    {
                      msgWriter.WriteLine("x-receiver: " + sXReceiver);
                    }
                  }

                  if (bAddAutoHeader)
                  {
                    msgWriter.WriteLine("x-gtmailplus-auto: " + DateTime.UtcNow.ToString("r"));
                    msgWriter.WriteLine("Auto-Submitted: auto-generated"); //RFC3834 - auto message header
                  }

                  if (bAddServerHeader)
                  {
                    msgWriter.WriteLine("x-gtmailplus-server: " + DateTime.UtcNow.ToString("r"));
                  }

                  foreach (string sExtraHeader in extraHeaders)
                  {
                    msgWriter.WriteLine(sExtraHeader);
                  }

                  if (bAddMDNRequest)
                  {
                    msgWriter.WriteLine("disposition-notification-to: <" + sXSender + ">");
                  }

                  if (bAddDSNRequest)
                  {
                    msgWriter.WriteLine("return-receipt-to: <" + sXSender + ">");
                  }

                  if (sIDMessage != string.Empty)
                  {
                    msgWriter.WriteLine("x-gtmailplus-id: " + sIDMessage);
                  }

                  if (addJournalHeader)
                  {
                    msgWriter.WriteLine("x-gtmailplus-sys: cjournal");
                  }

                  if (addTemporaryAccountFlag)
                  {
                    msgWriter.WriteLine("x-gt-temporary: true");
                  }

                  if (addApprovalHeader)
                  {
                    msgWriter.WriteLine("x-gtmailplus-approval-needed:  true");
                  }

                  // Copies the rest of the source, all of it in this branch, after the added
                  // headers.
                  msgWriter.BlockCopy(msgReader);
                  bMsgCopied = true;

                  using (targetStream = new FileStream(sTarget + BUILD_FILE_SUFFIX, FileMode.Create, FileAccess.Write))
                  {

                    // A journalled copy is parsed again from the memory buffer so its subject can
                    // be prefixed with "[JOURNALLED MESSAGE] " before writing.
                    if (clientJournaledMessage)
                    {
                      outStream.Position = 0;
                      var mimeMsg = MimeKit.MimeMessage.Load(outStream);
                      mimeMsg.Subject = "[JOURNALLED MESSAGE] " + mimeMsg.Subject;
                      mimeMsg.DosWriteTo(targetStream);
                    }
                    else
                    {
                      outStream.WriteTo(targetStream);
                    }
                  }
                }
              }
            }
          }
        }
        catch (Exception e) { TraceLogger.WriteException("EncoreMTA::CreateUniqueMessageInstance1", e); }
      }
      else if (sMDNReceiver != "")
      {
        _Logger("Creating [" + sTarget + ".$$$].", Logger.Level.Essential);
        try
        {
          using (tmpStream = sourceStream = new FileStream(sSource, FileMode.Open, FileAccess.Read))
          {
            using (targetStream = new FileStream(sTarget + BUILD_FILE_SUFFIX, FileMode.Create, FileAccess.Write))
            {
              using (msgReader = new RFC822Reader(sourceStream, Encoding.UTF8))
              {
                using (msgWriter = new RFC822Writer(targetStream, new UTF8Encoding(false)))
                {
                  // ReadLine fills sLine using the 20480-byte buffer and returns -1 at end of
                  // input. The new MDN header is written first, ahead of the original headers.
                  byte[] dummyArray = new byte[20480]; string sLine = "";
                  msgWriter.WriteLine("disposition-notification-to: " + sMDNReceiver);
                  while (msgReader.ReadLine(ref sLine, dummyArray) != -1)
                  {
                    // Any existing disposition-notification-to header is dropped (matched ignoring
                    // case), so the message ends up with exactly one.
                    if (!sLine.ToLower().StartsWith("disposition-notification-to: ".ToLower()))
                    {
                      msgWriter.WriteLine(sLine);
                    }
                    // The blank line ending the headers is written before the loop stops, so the
                    // body copy below follows it directly.
                    if (sLine == "") { break; }
                  }

                  // Copies the body, which starts after the blank line.
                  msgWriter.BlockCopy(msgReader);
                  bMsgCopied = true;
                }
              }
            }
          }
        }
        catch (Exception e) { TraceLogger.WriteException("EncoreMTA::CreateUniqueMessageInstance2", e); }
      }
      else
      {
        _Logger("Copying [" + sTarget + ".$$$] from [" + sSource + "]", Logger.Level.Essential);
        // Without added headers, a journalled copy is still re-parsed so its subject can be
        // prefixed. Any other message is copied byte for byte.
        if(clientJournaledMessage)
        {
          using (tmpStream = sourceStream = new FileStream(sSource, FileMode.Open, FileAccess.Read))
          {
            bMsgCopied = true;
            using (targetStream = new FileStream(sTarget + BUILD_FILE_SUFFIX, FileMode.Create, FileAccess.Write))
            {
              var mimeMsg = MimeKit.MimeMessage.Load(sourceStream);
              mimeMsg.Subject = "[JOURNALLED MESSAGE] " + mimeMsg.Subject;
              mimeMsg.DosWriteTo(targetStream);
            }
          }
        }
        else
        {
        // The final argument allows an existing build file to be replaced.
        bMsgCopied = EncoreMailbag.FileCopy(sSource, sTarget + BUILD_FILE_SUFFIX, true);
      }
      }

      // The rename happens only when a copy completed. An exception in the first two branches
      // leaves bMsgCopied false, so sTarget is not created.
      if (bMsgCopied)
      {
        _Logger("Renaming [" + sTarget + ".$$$] to [" + Path.GetFileName(sTarget) + "]", Logger.Level.Essential);
        bResult = EncoreMailbag.FileMove(sTarget + BUILD_FILE_SUFFIX, sTarget);
      }

      return bResult;
    }

    /// <summary>
    /// Returns the lower-cased, trimmed text after the first "@". A route without "@" comes back
    /// whole, lower-cased and trimmed.
    /// </summary>
    public string GetDomainFromAddress(string sRoute)
    {
      string sDomain = sRoute.Trim().ToLower();
      int nIdx = sDomain.IndexOf("@");
      if (nIdx > -1) sDomain = sDomain.Substring(nIdx + 1);
      return sDomain;
    }

    #endregion

    /// <summary>
    /// Header names in lower case with their ": " separator, so they can be compared directly with
    /// the start of lower-cased header lines. A few entries, such as X_PRIORITY_HIGH_HEADER,
    /// include the value as well.
    /// </summary>
    public class MessageHeaders
    {
      public const string X_GTMAILPLUS_DEFAULT_HEADER = "x-gtmailplus-default: ";
      public const string X_GTMAILPLUS_SERVER_HEADER = "x-gtmailplus-server: ";
      public const string X_GTMAILPLUS_CLIENT_HEADER = "x-gtmailplus-client: ";
      public const string X_GTMAILPLUS_AUTO_HEADER = "x-gtmailplus-auto: ";

      public const string X_GTMAILPLUS_SYS_HEADER = "x-gtmailplus-sys: ";
      public const string X_GTMAILPLUS_SYS_REMOTECONFIG = "remoteconfig";
      public const string X_GTMAILPLUS_SYS_RAFT = "raft";
      public const string X_GTMAILPLUS_SYS_SENTINEL = "sentinel";
      public const string X_GTMAILPLUS_SYS_MAIL4CREW = "mail4crew";
      public const string X_GTMAILPLUS_SYS_CJOURNAL = "cjournal";
      public const string X_GTMAILPLUS_SYS_SJOURNAL = "sjournal";

      public const string X_GTMAILPLUS_IDMESSAGE_HEADER = "x-gtmailplus-id: ";

      public const string X_GTMAILPLUS_APPROVAL_NEEDED = "x-gtmailplus-approval-needed: ";

      public const string X_SENDER_HEADER = "x-sender: ";
      public const string SENDER_HEADER = "sender: ";
      public const string X_RECEIVER_HEADER = "x-receiver: ";
      public const string X_ENVELOPE_TO_HEADER = "x-envelope-to: ";
      public const string MESSAGE_ID_HEADER = "message-id: ";
      public const string SUBJECT_HEADER = "subject: ";
      public const string DATE_HEADER = "date: ";
      public const string FROM_HEADER = "from: ";
      public const string TO_HEADER = "to: ";
      public const string CC_HEADER = "cc: ";
      public const string BCC_HEADER = "bcc: ";
      public const string RETURN_PATH_HEADER = "return-path: ";
      public const string REPLY_TO_HEADER = "reply-to: ";
      public const string IN_REPLY_TO_HEADER = "in-reply-to: ";
      public const string RECEIVED_HEADER = "received: ";
      public const string CONTENT_TYPE_HEADER = "content-type: ";
      public const string AUTO_SUBMITTED_HEADER = "auto-submitted: ";

      public const string PLAINTEXT_ID = "text/plain";
      public const string HTMLTEXT_ID = "text/html";
      public const string RFC822_ID = "message/rfc822";
      public const string REPORT_ID = "multipart/report";
      public const string MULTIPARTALTERNATIVE_ID = "multipart/alternative";
      public const string MULTIPARTDIGEST_ID = "multipart/digest";
      public const string MULITPARTMIXED_ID = "multipart/mixed";
      public const string MULTIPARTRELATED_ID = "multipart/related";
      public const string MULITPARTSIGNED_ID = "multipart/signed";
      public const string APPLICATION_X_PKCS_ID = "application/x-pkcs7";

      public const string DSN_REQUEST_HEADER = "return-receipt-to: ";
      public const string MDN_REQUEST_HEADER = "disposition-notification-to: ";

      public const string X_PRIORITY_HIGH_HEADER = "x-priority: 1";             // Keep lower case for searching
      public const string X_MSMAIL_PRIORITY_HIGH_HEADER = "x-msmail-priority: high";   // Keep lower case for searching
      public const string IMPORTANCE_HIGH_HEADER = "importance: high";          // Keep lower case for searching

      public const string X_GT_TEMPORARY = "x-gt-temporary: true";

      public const string X_SPAM_SCORE = "x-spam-score: ";
      public const string X_SPAM_FLAG = "x-spam-flag: ";
      public const string X_AMAVIS_ALERT = "x-amavis-alert: ";

      public const string X_ESETRESULT = "x-esetresult";

      public const string X_LASTLINE = "x-lastline";

      public const string X_GT_MTAScanCount = "x-gt-mta-scan-count";

      /// <summary>
      /// Characters that start a folded header continuation line, as BuildAutoMessage writes for
      /// multi-address To and Cc headers.
      /// </summary>
      public const char TAB_CHAR = '\t';
      public const char SPACE_CHAR = ' ';
    }
  }
}
