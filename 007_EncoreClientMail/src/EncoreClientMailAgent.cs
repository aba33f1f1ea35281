/*
 * Runs the mail side of the client as a Windows service. The constructor builds the settings,
 * user, backup and history stores (the last two on SQLite files in the database folder), the MTA,
 * mail delivery, a UDP server and the job processor, and registers the WCF service types; OnStart
 * opens firewall ports and starts them, and OnStop stops them again. A maintenance timer fires
 * after 5 seconds and then hourly to reapply folder permissions, send daily quota emails and do
 * monthly cleanup, keeping LastDaily and LastMonthly in agent settings so each runs once per
 * period. A separate 10-minute timer processes auto attachments. Support requests are turned into
 * an EML with zipped config, data, logs and a directory listing and dropped into the comms pickup
 * folder.
 */
using System;
using System.ServiceModel;
using System.ServiceProcess;
using System.ServiceModel.Description;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Timers;

using Chilkat;

using EncoreUtils;
using EncoreCodec;
using EncoreClientLibrary;
using EncoreClientLibrary.DAO;
using EncoreLibrary.SQLDBs;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.WCFService;
using EncoreClientLibrary.Classes;
using EncoreClientLibraryWCF;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.MailStore;

using MimeKit;
using System.Threading.Tasks;
using EncoreLibrary;
using System.Linq;

using System.Security.AccessControl;
using System.Security.Principal;
using Ixmeren.TraceLib;

namespace EncoreClientMail
{
  /// <summary>
  /// UseSynchronizationContext = false lets WCF callbacks on this service run on pool threads
  /// instead of being posted to a captured synchronization context.
  /// </summary>
  [CallbackBehavior(UseSynchronizationContext = false)]
  public class EncoreClientMailAgent : EncoreClientServiceBase, IEncoreCommonSupport
  {
    /// <summary>
    /// Runs once, before the first use of the type, so the Chilkat zip calls in the support message
    /// code follow an unlock call; the temporary Zip is disposed straight away.
    /// </summary>
    static EncoreClientMailAgent()
    {
      // Unlock Chilkat if it's used at all.
      using (Chilkat.Zip unlockCodeZip = new Chilkat.Zip())
      {
        unlockCodeZip.UnlockComponent("CHILKAT_UNLOCK_CODE");
      }
    }

    /// <summary>
    /// Passed to EncoreUDPServer and opened as an inbound UDP firewall rule in OnStart.
    /// </summary>
    const int m_iUDPReceive = 50130; //Main UDP Service Port
    /// <summary>
    /// Also opened as an inbound UDP firewall rule in OnStart, next to the receive port.
    /// </summary>
    const int m_iUDPReply = 50131;   //Main UDP Reply Port

