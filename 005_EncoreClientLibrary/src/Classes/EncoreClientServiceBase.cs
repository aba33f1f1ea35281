/*
 * Hosts a set of WCF services inside a Windows service, or interactively from the console, with
 * logging and trace level driven by agent settings. ServiceStarter reads the command-line
 * switches: it installs, uninstalls or runs DebugStart, and otherwise hands the instance to
 * ServiceBase.Run. The constructor calls Initialise, which subscribes to settings events,
 * registers EncoreCommonWCF and applies the trace level. Derived classes add their own types to
 * m_ServiceTypes at that stage, before OnStart builds and opens one ServiceHost per type. OnStart
 * and OnStop are guarded by mRunning, and settings-change events are serialised through _lock into
 * SettingsChanged.
 */
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.WCFService;
using EncoreUtils;
using Ixmeren.TraceLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Security.Principal;
using System.IO;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Base class for all Echo services (Units)
    /// </summary>
    public class EncoreClientServiceBase : ServiceBase
    {
        /// <summary>
        /// Service types to host: CreateServiceHosts makes one ServiceHost per entry, so types must
        /// be added before OnStart runs (for example in an Initialise override that calls the
        /// base).
        /// </summary>
        protected List<Type> m_ServiceTypes = new List<Type>();

        #region Vars

        protected string                    m_strConfigServer = "localhost";
        protected bool                      mRunning;
        protected bool                      m_bConsoleMode;
        /// <summary>
        /// Shared settings source: GetSettings reads from it, its event drives SettingsChanged, and
        /// OnStart/OnStop start and stop it.
        /// </summary>
        protected AgentSettingsDAO          m_AgentSettingsDAO = AgentSettingsDAO.GetInstance();

        /// <summary>
        /// When true, OnStart writes and OnStop deletes the "-Running" marker file; derived classes
        /// override it to return false to skip the file entirely.
        /// </summary>
        protected virtual bool _createStartupFile
        {
            get { return true; }
        }
        /// <summary>
        /// Static so SetupDebug, which runs without an instance, can tell Initialise not to replace
        /// a level given on the command line; SettingsChanged ignores this flag.
        /// </summary>
        private static bool m_bLoggingLevelOverride;

        /// <summary>
        /// Filled by CreateServiceHosts, opened by OpenServiceHosts and emptied by
        /// CloseServiceHosts.
        /// </summary>
        private List<ServiceHost> m_Hosts = new List<ServiceHost>();
        /// <summary>
        /// Makes overlapping settings events apply one after another rather than concurrently.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Set by DetermineHostPort; it stays 0 when the first host has no NetTcpBinding endpoint.
        /// </summary>
        private int     m_iPort;
        #endregion

        /// <summary>
        /// Each argument is checked independently: "/d" sends log output to the console; "/L" plus
        /// exactly one more character sets the trace level when that character is a digit ("/L3"
        /// gives level 3, "/Lx" and "/L12" are ignored); "/BASE:path" sets the base directory and
        /// moves the log path under it. Call this before constructing the service so Initialise
        /// sees the override flag.
        /// </summary>
        public static void SetupDebug(ref string[] slArgs)
        {
            foreach (string strArg in slArgs)
            {
                if (strArg == "/d")
                {
                    Ixmeren.TraceLib.Logger.ConsoleOutput = true;
                    Logger.LogEssential("Entering Debug Mode");
                }
                else if (strArg.StartsWith("/L", StringComparison.InvariantCultureIgnoreCase)
                    && strArg.Length == 3)
                {
                    string strLevel = strArg.Substring(2);
                    int iLevel = 1;
                    if (int.TryParse(strLevel, out iLevel))
                    {
                        Logger.LogEssential(String.Format("Logging Level: {0}", iLevel));
                        Logger.TraceLevel = (GTTraceLevel)iLevel;
                        m_bLoggingLevelOverride = true;
                    }
                }
                else if (strArg.StartsWith("/BASE:", StringComparison.InvariantCultureIgnoreCase))
                {
                    HelperUtils.SetSystemBaseDir(strArg.Substring(6));
                    Logger.LogPath = HelperUtils.HostLogsPath;
                }
            }
        }

        /// <summary>
        /// "/i" or "/u" installs or uninstalls the host executable, logs any failure and stops
        /// scanning. "/d" runs DebugStart, which blocks until quit, and then scanning continues
        /// with the remaining arguments. Other switches such as "/L3" or "/BASE:" do not count as
        /// handled here, so with only those the process still runs under the service control
        /// manager.
        /// </summary>
        public static void ServiceStarter(string[] slArgs, EncoreClientServiceBase encoreServiceBase)
        {
            TraceLogger.WriteLine(TraceEvent.Start, "Startup");

            // Parse Arguments
            bool bHandled = false;
            if (slArgs.Length > 0)
            {
                string strExe = HelperUtils.HostExe;

                foreach (string strArg in slArgs)
                {
                    if (strArg == "/i")
                    {
                        bHandled = true;
                        try
                        {
                            ManagedInstallerClass.InstallHelper(new string[] { strExe });
                        }
                        catch (Exception ex)
                        {
                            TraceLogger.WriteException("EncoreClientServiceBase::ServiceStarter1", ex);
                        }
                        break;
                    }
                    else if (strArg == "/u")
                    {
                        bHandled = true;
                        try
                        {
                            ManagedInstallerClass.InstallHelper(new string[] { "/u", strExe });
                        }
                        catch (Exception ex)
                        {
                            TraceLogger.WriteException("EncoreClientServiceBase::ServiceStarter2", ex);
                        }
                        break;
                    }
                    else if (strArg == "/d")
                    {
                        bHandled = true;
                        encoreServiceBase.DebugStart(slArgs);
                    }
                }
            }
            if (!bHandled)
            {
                // No install, uninstall or debug switch was seen, so control passes to the service
                // control manager; ServiceBase.Run blocks for the service's lifetime.
                ServiceBase[] ServicesToRun = new ServiceBase[] { encoreServiceBase };
                ServiceBase.Run(ServicesToRun);
            }
        }

        /// <summary>
        /// Interface settings
        /// </summary>
        /// <returns></returns>
        protected SettingsCollection GetSettings()
        {
            return m_AgentSettingsDAO.GetAgentSettings();
        }

        protected string GetSqlConnectionString(string dbDirectory)
        {
            string dbFileName = "SystemData.db";
            return GetSqlConnectionString(dbDirectory, dbFileName);
        }

        protected string GetSqlGpsConnectionString(string dbDirectory)
        {
            string dbFileName = "GpsData.db";
            return GetSqlConnectionString(dbDirectory, dbFileName);
        }

        protected string GetSqlAlertsConnectionString(string dbDirectory)
        {
            string dbFileName = "Alerts.db";
            return GetSqlConnectionString(dbDirectory, dbFileName);
        }

        protected string GetSqlBackupInfoConnectionString(string dbDirectory)
        {
            string dbFileName = "BackupInfo.db";
            return GetSqlConnectionString(dbDirectory, dbFileName);
        }

        /// <summary>
        /// The directory is joined with a hard-coded backslash and not escaped, e.g. "C:\Data" and
        /// "Alerts.db" give "Data Source=C:\Data\Alerts.db;".
        /// </summary>
        protected string GetSqlConnectionString(string dbDirectory, string dbFileName)
        {
            string connectionString = "Data Source=" + dbDirectory + "\\" + dbFileName + ";";
            return connectionString;
        }

        #region Default Constructor
        /// <summary>
        /// Initialise is virtual, so a derived override runs here, before the derived constructor
        /// body has executed.
        /// </summary>
        public EncoreClientServiceBase()
        {
            mRunning = false;
            Initialise();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs under _lock from the settings event and re-applies the trace level from the current
        /// settings, even when "/L" was given on the command line; overrides that skip the base
        /// lose this.
        /// </summary>
        protected virtual void SettingsChanged()
        {
            using (TraceLogger.LogEntryExit(TraceEvent.GenericDebug, "EncoreClientServiceBase::SettingsChanged"))
            {
                EncoreCommonAgentSettings encoreCommonAgentSettings = new EncoreCommonAgentSettings(GetSettings());
                Logger.TraceLevel = (GTTraceLevel)encoreCommonAgentSettings.TraceLevel;
            }
        }

        /// <summary>
        /// The handler is attached and EncoreCommonWCF is registered here, so every derived service
        /// hosts the common service; overrides that add types must call the base to keep both.
        /// </summary>
        protected virtual void Initialise()
        {
            using (TraceLogger.LogEntryExit(TraceEvent.Initialisation, "EncoreClientServiceBase::Initialise"))
            {
                m_AgentSettingsDAO.OnAgentSettingsEvent += new EventHandler(m_AgentSettingsDAO_OnAgentSettingsEvent);

                m_ServiceTypes.Add(typeof(EncoreCommonWCF));

                EncoreCommonAgentSettings encoreCommonAgentSettings = new EncoreCommonAgentSettings(GetSettings());

                //Only over-ride trace level if we havent already done so from the command line!  
                if (!m_bLoggingLevelOverride)
                {
                    Logger.TraceLevel = (GTTraceLevel)encoreCommonAgentSettings.TraceLevel;
                }
            }
        }

        /// <summary>
        /// Log lines carry the event's UTC start time (HH:mm:ss), so the "waiting", "starting" and
        /// "complete" messages of one request can be matched when requests queue on the lock.
        /// </summary>
        private void m_AgentSettingsDAO_OnAgentSettingsEvent(object sender, EventArgs e)
        {
            DateTime dtStarted = DateTime.UtcNow;
            string strStarted = dtStarted.ToString("HH:mm:ss");
            Logger.LogEssential("Request from " + strStarted + " | Waiting for lock");
            lock (_lock)
            {
                Logger.LogEssential("Request from " + strStarted + " | Starting to apply settings");
                SettingsChanged();
                Logger.LogEssential("Request from " + strStarted + " | Settings change complete - Releasing lock");
            }
        }

        /// <summary>
        /// Create a host for each WCF service we offer
        /// </summary>
        public void CreateServiceHosts()
        {
            // Hosts are only created here, not opened; calling this again without
            // CloseServiceHosts in between adds a second host for each type.
            TraceLogger.WriteLine(TraceEvent.Initialisation, "Creating ServiceHosts for {0}", HelperUtils.HostAssembly);

            foreach (Type serviceType in m_ServiceTypes)
            {
                ServiceHost newServiceHost = CreateServiceHost(serviceType);

                // Create Events
                newServiceHost.Opened += new EventHandler(NewServiceHost_Opened);
                newServiceHost.Opening += new EventHandler(NewServiceHost_Opening);
                newServiceHost.Faulted += new EventHandler(NewServiceHost_Faulted);
                newServiceHost.Closing += new EventHandler(NewServiceHost_Closing);
                newServiceHost.Closed += new EventHandler(NewServiceHost_Closed);

                // m_Hosts keeps the order of m_ServiceTypes, so the first host belongs to the
                // first registered type.
                m_Hosts.Add(newServiceHost);
            }

            DetermineHostPort();
        }

        /// <summary>
        /// A host for one WCF service, from its configuration; its typed faults reach the callers under Mono as well.
        /// </summary>
        public static ServiceHost CreateServiceHost(Type serviceType)
        {
            ServiceHost serviceHost = new ServiceHost(serviceType);
            // The behaviour is added before the host is opened, because WCF applies description
            // behaviours only when the host opens.
            serviceHost.Description.Behaviors.Add(new TypedFaultReplies());
            return serviceHost;
        }

        /// <summary>
        /// The lifecycle handlers attached in CreateServiceHosts each log the service name with the
        /// state change.
        /// </summary>
        private void NewServiceHost_Opened(object sender, EventArgs e)
        {
            Logger.LogEssential((sender as ServiceHost).Description.Name + " - opened");
        }

        private void NewServiceHost_Opening(object sender, EventArgs e)
        {
            Logger.LogEssential((sender as ServiceHost).Description.Name + " - opening");
        }

        private void NewServiceHost_Faulted(object sender, EventArgs e)
        {
            Logger.LogEssential((sender as ServiceHost).Description.Name + " - faulted");
        }

        private void NewServiceHost_Closing(object sender, EventArgs e)
        {
            Logger.LogEssential((sender as ServiceHost).Description.Name + " - closing");
        }

        private void NewServiceHost_Closed(object sender, EventArgs e)
        {
            Logger.LogEssential((sender as ServiceHost).Description.Name + " - closed");
        }

        /// <summary>
        /// Only the first host is examined. The binding type must be exactly NetTcpBinding, and
        /// with several such endpoints the last one's port wins.
        /// </summary>
        private void DetermineHostPort()
        {
            if (m_Hosts.Count > 0)
            {
                foreach (System.ServiceModel.Description.ServiceEndpoint endPoint in m_Hosts[0].Description.Endpoints)
                {
                    if (endPoint.Binding.GetType() == typeof(NetTcpBinding))
                    {
                        m_iPort = endPoint.Address.Uri.Port;
                    }
                }
            }
        }

        private void OpenServiceHosts()
        {
            TraceLogger.WriteLine(TraceEvent.Initialisation, "Opening ServiceHosts for {0}", HelperUtils.HostAssembly);

            // Hosts already open are skipped, and a host that throws is logged while the others
            // still open, so the service starts even when some hosts fail.
            foreach (ServiceHost host in m_Hosts)
            {
                try
                {
                    if (host.State != CommunicationState.Opened)
                        host.Open();
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("EncoreClientServiceBase::OpenServiceHosts", e);
                }
            }
        }

        private void CloseServiceHosts()
        {
            TraceLogger.WriteLine(TraceEvent.Initialisation, "Closing ServiceHosts for {0}", HelperUtils.HostAssembly);

            foreach (ServiceHost host in m_Hosts)
            {
                try
                {
                    // BeginClose starts an asynchronous close with no callback and is not awaited,
                    // so the list is cleared and OnStop carries on while hosts may still be
                    // closing; the next OnStart builds fresh hosts.
                    if (host.State != CommunicationState.Closed)
                        host.BeginClose(null, null);
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("EncoreClientServiceBase::CloseServiceHosts", e);
                }
            }

            m_Hosts.Clear();
        }

        protected override void OnStart(string[] args)
        {
            // mRunning makes a repeated start do nothing. If the marker file cannot be written,
            // the exception leaves OnStart with mRunning still false.
            if (!mRunning)
            {
                // Under Mono each open duplex WCF channel holds a pool thread, and the pool grows slowly: with several
                // channels open the services' own work waits seconds for a thread.
                System.Threading.ThreadPool.SetMinThreads(64, 64);
                if (_createStartupFile)
                {
                    CreateStartupFile();
                }
                HelperUtils.OverrideTurkishCultureToEnglish("OnStart");
                base.OnStart(args);

                Logger.Start(true);

                mRunning = true;

                TraceLogger.WriteLine(TraceEvent.Start, "Starting Service: {0}", HelperUtils.HostAssembly);
                TraceLogger.WriteLine(TraceEvent.Start, "Version: {0}", HelperUtils.GetVersion());
                // A failure to read the Windows identity is only logged, so it never stops
                // startup.
                try
                {
                    TraceLogger.WriteLine(TraceEvent.Start, "WindowsIdentity: {0}", WindowsIdentity.GetCurrent().Name);
                }
                catch(Exception ex)
                {
                    TraceLogger.WriteException("EncoreClientServiceBase::OnStart", ex);
                }

                CreateServiceHosts();

                OpenServiceHosts();

                // Settings monitoring starts last, after the hosts have been opened.
                m_AgentSettingsDAO.Start();
            }
        }

        protected override void OnStop()
        {
            // Shutdown roughly reverses OnStart: settings monitoring stops first, then the hosts
            // and the marker file; the logger stops last, so the stopping messages are still
            // written.
            if (mRunning)
            {
                m_AgentSettingsDAO.Stop();

                mRunning = false;

                TraceLogger.WriteLine(TraceEvent.Start, "Stopping Service: {0}", HelperUtils.HostAssembly);

                CloseServiceHosts();

                if (_createStartupFile)
                {
                    DisposeStartupFile();
                }
                base.OnStop();

                Logger.Stop(true);
            }
        }

        public void DebugStart(string[] args)
        {
            // Set before OnStart, so it is already true while the service starts.
            m_bConsoleMode = true;

            // OnStart runs on the calling thread, and this method returns only after a quit
            // command and OnStop.
            OnStart(args);

            bool bQuit = false;

            while (!bQuit)
            {
                string strCommand = Console.ReadLine();

                bQuit = IsQuitCommand(strCommand);
            }

            OnStop();
        }

        /// <summary>
        /// Case-sensitive: "quit /y" and "quit -y" quit at once, and any other line starting with
        /// "quit" (e.g. "quit now") asks for confirmation. Lines not starting with "quit" go to
        /// ProcessConsoleInput, and null lines are ignored.
        /// </summary>
        protected bool IsQuitCommand(string strCommand)
        {
            bool bQuit = false;

            if (strCommand != null)
            {
                if (strCommand.StartsWith("quit"))
                {
                    if (strCommand == "quit /y" || strCommand == "quit -y")
                        bQuit = true;
                    else
                        if (HelperUtils.ConfirmationDialog("Quit?"))
                            bQuit = true;
                }
                else
                {
                    ProcessConsoleInput(strCommand);
                }
            }
            return bQuit;
        }

        /// <summary>
        /// Empty hook; derived classes override it to handle their own console commands in debug
        /// mode.
        /// </summary>
        protected virtual void ProcessConsoleInput(string strCommand)
        {
        }

        private void CreateStartupFile()
        {
            // The path is <EncoreBaseDir>\Data\<HostAssembly>\<HostAssembly>-Running. An existing
            // file is left as is, keeping its earlier timestamp; a missing directory makes
            // File.WriteAllText throw.
            string filePath = Path.Combine(HelperUtils.EncoreBaseDir, "Data", HelperUtils.HostAssembly, HelperUtils.HostAssembly + "-Running");

            if (!File.Exists(filePath))
                File.WriteAllText(filePath, DateTime.UtcNow.ToString());
        }

        private void DisposeStartupFile()
        {
            string filePath = Path.Combine(HelperUtils.EncoreBaseDir, "Data", HelperUtils.HostAssembly, HelperUtils.HostAssembly + "-Running");

            if (File.Exists(filePath))
                File.Delete(filePath);
        }

        #endregion
    }
}