    /// <summary>
    /// The data stores below are built in the constructor, and all but the backup and history
    /// stores are handed mMailSettingsDAO.
    /// </summary>
    ClientUserDataDAO mClientUserDataDAO;
    MailSettingsDAO mMailSettingsDAO;
    MailDeliveryFolderDAO mMailDeliveryFolderDAO;
    EncoreClientMTA mClientMTA;
    EncoreMailDelivery mMailDelivery;
    /// <summary>
    /// A new source is made on each start, so a token cancelled by an earlier OnStop cannot stop
    /// the newly started delivery.
    /// </summary>
    CancellationTokenSource mMailDeliveryCancellation;
    SupportDAO mSupportDAO;
    EncoreUDPServer mUDPServer;
    ClientJobProcessor m_ClientJobProcessor;
    EncoreCommsClient m_EncoreCommsClient;
    EncoreMailbagClient m_EncoreMailbagClient;
    EncoreTariffClient m_EncoreTariffClient;
    IBackupInfoDAO m_ifBackupInfoDAO;
    ClientAlertsClient m_ClientAlertsClient;
    ClientAutoAttachmentDAO m_AutoAttachmentDAO;
    ClientAutoSaveDAO m_AutoSaveDAO;
    ClientNamedUserDAO namedUserDAO;
    IHistory _history;
    /// <summary>
    /// Starts with a 5-second interval; after its first run the interval becomes m_HOURLY.
    /// </summary>
    private System.Timers.Timer m_MaintenanceTimer;
    /// <summary>
    /// Held for a whole maintenance run and by OnStop while stopping the timer, so OnStop waits for
    /// a run in progress to end before the timer is stopped.
    /// </summary>
    private object m_LockTimer;
    /// <summary>
    /// Stopped while it runs and started again afterwards, so auto attachment runs never overlap.
    /// </summary>
    private System.Timers.Timer m_AutoAttachmentTimer;
    private const int m_INITITAL = 5000; //Initial wait for timer
    /// <summary>
    /// 3,600,000 ms.
    /// </summary>
    private const int m_HOURLY = 1000 * 60 * 60; //Hourly wait for timer
    private Task _backupCleanupTask;
    private Task _roundcubePasswordResetChecker;
    /// <summary>
    /// The password checker loop waits on this event and ends once it is set.
    /// </summary>
    private ManualResetEvent _exitEvent = new ManualResetEvent(false);
    /// <summary>
    /// 600,000 ms; because the timer is restarted after each run, the gap is measured from the end
    /// of one run to the start of the next.
    /// </summary>
    private const int m_AUTOATTACHMENTINTERVAL = 1000 * 60 * 10; //10 minutes;
    /// <summary>
    /// Minutes, used as new TimeSpan(0, 5, 0) in RoundcubePasswordResetChecker.
    /// </summary>
    private const int PasswordCheckInterval = 5;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Wires the agent in dependency order: the settings DAO first because every other DAO takes
    /// it, the comms, mailbag, tariff and alerts clients before the job processor that receives
    /// them, and the processor before the DAOs that are handed it. The timers are created here, but
    /// only the auto attachment timer is started; the maintenance timer waits for OnStart.
    /// </summary>
    public EncoreClientMailAgent()
    {
      using (TraceLogger.LogEntryExit(5, "EncoreClientMailAgent()"))
      {
        InitializeComponent();

        // These types are added to the base class list m_ServiceTypes as the WCF services this
        // agent exposes.
        m_ServiceTypes.Add(typeof(EncoreConfigUserDataWCF));
        m_ServiceTypes.Add(typeof(EncoreConfigMailSettingsWCF));
        m_ServiceTypes.Add(typeof(EncoreConfigMailDeliveryFolderWCF));
        m_ServiceTypes.Add(typeof(BackupInfoWCF));
        m_ServiceTypes.Add(typeof(AutoAttachmentWCF));
        m_ServiceTypes.Add(typeof(AutoSaveWCF));
        m_ServiceTypes.Add(typeof(EncoreHistoryWCF));
        m_ServiceTypes.Add(typeof(NamedUserWCF));

        // Make sure the database directory exists
        string dbDirectory = HelperUtils.DataBasePath;

        // The folder has to exist before the SQLite connection strings below point at files inside
        // it.
        if (!Directory.Exists(dbDirectory))
        {
          Directory.CreateDirectory(dbDirectory);
        }

        SettingsCollection defaultSettings = EncoreClientSettings.GetDefaultEncoreClientMailSettings();
        List<string> updateSettings = EncoreClientSettings.GetUpdateSettings();

        // Built from the default mail settings and the list of settings to update; the DAOs on the
        // next lines all share this instance.
        mMailSettingsDAO = MailSettingsDAO.GetInstance(defaultSettings, updateSettings);
        mClientUserDataDAO = ClientUserDataDAO.GetInstance(mMailSettingsDAO);
        mMailDeliveryFolderDAO = MailDeliveryFolderDAO.GetInstance(mMailSettingsDAO);
        m_AutoAttachmentDAO = ClientAutoAttachmentDAO.GetInstance(mMailSettingsDAO);
        m_AutoSaveDAO = ClientAutoSaveDAO.GetInstance(mMailSettingsDAO);
        namedUserDAO = ClientNamedUserDAO.GetInstance(mMailSettingsDAO);

        // Backup records go in their own SQLite file in the database folder, given to
        // BackupInfoDAO.
        SQLDatabaseBase backupInformationDatabase = new SQLiteDatabase(GetSqlBackupInfoConnectionString(dbDirectory));
        m_ifBackupInfoDAO = BackupInfoDAO.GetInstance(backupInformationDatabase);
        m_ClientAlertsClient = ClientAlertsClient.GetInstance("ClientAlerts");

        // History is kept in History.db in the same folder; the instance is passed to the MTA and
        // used by GetRemaining for quota figures.
        SQLDatabaseBase historyInformationDatabase = new SQLiteDatabase(GetSqlHistoryConnectionString(dbDirectory));
        _history = HistoryDAO.GetInstance(historyInformationDatabase, true);


        mClientMTA = new EncoreClientMTA(mMailSettingsDAO, mClientUserDataDAO, mMailDeliveryFolderDAO, m_AutoSaveDAO, _history, m_AutoAttachmentDAO, namedUserDAO);
        mMailDelivery = new EncoreMailDelivery(mMailSettingsDAO, mClientUserDataDAO, mMailDeliveryFolderDAO, namedUserDAO);
        mSupportDAO = SupportDAO.GetInstance();
        // Registers this agent as the IEncoreCommonSupport implementation held by SupportDAO, so
        // that DAO can call back into this class.
        mSupportDAO.IFEncoreCommonSupport = this;

        // Receives on m_iUDPReceive and replies on m_iUDPReply; it is started in OnStart and
        // stopped in OnStop.
        mUDPServer = new EncoreUDPServer(m_iUDPReceive, m_iUDPReply);
        m_EncoreCommsClient = new EncoreCommsClient("Communications");
        m_EncoreMailbagClient = EncoreMailbagClient.GetInstance("Mailbag");
        m_EncoreTariffClient = EncoreTariffClient.GetInstance("Tariff");
        // The four clients begin starting here, before the job processor that uses them is built.
        m_EncoreCommsClient.BeginStart();
        m_EncoreMailbagClient.BeginStart();
        m_EncoreTariffClient.BeginStart();
        m_ClientAlertsClient.BeginStart();

        m_ClientJobProcessor = ClientJobProcessor.GetInstance(
            mClientUserDataDAO,
            m_EncoreCommsClient,
            mMailSettingsDAO,
            m_EncoreMailbagClient,
            m_EncoreTariffClient,
            this,
            m_ifBackupInfoDAO,
            m_ClientAlertsClient,
            mClientUserDataDAO,
            m_AutoAttachmentDAO,
            m_AutoSaveDAO,
            namedUserDAO,
            mMailDeliveryFolderDAO);

        // The processor is linked back into the user data and auto attachment DAOs only now,
        // because it had to be created from those DAOs first.
        mClientUserDataDAO.SetClientJobProcessor(m_ClientJobProcessor);
        m_AutoAttachmentDAO.SetClientJobProcessor(m_ClientJobProcessor);

        // Pickup and working folders are created before the event handlers below start acting on
        // them.
        CreateDirectories();

        // Gateway inserts and deletes create or remove that gateway's pickup subfolder.
        mClientUserDataDAO.OnGatewayEvent += new EncoreClientGatewayEventHandler(mUserDataDAO_OnGatewayEvent);
        // Any settings update reruns the system account check and custom setup.
        mMailSettingsDAO.OnSettingsUpdated += new EventHandler(mMailSettingsDAO_OnSettingsUpdated);
        mClientUserDataDAO.OnUserDataEvent += new EncoreUserDataEventHandler(mClientUserDataDAO_OnUserDataEvent);
        // Runs once per process start, before any timer fires.
        CheckHashedPasswords();

        // Set up a timer that triggers every hour. 
        m_MaintenanceTimer = new System.Timers.Timer(m_INITITAL);
        // Not started here; OnStart starts it after the service components are running.
        m_MaintenanceTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.m_MaintenanceTimer_Elapsed);
        m_LockTimer = new object();

        m_AutoAttachmentTimer = new System.Timers.Timer(m_AUTOATTACHMENTINTERVAL);
        m_AutoAttachmentTimer.Elapsed += new System.Timers.ElapsedEventHandler(AutoAttachmentTimer_Elapsed);
        // Started in the constructor, so auto attachment runs begin whether or not OnStart has
        // run.
        m_AutoAttachmentTimer.Start();

        // Folder deletion runs on a pool thread so the constructor does not wait for it.
        var clearBackupCleanup = new Task(ClearFailedBackups);
        clearBackupCleanup.Start();

      }
    }

    /// <summary>
    /// Deletes, with their contents, the top-level folders of EncoreBaseDir whose names start with
    /// "MailboxRepository20". A folder that cannot be deleted is logged and the loop goes on to the
    /// next.
    /// </summary>
    private void ClearFailedBackups()
    {
      foreach (var file in Directory.GetDirectories(HelperUtils.EncoreBaseDir, "MailboxRepository20*"))
      {
        try
        {
          Directory.Delete(file, true);
        }
        catch (Exception ex)
        {
          Logger.LogException("EncoreClientMailAgent::ClearFailedBackups()", ex);
        }
      }
    }

    /// <summary>
    /// Builds the connection string with the full path to History.db through
    /// GetSqlConnectionString.
    /// </summary>
    protected string GetSqlHistoryConnectionString(string dbDirectory)
    {
      // Use the full file path to the database, otherwise SQLite will create a new database in the library directory.
      string dbName = "History.db";

      return GetSqlConnectionString(dbDirectory, dbName);
    }

    /// <summary>
    /// Stops the timer on entry and restarts it in finally, so a slow run cannot overlap the next
    /// tick and the timer restarts even after an exception. The AutoAttachment licence flag is read
    /// on every tick, so turning it on or off takes effect without a restart.
    /// GetAutoAttachmentList(true) is materialised with ToList before being handed to the
    /// processor.
    /// </summary>
    private void AutoAttachmentTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      m_AutoAttachmentTimer.Stop();
      try
      {
        if (mMailSettingsDAO.GetLicence().AutoAttachment)
        {
          var items = m_AutoAttachmentDAO.GetAutoAttachmentList(true).ToList();
          AutoAttachmentProcessor processor = new AutoAttachmentProcessor(mMailSettingsDAO, items);
          processor.Process();
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("AutoAttachmentTimer_Elapsed", ex);
      }
      finally
      {
        m_AutoAttachmentTimer.Start();
      }

    }

    /// <summary>
    /// Holds m_LockTimer for the whole run, so OnStop cannot stop the timer halfway through. The
    /// three checks run in order, and an exception in one skips the ones after it until the next
    /// tick. Setting the interval in finally means the first run comes 5 seconds after start and
    /// each later run one hour after the previous one ends.
    /// </summary>
    private void m_MaintenanceTimer_Elapsed(object sender, ElapsedEventArgs e)
    {

      lock (m_LockTimer)
      {
        m_MaintenanceTimer.Stop();

        try
        {
          CheckRights();
          CheckForDaily();
          CheckForMonthly();
        }
        catch (Exception ex)
        {
          Logger.LogException("m_MaintenanceTimer_Elapsed", ex);
        }
        finally
        {
          // Just to give plenty of time for other things to occur. 
          m_MaintenanceTimer.Interval = m_HOURLY;
          m_MaintenanceTimer.Start();
        }
      }
    }

    /// <summary>
    /// One-time migration: while the hashed-passwords flag is false, every user is marked
    /// PasswordChanged and saved, then the flag is set so later starts skip this. If a save throws,
    /// the flag stays false and the whole list is processed again on the next start.
    /// </summary>
    private void CheckHashedPasswords()
    {
      if (!mMailSettingsDAO.GetHashedPasswords())
      {
        var users = mClientUserDataDAO.GetUserList();
        foreach (var user in users)
        {
          user.PasswordChanged = true;
          mClientUserDataDAO.SaveUser(user);
        }
        mMailSettingsDAO.SetHashedPasswords(true);
      }
    }

    /// <summary>
    /// Resolves the built-in Administrators group and Local System to account names, so they can be
    /// compared with the NTAccount identities read in RestrictDirectory. Each direct subfolder of
    /// EncoreBaseDir except Logs (name compared case-insensitively) is restricted; the base folder
    /// itself is not changed here.
    /// </summary>
    private void CheckRights()
    {
      //This is so that we can run it if needed for remote checking of special cases
      Logger.LogEssential("Checking rights");

      DirectoryInfo info = new DirectoryInfo(HelperUtils.EncoreBaseDir);

      SecurityIdentifier admin = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
      SecurityIdentifier system = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);

      IdentityReference idAdmin = admin.Translate(typeof(NTAccount));
      IdentityReference idSystem = system.Translate(typeof(NTAccount));

      List<IdentityReference> Identities = new List<IdentityReference> { idAdmin, idSystem };

      // Extra accounts from the settings to keep on each folder; they are matched
      // case-insensitively by account name.
      List<string> allowedEntities = mMailSettingsDAO.GetEncoreAllowedEntities();

      foreach (IdentityReference idReference in Identities)
      {
        Logger.LogEssential($"CheckRights - Built In - {idReference.Value}");
      }

      foreach (var allowedEntity in allowedEntities)
      {
        Logger.LogEssential($"CheckRights - Allowing - {allowedEntity}");
      }

      foreach (var sub in info.GetDirectories())
      {
        if (!sub.Name.Equals("Logs", StringComparison.OrdinalIgnoreCase))
        {
          RestrictDirectory(sub, Identities, allowedEntities);
        }
      }
    }

    /// <summary>
    /// Keeps the access rules whose identity equals one of the built-in principals or appears in
    /// allowedEntities, and logs each rule it excludes. Inheritance is then switched off without
    /// copying the inherited rules, and the kept rules are added back as explicit ones before the
    /// ACL is written. Any failure, such as access denied, is logged and leaves that folder as it
    /// was.
    /// </summary>
    private void RestrictDirectory(DirectoryInfo directoryInfo, List<IdentityReference> allowedBuiltInPrincpals, List<string> allowedEntities)
    {
      try
      {
        Logger.LogEssential($"CheckRights - Checking - {directoryInfo.FullName}");
        DirectorySecurity sec = directoryInfo.GetAccessControl();

        // Reads both explicit and inherited rules, with identities translated to NTAccount so they
        // can be compared with the account names above.
        AuthorizationRuleCollection rules = sec.GetAccessRules(true, true, typeof(NTAccount));
        List<FileSystemAccessRule> rulesToKeep = new List<FileSystemAccessRule>();

        foreach (FileSystemAccessRule rule in rules)
        {
          var keep = false;

          foreach (var principal in allowedBuiltInPrincpals)
          {
            if (rule.IdentityReference.Equals(principal))
            {
              keep = true;
              break;
            }
          }

          if (!keep)
          {
            if (allowedEntities.Contains(rule.IdentityReference.Value, StringComparer.OrdinalIgnoreCase))
            {
              keep = true;
            }
          }

          if (keep)
          {
            rulesToKeep.Add(rule);
          }

          if (!keep)
          {
            Logger.LogEssential($"CheckRights - Excluding - {rule.IdentityReference.Value}");
          }
        }

        // isProtected = true blocks inheritance from the parent, and preserveInheritance = false
        // drops the inherited rules instead of copying them in.
        sec.SetAccessRuleProtection(true, false);
        foreach (var allow in rulesToKeep)
        {
          //Only need to worry about Inherited = false
          sec.AddAccessRule(allow);
        }

        // Nothing changes on disk until this call writes the modified security descriptor.
        directoryInfo.SetAccessControl(sec);
      }
      catch (Exception ex)
      {
        Logger.LogException("RestrictDirectory", ex);
      }
    }

    /// <summary>
    /// Uses UTC. The tasks run once more than a day has passed since LastDaily, and LastDaily is
    /// then stored as midnight of today's UTC date. For example, after a run at 09:00 UTC,
    /// LastDaily holds 00:00 of that day, so the next run happens on the first hourly tick after
    /// the following midnight. The settings are saved only after the tasks return; if they throw,
    /// the next tick tries again.
    /// </summary>
    private void CheckForDaily()
    {
      EncoreClientMailSettings settings = new EncoreClientMailSettings(GetSettings());
      if (settings != null)
      {
        DateTime now = DateTime.UtcNow;
        if ((now.AddDays(-1)) > settings.LastDaily)
        {
          DoDailyTasks();
          settings.LastDaily = new DateTime(now.Year, now.Month, now.Day);
          AgentSettingsDAO.GetInstance().SetLocalAgentSettings(settings.Settings);
        }
      }
    }

    private void DoDailyTasks()
    {
      SendQuotaUsageEmails();
    }

    /// <summary>
    /// With the UserPolicies licence every policy is considered; without it, only policy 0, and
    /// only if it exists. Emails go only to the users of policies that have both EnableQuota and
    /// SendDailyQuotaUsage set.
    /// </summary>
    private void SendQuotaUsageEmails()
    {
      PolicyList policies = new PolicyList();

      if (mMailSettingsDAO.GetLicence().UserPolicies)
      {
        policies = mClientUserDataDAO.GetPolicyList();
      }
      else if (mClientUserDataDAO.GetPolicy(0) != null)
      {
        policies.Add(mClientUserDataDAO.GetPolicy(0));
      }

      foreach (var policy in policies)
      {
        if (policy.EnableQuota && policy.SendDailyQuotaUsage)
        {
          Logger.LogEssential("Sending Quota Usage emails for " + policy.PolicyName);
          // The full user list is read again for each qualifying policy and filtered by IDPolicy.
          var users = mClientUserDataDAO.GetUserList().Where(user => user.IDPolicy == policy.IDPolicy);
          foreach (var user in users)
          {
            SendQuotaUsage(policy, user);
          }
        }
      }
    }

    /// <summary>
    /// Builds a plain-text MIME message from "donotreply" to the user's primary email, with today's
    /// UTC date in the subject, and writes it as an EML whose name is the user name, '@' and a new
    /// GUID, so repeated runs never overwrite each other.
    /// </summary>
    private void SendQuotaUsage(Policy policy, UserData user)
    {
      Logger.LogEssential("Sending Quota Usage email for " + user.UserName);

      var strMsgPickUpDir = mMailSettingsDAO.GetEncoreClientMailDeliveryMsgPickUpDir();

      IEnumerable<MailboxAddress> fromAddresses = new List<MailboxAddress> { new MailboxAddress("", "donotreply") };
      IEnumerable<MailboxAddress> toAddresses = new List<MailboxAddress> { new MailboxAddress("", user.PrimaryEmail) };

      DateTime now = DateTime.UtcNow.Date;

      TextPart body = new TextPart(MimeKit.Text.TextFormat.Plain)
      {
        Text = "Dear " + user.DisplayName + "," + Environment.NewLine +
        Environment.NewLine +
        "You have " + GetRemaining(policy, user) + " quota remaining." + Environment.NewLine + Environment.NewLine +
        mClientMTA.GetResetPeriod(policy.QuotaPeriod) + Environment.NewLine + Environment.NewLine +
        "Please do not reply to this email."
      };

      var message = new MimeMessage(fromAddresses, toAddresses, string.Format("Quota Usage Report {0:yyyy-MM-dd}", now), body);

      string messageFile = Path.Combine(strMsgPickUpDir, string.Format("{0}@{1}.EML", user.UserName, Guid.NewGuid()));

      // The report is dropped into the delivery pickup folder as a .EML file and not sent directly
      // from here.
      message.DosWriteTo(messageFile);
    }

    /// <summary>
    /// Chooses the message count or size value as the limit from the policy's QuotaLimit and asks
    /// the history store for the figure shown, which is stored in Used. For message quotas the text
    /// reads "N messages of your L message", and the caller adds " quota remaining.". For size
    /// quotas the figure is treated as bytes and shown in MB with two decimals, so 5,242,880
    /// becomes "5.00MB of your L MB".
    /// </summary>
    private string GetRemaining(Policy policy, UserData user)
    {
      string remaining = string.Empty;
      int Limit = policy.QuotaLimit == QuotaLimitType.Messages ? policy.QuotaMessagesValue : policy.QuotaSizeValue;

      long Used = _history.GetRemainingQuota(user.IDUserData,
            policy.QuotaLimit, policy.QuotaPeriod, Limit);

      if (policy.QuotaLimit == QuotaLimitType.Messages)
      {
        remaining = string.Format("{0} messages of your {1} message", Used, Limit);
      }
      else
      {
        double mb = Used / 1024d / 1024d;

        remaining = string.Format("{0:N2}MB of your {1}MB", mb, Limit);
      }

      return remaining;
    }

    /// <summary>
    /// Uses local time, unlike the daily check. Cleanup runs once now minus one month is later than
    /// LastMonthly, and LastMonthly is then set to the first day of the current month. Because
    /// LastMonthly always holds the first of a month at midnight, the next run comes on the first
    /// hourly tick after the next month begins.
    /// </summary>
    private void CheckForMonthly()
    {
      EncoreClientMailSettings settings = new EncoreClientMailSettings(GetSettings());
      if (settings != null)
      {
        DateTime now = DateTime.Now;
        if (now.AddMonths(-1) > settings.LastMonthly)
        {
          ClearOldLogsAndRemoteConfig();
          settings.LastMonthly = new DateTime(now.Year, now.Month, 1);
          AgentSettingsDAO.GetInstance().SetLocalAgentSettings(settings.Settings);
        }
      }
    }

    /// <summary>
    /// The retention limit is a number of months, applied with AddMonths(-iLimit). All three
    /// cleanups share one try, so an exception in an earlier one skips those after it until the
    /// next monthly run.
    /// </summary>
    private void ClearOldLogsAndRemoteConfig()
    {
      // Don't go before 2013 when we implemented this type of storage.
      int iLimit = mMailSettingsDAO.GetRetentionLimit();
      try
      {
        ClearOldLogs(iLimit);
        ClearOldRemoteConfig(iLimit);
        ClearOldSessionLogs(iLimit);
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("EncoreClientMailAgent::ClearOldLogsAndRemoteConfig", ex);
      }
    }

    /// <summary>
    /// Starts iLimit months back and steps back a month before each check, so the newest folder
    /// removed is iLimit + 1 months old. With iLimit 3, the folders for 4, 5, 6 and more months ago
    /// are deleted recursively, down to the bound in dtBottom. Missing month folders are skipped.
    /// </summary>
    private void ClearOldLogs(int iLimit)
    {
      DateTime dtBottom = new DateTime(2013, 1, 1);
      DateTime dtTop = DateTime.Now.AddMonths(-iLimit);

      while (dtTop >= dtBottom)
      {
        dtTop = dtTop.AddMonths(-1);

        // Builds LogPath\YYYY\MM; D2 pads the month, so March becomes "03".
        string directory = string.Format(@"{0}\{1,4:D}\{2,2:D2}", Logger.LogPath, dtTop.Year, dtTop.Month);
        if (Directory.Exists(directory))
        {
          Logger.LogEssential(string.Format("Deleting old logs for: {0}-{1}", dtTop.Year, dtTop.Month));
          Directory.Delete(directory, true);
        }
      }
    }

    /// <summary>
    /// Walks the month folders under the Config\Archive folder of the pickup base, starting iLimit
    /// + 1 months back. Within each month, the folders two levels down are deleted recursively
    /// unless their path matches, case-insensitively, a backup record not flagged Deleting. The
    /// level-one folders and the month folder are then deleted without recursion, which only works
    /// once they are empty, so a kept backup also keeps its parent folders. Every delete failure is
    /// ignored.
    /// </summary>
    private void ClearOldRemoteConfig(int iLimit)
    {
      string strMsgPickUpDir = string.Format(@"{0}\Config\Archive", mMailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir());

      List<string> backupsToKeep = new List<string>();

      // add backups in progress - these can have sub directories
      var backupsInProgress = m_ifBackupInfoDAO.GetBackupInfoList()
          .Where(biBackup => !biBackup.BackupStatus.HasFlag(BackupStatus.Deleting))
          .Select(biBackup => biBackup.Path);
      backupsToKeep.AddRange(backupsInProgress);

      DateTime dtBottom = new DateTime(2013, 1, 1);
      DateTime dtTop = DateTime.Now.AddMonths(-iLimit);

      while (dtTop >= dtBottom)
      {
        dtTop = dtTop.AddMonths(-1);

        string directory = string.Format(@"{0}\{1,4:D}\{2,2:D2}", strMsgPickUpDir, dtTop.Year, dtTop.Month);
        if (Directory.Exists(directory))
        {
          List<string> subDirectories = new List<string>();
          var subDirs = Directory.GetDirectories(directory);
          List<string> subSubDirs = new List<string>();
          foreach (var subDir in subDirs)
          {
            subSubDirs.AddRange(Directory.GetDirectories(subDir));
          }
          foreach (var subSubDir in subSubDirs)
          {
            if (!backupsToKeep.Contains(subSubDir, StringComparer.InvariantCultureIgnoreCase))
            {
              subDirectories.Add(subSubDir);
            }
          }

          foreach (string deleteDir in subDirectories)
          {
            try
            {
              TraceLogger.WriteLine((int)EncoreTraceLevel.Essential, "Deleting old remote config: {0}", deleteDir);
              Directory.Delete(deleteDir, true);
            }
            catch
            {
            }
          }

          // now delete sub dirs
          foreach (string subDir in subDirs)
          {
            try
            {
              Directory.Delete(subDir);
            }
            catch
            {
            }
          }

          // now delete this dir if we can
          try
          {
            Directory.Delete(directory);
          }
          catch
          {
          }
        }
      }
    }

    /// <summary>
    /// Deletes, for each month from iLimit + 1 months back down to the lower bound, the session log
    /// files whose name pattern contains that year and month as YYYYMM. A single file that cannot
    /// be deleted is ignored, but a missing session logs folder makes GetFiles throw out to
    /// ClearOldLogsAndRemoteConfig's catch.
    /// </summary>
    private void ClearOldSessionLogs(int iLimit)
    {
      string strFilePath = HelperUtils.SessionLogsPath;

      DateTime dtBottom = new DateTime(2013, 1, 1);
      DateTime dtTop = DateTime.Now.AddMonths(-iLimit);

      while (dtTop >= dtBottom)
      {
        dtTop = dtTop.AddMonths(-1);

        // The mask has wildcards on either side of the YYYYMM part, so only files of that month
        // match; for example, month 7 gives "07".
        string strFileMask = string.Format("??????????-{0,4:D}{1,2:D2}?? ??????.log", dtTop.Year, dtTop.Month);

        string[] astrLogFiles = Directory.GetFiles(strFilePath, strFileMask);
        foreach (string strLogFile in astrLogFiles)
        {
          try
          {
            File.Delete(strLogFile);
          }
          catch
          {
          }
        }
      }
    }

    /// <summary>
    /// Only changes to the users named "ice" or "raft" (compared case-insensitively) rerun the
    /// system account check and custom setup; events for other users are ignored.
    /// </summary>
    void mClientUserDataDAO_OnUserDataEvent(object sender, EncoreUserDataEventArgs e)
    {
      if (e.EventObject.UserName.Equals("ice", StringComparison.InvariantCultureIgnoreCase)
          || e.EventObject.UserName.Equals("raft", StringComparison.InvariantCultureIgnoreCase))
      {
        // Left this in, it doesn't hurt even with the new EncoreClientIDE
        CheckSystemAccounts();
        PerformCustomSetup();
      }
    }

    void mMailSettingsDAO_OnSettingsUpdated(object sender, EventArgs e)
    {
      //I don't think we need to recreate the raft so we will leave it in settings
      CheckSystemAccounts();
      PerformCustomSetup();
    }

    /// <summary>
    /// Keeps one pickup subfolder per gateway, named after the gateway: an insert creates it if
    /// missing, and a delete removes it with its contents. Other event types do nothing, and
    /// failures are logged.
    /// </summary>
    void mUserDataDAO_OnGatewayEvent(object sender, EncoreClientGatewayEventArgs e)
    {
      using (TraceLogger.LogEntryExit(5, "EncoreClientMailAgent::mUserDataDAO_OnGatewayEvent()"))
      {
        string strDirectoryName = mMailSettingsDAO.GetEncoreClientMailGatewayMsgPickUpDir() + "\\" + e.EventObject.GatewayName;
        try
        {
          if (e.EventType == EventTypeEnum.Insert)
          {
            // Gateway added.
            if (!Directory.Exists(strDirectoryName))
            {
              Directory.CreateDirectory(strDirectoryName);
            }
          }
          else if (e.EventType == EventTypeEnum.Delete)
          {
            // Gateway removed.
            if (Directory.Exists(strDirectoryName))
            {
              Directory.Delete(strDirectoryName, true);
            }
          }
        }
        catch (Exception ex)
        {
          TraceLogger.WriteException("EncoreClientMailAgent::mUserDataDAO_OnGatewayEvent", ex);
        }
      }
    }

    /// <summary>
    /// Creates each folder on its own, so one that fails is logged and the rest are still created.
    /// </summary>
    private void CreateDirectories()
    {
      using (TraceLogger.LogEntryExit(5, "EncoreClientMailAgent::CreateMsgPickUpDir()"))
      {
        List<string> directories = new List<string>
        {
          mMailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir(),
          mMailSettingsDAO.GetEncoreClientMailRouterMsgPickUpDir(),
          mMailSettingsDAO.GetEncoreClientMailDeliveryMsgPickUpDir(),
          mMailSettingsDAO.GetEncoreClientMailGatewayMsgPickUpDir(),
          mMailSettingsDAO.GetEncoreClientCommsMsgPickUpBaseDir(),
          mMailSettingsDAO.GetEncoreClientCommsMsgForCommsPickUpDir(),
          HelperUtils.GPSSettingsDir,
          HelperUtils.SessionLogsPath,
          HelperUtils.ClientConfigurationBaseDir,
          HelperUtils.ClientConfigurationPickUp,
          HelperUtils.IxmerenDropDir,
          HelperUtils.IxmerenPickupDir
        };

        foreach (string dir in directories)
        {
          try
          {
            if (!Directory.Exists(dir))
            {
              Directory.CreateDirectory(dir);
            }
          }
          catch (Exception ex)
          {
            Logger.LogException("EncoreClientMailAgent::CreateMsgPickUpDir", ex);
          }
        }
      }
    }

    /// <summary>
    /// mRunning guards against a second start. It opens TCP 50110 and the two UDP ports, lets the
    /// base start, then starts the MTA, delivery (with a new cancellation source), the UDP server
    /// and the job processor. After that it installs the state service, checks the system accounts
    /// and runs custom setup, then starts the maintenance timer and the failed-backup cleanup task.
    /// </summary>
    protected override void OnStart(string[] args)
    {
      using (TraceLogger.LogEntryExit(5, "EncoreClientMailAgent::OnStart()"))
      {
        if (!mRunning)
        {
          EncoreUtils.FirewallHelper.AddTCPInbound("EncoreClientMail", 50110);
          EncoreUtils.FirewallHelper.AddUDPInbound("EncoreClientMail_UDP_B", m_iUDPReceive);
          EncoreUtils.FirewallHelper.AddUDPInbound("EncoreClientMail_UDP_R", m_iUDPReply);

          base.OnStart(args);

          mClientMTA.Start();
          mMailDeliveryCancellation = new CancellationTokenSource();
          // The token is cancelled in OnStop before Stop is called on delivery.
          mMailDelivery.Start(mMailDeliveryCancellation.Token);
          mUDPServer.Start();
          m_ClientJobProcessor.Start();

          InstallStateService();
          CheckSystemAccounts();
          PerformCustomSetup();

          // Start our timer so that we can do things every so often. 
          m_MaintenanceTimer.Start();

          // Runs on a pool thread so OnStart returns without waiting for backup folders to be
          // deleted.
          _backupCleanupTask = new Task(() => BackupCleanupTask());
          _backupCleanupTask.Start();

        }
      }
    }

    /// <summary>
    /// Takes m_LockTimer first so any maintenance run in progress ends before the timer stops. It
    /// then stops the job processor, the UDP server, delivery (cancelling its token first) and the
    /// MTA before calling base.OnStop.
    /// </summary>
    protected override void OnStop()
    {
      using (TraceLogger.LogEntryExit(5, "EncoreClientMailAgent::OnStop()"))
      {
        if (mRunning)
        {
          lock (m_LockTimer)
          {
            m_MaintenanceTimer.Stop();
          }
          m_ClientJobProcessor.Stop();
          mUDPServer.Stop();
          mMailDeliveryCancellation.Cancel();
          mMailDelivery.Stop();
          mClientMTA.Stop();

          base.OnStop();
        }
      }
    }

    /// <summary>
    /// Passes the work to SystemManager.InstallStateService; it is called on each OnStart.
    /// </summary>
    public void InstallStateService()
    {
      SystemManager systemManager = new SystemManager();

      systemManager.InstallStateService();
    }

    /// <summary>
    /// Addresses the message to the support email, or to the alternate address when that is enabled
    /// and not empty, and records the sender and receiver in x-sender and x-receiver headers.
    /// Config, data and log zips are attached only when requested, while the directory listing zip
    /// is always attached. Any problems building the zips are appended to the body instead of
    /// stopping the message. The EML is saved into the comms pickup folder, and the temp zips are
    /// deleted after that.
    /// </summary>
    public void GenerateSupportMessage(EncoreSupportMessage encoreSupportMessage)
    {
      using (TraceLogger.LogEntryExit(5, "EncoreClientMailAgent::GenerateSupportMessage()"))
      {
        string strSupportMsgPickUpDir = mMailSettingsDAO.GetEncoreClientCommsMsgForCommsPickUpDir();

        string strSupportEmailAddress = mMailSettingsDAO.GetSupportEmail();

        string strAltSupportEmail = mMailSettingsDAO.GetAltSupportEmail();

        if (mMailSettingsDAO.GetUseAltSupport() && !HelperUtils.IsEmpty(strAltSupportEmail))
        {
          strSupportEmailAddress = strAltSupportEmail;
        }

        TraceLogger.WriteLine((int)EncoreTraceLevel.Verbose, "Saving message to: {0}", strSupportMsgPickUpDir);

        Email cTheEmail = new Email();

        ClientDetails clientDetails = mMailSettingsDAO.GetAccountDetails();

        cTheEmail.AddHeaderField("x-sender", clientDetails.EmailAddress);
        cTheEmail.AddHeaderField("x-receiver", strSupportEmailAddress);

        cTheEmail.FromAddress = clientDetails.EmailAddress;
        cTheEmail.AddTo(string.Empty, strSupportEmailAddress);

        // Recipients are separated by ';' and trimmed, and empty entries are skipped, so a value
        // with two addresses and an empty slot between them gives two CCs. AddHeaderField2 adds
        // another x-receiver header for each one instead of replacing the first.
        if (encoreSupportMessage.Recipients != string.Empty)
        {
          foreach (string item in encoreSupportMessage.Recipients.Split(';'))
          {
            string address = item.Trim();
            if (address != string.Empty)
            {
              cTheEmail.AddHeaderField2("x-receiver", address);
              cTheEmail.AddCC(string.Empty, address);
            }
          }
        }

        cTheEmail.Subject = string.Format("Support Message: {0}", clientDetails.AccountID);
        cTheEmail.Body = encoreSupportMessage.Notes;
        // All zips for this message share this ID in their temp file names, which is how the mask
        // below finds them for deletion.
        string strUniqueID = Guid.NewGuid().ToString();
        string strErrors = string.Empty;

        if (encoreSupportMessage.Config)
        {
          AddConfiguration(clientDetails.AccountID, strUniqueID, cTheEmail, ref strErrors);
        }

        if (encoreSupportMessage.Data)
        {
          AddData(clientDetails.AccountID, strUniqueID, cTheEmail, ref strErrors);
        }

        if (encoreSupportMessage.Logs)
        {
          AddLogs(clientDetails.AccountID, strUniqueID, cTheEmail, ref strErrors, encoreSupportMessage.Start, encoreSupportMessage.End, encoreSupportMessage.ClientComms, encoreSupportMessage.ClientMail, encoreSupportMessage.ClientHost, encoreSupportMessage.ClientWeb, encoreSupportMessage.ClientMonitor);
        }

        AddDirectoryInfo(clientDetails.AccountID, strUniqueID, cTheEmail, ref strErrors);

        if (strErrors != string.Empty)
        {
          cTheEmail.Body += string.Format("{0}{0}Problem(s) generating support message{0}", Environment.NewLine);
          cTheEmail.Body += strErrors;
        }

        // The file name uses a different GUID from strUniqueID, so it is never matched by the zip
        // cleanup mask.
        cTheEmail.SaveEml(string.Format("{0}\\Support.{1}.EML", strSupportMsgPickUpDir, Guid.NewGuid().ToString()));

        string strFileMask = string.Format("{0}-{1}*.zip", clientDetails.AccountID, strUniqueID);

        foreach (string strFile in Directory.EnumerateFiles(Path.GetTempPath(), strFileMask, SearchOption.TopDirectoryOnly))
        {
          HelperUtils.DeleteFile(strFile);
        }
      }// using
    }// GenerateSupportMessage

    /// <summary>
    /// Zips *.txt files found anywhere under the host logs path. When start and end are MinValue
    /// and MaxValue, every file is in range. Otherwise the text between the first '-' and ".txt" is
    /// compared as a string with the yyyyMMdd forms of start and end, both ends included. If both
    /// the comms and mail flags are set, every file in range is added whatever its prefix;
    /// otherwise the file must start with the prefix of a selected service. Web mail adds every
    /// *.log under the RoundCube subfolder.
    /// </summary>
    private void AddLogs(string strAccountID, string strUniqueID, Email cEmail, ref string strErrors, DateTime dtStart, DateTime dtEnd, bool bClientComms, bool bClientMail, bool bClientHost, bool bWebMail, bool bClientMonitor)
    {
      string strFilePath = HelperUtils.HostLogsPath;

      using (Chilkat.Zip zip = new Chilkat.Zip())
      {
        try
        {
          string strZipFileName = string.Format(@"{0}\{1}-{2}-logs.zip", Path.GetTempPath(), strAccountID, strUniqueID);

          if (zip.NewZip(strZipFileName))
          {
            string[] astrLogFiles = Directory.EnumerateFiles(strFilePath, "*.txt", SearchOption.AllDirectories).ToArray();

            foreach (string strLogFile in astrLogFiles)
            {
              string strFileName = Path.GetFileName(strLogFile);

              bool bAppend = false;

              if (dtStart == DateTime.MinValue && dtEnd == DateTime.MaxValue)
              {
                // It's one of the main files, append it.
                bAppend = true;
              }
              else
              {
                // With no '-' in the name, iPos is -1 and Remove(0, 0) leaves the whole name as
                // the date part, which then only matches if it sorts inside the range.
                int iPos = strFileName.IndexOf("-");

                string datePart = strFileName.Remove(0, iPos + 1);

                if (datePart.EndsWith(".txt"))
                {
                  string fileDate = datePart.Replace(".txt", string.Empty);

                  string startDate = dtStart.ToString("yyyyMMdd");
                  string endDate = dtEnd.ToString("yyyyMMdd");

                  // Ordinal string comparison works here because fixed-width yyyyMMdd strings sort
                  // in date order.
                  if ((string.Compare(fileDate, startDate) >= 0) && (string.Compare(fileDate, endDate) <= 0))
                  {
                    bAppend = true;
                  }
                }
              }

              if (bAppend)
              {
                bool bAppendLog = false;

                if (bClientComms && bClientMail)
                {
                  bAppendLog = true;
                }
                else
                {
                  if (bClientComms && strFileName.StartsWith("EncoreClientComms-"))
                  {
                    bAppendLog = true;
                  }
                  else if (bClientMail && strFileName.StartsWith("EncoreClientMail-"))
                  {
                    bAppendLog = true;
                  }
                  else if (bClientHost && strFileName.StartsWith("EncoreClientHost-"))
                  {
                    bAppendLog = true;
                  }
                  else if (bClientMonitor && strFileName.StartsWith("EncoreClientMonitor-"))
                  {
                    bAppendLog = true;
                  }
                }

                if (bAppendLog)
                {
                  // Append this log to the main log
                  zip.AppendFiles(strLogFile, false);
                }
              }
            } // foreach

            if (bWebMail)
            {
              var roundcubeDirectory = Path.Combine(strFilePath, "RoundCube");

              // get all roundcube log files.
              foreach (var file in Directory.EnumerateFiles(roundcubeDirectory, "*.log", SearchOption.AllDirectories))
              {
                zip.AppendFiles(file, false);
              }
            }

            // The zip is only attached after it has been written and closed.
            zip.WriteZipAndClose();

            cEmail.AddFileAttachment(strZipFileName);
          }
          else
          {
            // Couldn't open zip
            strErrors += AddError("Problem creating logs zip");
          }
        }
        catch (Exception ex)
        {
          strErrors += AddError(string.Format("Logs zip: {0}", ex.Message));
        }
      }
    }

    /// <summary>
    /// Each error is one line, so several problems stack up in the body.
    /// </summary>
    private string AddError(string strProblem)
    {
      return string.Format("{0}{1}", strProblem, Environment.NewLine);
    }

    /// <summary>
    /// Builds three separate zips (settings as config.xml, terminal XMLs and connection XMLs), each
    /// in its own try. One failure is recorded in strErrors and the next zip is still attempted.
    /// </summary>
    void AddConfiguration(string strAccountID, string strUniqueID, Email cEmail, ref string strErrors)
    {
      using (Chilkat.Zip configZip = new Chilkat.Zip())
      {
        try
        {
          string strZipFileName = string.Format(@"{0}\{1}-{2}-config.zip", Path.GetTempPath(), strAccountID, strUniqueID);

          if (configZip.NewZip(strZipFileName))
          {
            // The XML is built in memory and stored as an entry, without a file on disk.
            configZip.AppendString("config.xml", GetConfigurationXML());
            configZip.WriteZipAndClose();

            cEmail.AddFileAttachment(strZipFileName);
          }
          else
          {
            // Couldn't open zip
            strErrors += AddError("Problem creating config zip");
          }
        }
        catch (Exception ex)
        {
          strErrors += AddError(string.Format("Config zip: {0}", ex.Message));
        }
      }

      using (Chilkat.Zip terminalsZip = new Chilkat.Zip())
      {
        try
        {
          string strZipFileName = string.Format(@"{0}\{1}-{2}-terminals.zip", Path.GetTempPath(), strAccountID, strUniqueID);

          if (terminalsZip.NewZip(strZipFileName))
          {
            string[] astrFiles = Directory.EnumerateFiles(HelperUtils.TerminalsBaseDir, "*.xml", SearchOption.TopDirectoryOnly).ToArray();

            // Add all terminal configurations to the zip file.
            foreach (string strFile in astrFiles)
            {
              terminalsZip.AppendFiles(strFile, false);
            }

            terminalsZip.WriteZipAndClose();

            cEmail.AddFileAttachment(strZipFileName);
          }
          else
          {
            // Couldn't open zip
            strErrors += AddError("Problem creating terminals zip");
          }
        }
        catch (Exception ex)
        {
          strErrors += AddError(string.Format("Terminals zip: {0}", ex.Message));
        }
      }

      using (Chilkat.Zip connectionsZip = new Chilkat.Zip())
      {
        try
        {
          string strZipFileName = string.Format(@"{0}\{1}-{2}-connections.zip", Path.GetTempPath(), strAccountID, strUniqueID);

          if (connectionsZip.NewZip(strZipFileName))
          {
            string[] astrFiles = Directory.EnumerateFiles(HelperUtils.ConnectionsBaseDir, "*.xml", SearchOption.TopDirectoryOnly).ToArray();

            // Add all terminal connections to the zip file.
            foreach (string strFile in astrFiles)
            {
              connectionsZip.AppendFiles(strFile, false);
            }

            connectionsZip.WriteZipAndClose();

            cEmail.AddFileAttachment(strZipFileName);
          }
          else
          {
            // Couldn't open zip
            strErrors += AddError("Problem creating connections zip");
          }
        }
        catch (Exception ex)
        {
          strErrors += AddError(string.Format("Connections zip: {0}", ex.Message));
        }
      }
    }

    /// <summary>
    /// Reads every current setting and writes each one as an element named by its key, with the
    /// value as its text, inside a Configuration root; a key Port with value 25 becomes
    /// &lt;Port&gt;25&lt;/Port&gt;.
    /// </summary>
    string GetConfigurationXML()
    {
      int id;
      SettingsCollection settings;
      mMailSettingsDAO.GetSettings(out id, out settings);

      string csXML;

      // Create an XML configuration document.
      csXML = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
      csXML += "<Configuration>";

      foreach (KeyValuePair<string, string> kvpSetting in settings)
      {
        csXML += string.Format("<{0}>{1}</{0}>", kvpSetting.Key, kvpSetting.Value);
      }

      csXML += "</Configuration>";

      return csXML;
    }

    /// <summary>
    /// Attaches the SystemData.db file from the database folder and the database at
    /// RoundCubeDataBasePath in one zip.
    /// </summary>
    void AddData(string strAccountID, string strUniqueID, Email cEmail, ref string strErrors)
    {
      using (Chilkat.Zip cZip = new Chilkat.Zip())
      {
        try
        {
          string strZipFileName = string.Format(@"{0}\{1}-{2}-data.zip", Path.GetTempPath(), strAccountID, strUniqueID);

          if (cZip.NewZip(strZipFileName))
          {
            cZip.AppendFiles(string.Format(@"{0}\SystemData.db", HelperUtils.DataBasePath), false);
            cZip.AppendFiles(HelperUtils.RoundCubeDataBasePath, false);
            cZip.WriteZipAndClose();

            cEmail.AddFileAttachment(strZipFileName);
          }
          else
          {
            // Couldn't open zip
            strErrors += AddError("Problem creating data zip");
          }
        }
        catch (Exception ex)
        {
          strErrors += AddError(string.Format("Data zip: {0}", ex.Message));
        }
      }
    }

    /// <summary>
    /// Lists every file under EncoreBaseDir, plus the mailbox repository when its path does not
    /// contain the base folder path, so that files are not listed twice. It writes one CSV line per
    /// file with full name, size, "R" if read-only, and the UTC created, modified and last-access
    /// times. The listing is built before the try, so an exception while enumerating goes to the
    /// caller instead of into strErrors.
    /// </summary>
    void AddDirectoryInfo(string strAccountID, string strUniqueID, Email cEmail, ref string strErrors)
    {
      List<string> items = new List<string>();
      items.AddRange(Directory.EnumerateFiles(HelperUtils.EncoreBaseDir, "*.*", SearchOption.AllDirectories));

      string mailboxDirectory = mMailSettingsDAO.GetMailBoxRepositoryBaseFolder();
      if (!mailboxDirectory.Contains(HelperUtils.EncoreBaseDir))
      {
        items.AddRange(Directory.EnumerateFiles(mailboxDirectory, "*.*", SearchOption.AllDirectories));
      }

      string strFileDetails = "Filename,Size,Attributes,Created,Modifed,Last Access\n";
      foreach (string strFile in items)
      {
        FileInfo fileInfo = new FileInfo(strFile);

        string strFullName = fileInfo.FullName;
        long iLength = fileInfo.Length;
        string strAttributes = string.Empty;
        string strCreationTimeUtc = fileInfo.CreationTimeUtc.ToString();
        string strLastWriteTimeUtc = fileInfo.LastWriteTimeUtc.ToString();
        string strLastAccessTimeUtc = fileInfo.LastAccessTimeUtc.ToString();

        if (fileInfo.Attributes.HasFlag(FileAttributes.ReadOnly))
        {
          strAttributes += "R";
        }

        string strLine = string.Format("{0},{1},{2},{3},{4},{5}\n", strFullName, iLength, strAttributes, strCreationTimeUtc, strLastWriteTimeUtc, strLastAccessTimeUtc);

        strFileDetails += strLine;
      }

      using (Chilkat.Zip directoryZip = new Chilkat.Zip())
      {
        try
        {
          string strZipFileName = string.Format(@"{0}\{1}-{2}-directory.zip", Path.GetTempPath(), strAccountID, strUniqueID);

          if (directoryZip.NewZip(strZipFileName))
          {
            directoryZip.AppendString("Directory.csv", strFileDetails);
            directoryZip.WriteZipAndClose();

            cEmail.AddFileAttachment(strZipFileName);
          }
          else
          {
            // Couldn't open zip
            strErrors += AddError("Problem creating directory zip");
          }
        }
        catch (Exception ex)
        {
          strErrors += AddError(string.Format("Directory zip: {0}", ex.Message));
        }
      }
    }

    /// <summary>
    /// Account setup only runs once the client has full account details; otherwise it is just
    /// logged.
    /// </summary>
    private void CheckSystemAccounts()
    {
      if (Configured())
      {
        CheckRAFTUser();
        ExportRAFTDetails();
      }
      else
      {
        TraceLogger.WriteLine((int)EncoreTraceLevel.Essential, "CheckSystemAccounts: Not Configured");
      }
    }

    /// <summary>
    /// Returns true only when account ID, name, password, email and licence key are all non-empty;
    /// any exception while reading them also counts as not configured.
    /// </summary>
    private bool Configured()
    {
      bool bReturn = true;

      try
      {
        ClientDetails details = mMailSettingsDAO.GetAccountDetails();

        if (details.AccountID == string.Empty || details.AccountName == string.Empty || details.Password == string.Empty || details.EmailAddress == string.Empty || details.LicenseKey == string.Empty)
        {
          bReturn = false;
        }
      }
      catch (Exception ex)
      {
        bReturn = false;
        TraceLogger.WriteException("EncoreClientMailAgent::Configured", ex);
      }

      return bReturn;
    }

    /// <summary>
    /// The raft user's address is always "raft." followed by the account email. An existing user
    /// whose primary email differs has its list reset to that one address, and any policy other
    /// than 0 is set back to 0. A missing user is created with a generated 10-character password.
    /// The user is saved only when something changed, so calling this again with nothing changed
    /// writes nothing.
    /// </summary>
    private void CheckRAFTUser()
    {
      UserData ud = mClientUserDataDAO.GetUser("raft");
      ClientDetails cd = mMailSettingsDAO.GetAccountDetails();
      string strNewEmail = string.Format("raft.{0}", cd.EmailAddress);

      bool bChanged = false;

      if (ud != null)
      {
        if (ud.PrimaryEmail != strNewEmail)
        {
          ud.Emails.Clear();
          ud.Emails.Add(strNewEmail);
          ud.PrimaryEmail = strNewEmail;
          bChanged = true;
        }

        if (ud.IDPolicy != 0) //Just in case we have given him a different policy
        {
          ud.IDPolicy = 0;
          bChanged = true;
        }
      }
      else
      {
        ud = new UserData();
        ud.UserName = "raft";
        ud.DisplayName = "RAFT";
        ud.Password = EncoreUtils.HelperUtils.GeneratePassword(10);
        ud.IDPolicy = 0;
        ud.Emails.Add(strNewEmail);
        ud.PrimaryEmail = strNewEmail;
        bChanged = true;
      }

      if (bChanged)
      {
        TraceLogger.WriteLine((int)EncoreTraceLevel.Essential, "CheckRAFTUser: Updating User");
        mClientUserDataDAO.SaveUser(ud);
      }

      // To leave a bit of consistent randomness the raft should not have a password change
    }

    /// <summary>
    /// Writes the machine name, SMTP and POP3 ports, account name and the raft user's credentials
    /// to the system user INI. It has to run after CheckRAFTUser, which makes sure the user exists
    /// before its password and email are read here.
    /// </summary>
    private void ExportRAFTDetails()
    {
      TraceLogger.WriteLine((int)EncoreTraceLevel.Essential, "EncoreClientMailAgent::ExportRAFTDetails");

      ClientDetails cd = mMailSettingsDAO.GetAccountDetails();

      UserData ud = mClientUserDataDAO.GetUser("raft");

      HelperUtils.WriteSystemUserINI(Environment.MachineName, mMailSettingsDAO.GetSmtpPort(), mMailSettingsDAO.GetPop3Port(), cd.AccountName, "raft", ud.Password, ud.PrimaryEmail);
    }

    /// <summary>
    /// Runs custom setup only when the account is configured and a branding manager instance is
    /// returned.
    /// </summary>
    private void PerformCustomSetup()
    {
      if (Configured())
      {
        CustomBrandingManager custom = CustomBrandingManager.GetInstance();

        if (custom != null)
        {
          custom.PerformCustomSetupActions(mClientUserDataDAO,
                                         mMailSettingsDAO);
        }
      }
    }

    /// <summary>
    /// Each failed item is saved as Deleting and no longer pending before its folder is deleted. If
    /// the delete fails, the record is therefore already marked and is no longer protected by
    /// ClearOldRemoteConfig.
    /// </summary>
    private void BackupCleanupTask()
    {
      // Any pending backup whose status is not Pending (not begun) is treated as failed; each is
      // handled on its own, so one failure is logged and the rest still go.
      var failedItems = m_ifBackupInfoDAO.GetPendingBackupInfoList().FindAll(backup => backup.BackupStatus != BackupStatus.Pending);
      foreach (var item in failedItems)
      {
        try
        {
          item.Pending = false;
          item.BackupStatus = BackupStatus.Deleting;
          m_ifBackupInfoDAO.SaveBackupInfo(item);
          Logger.LogEssential(string.Format("Deleting backup: {0} due to failure.", item.IDBackupInfo));
          Directory.Delete(item.Path, true);
        }
        catch (Exception ex)
        {
          Logger.LogException("EncoreClientMailAgent::BackupCleanupTask()", ex);
        }
      }
    }

    // every PasswordCheckInterval minutes we check for ununencrypted passwords
    // this is for a migration or connections.xml copying into roundcube
    private void RoundcubePasswordResetChecker()
    {
      // WaitOne returns false when the 5-minute timeout passes and true once _exitEvent is set, so
      // the check runs every five minutes, first after one full wait, until the event is
      // signalled.
      while (!_exitEvent.WaitOne(new TimeSpan(0, PasswordCheckInterval, 0)))
      {
        RunRoundCubePasswordResetCheck();
      }
    }

    /// <summary>
    /// Only acts once passwords are hashed. Every user with an unencrypted password is marked
    /// PasswordChanged and saved; a null list is skipped.
    /// </summary>
    private void RunRoundCubePasswordResetCheck()
    {
      if (mMailSettingsDAO.GetHashedPasswords())
      {
        var users = mClientUserDataDAO.GetUnEncryptedUserPasswordList();
        if (users != null)
        {
          foreach (var user in users)
          {
            user.PasswordChanged = true;
            mClientUserDataDAO.SaveUser(user);
          }
        }
      }
    }


    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer container only on an explicit dispose, then lets the base class
      // release its own resources.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.ServiceName = "Encore Client Mail";
    }
    #endregion
  }
}
