/*
 * Hosts the client comms side as a service. The constructor registers the WCF service types,
 * creates the working directories and builds the mail settings, tariff, GPS and alert objects over
 * three SQLite databases. OnStart opens an inbound TCP port and starts the mail settings sync. It
 * then creates the comms engine from those objects, runs the inherited start and starts the
 * engine. OnStop undoes these steps in reverse order. Both OnStart and OnStop check mRunning, so a
 * repeated start or stop does nothing.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.WCFService;
using EncoreClientLibraryWCF;
using EncoreLibrary.SQLDBs;
using EncoreUtils;
using System.ComponentModel;
using System.IO;

namespace EncoreClientComms
{
    public class EncoreClientCommsAgent : EncoreClientServiceBase
    {
        /// <summary>
        /// Created on the first OnStart and kept afterwards, so a later restart reuses the same
        /// engine instead of building a new one.
        /// </summary>
        private EncoreClientCommsEngine? m_ClientCommsEngine;
        private IMailSettingsDAO? m_MailSettingsDAO;
        private ClientMailSettingsSync? m_ClientMailSettingsSync;
        private EncoreMailSettingsClientN? m_MasterSettings; 
        private ITariff? mClientCommsTariffDAO;
        private IGpsDataDAO? mGpsDataDAO;
        private IClientAlerts? mClientAlerts;
        private IContainer? components;

        public EncoreClientCommsAgent()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreClientCommsAgent()"))
            {
                InitializeComponent();

                // These types go into the inherited list in the constructor, so the list is
                // complete before OnStart reaches base.OnStart.
                m_ServiceTypes.Add(typeof(EncoreCommsWCF));
                m_ServiceTypes.Add(typeof(EncoreMailbagWCF));
                m_ServiceTypes.Add(typeof(EncoreTariffWCF));
                m_ServiceTypes.Add(typeof(GpsDataWCF));
                m_ServiceTypes.Add(typeof(ClientAlertsWCF));

                // Make sure the database, GPS settings and session log directories exist
                string dbDirectory = HelperUtils.DataBasePath;
                // CreateDirectory returns without error when the folder already exists. It has to
                // run before the SQLite databases below are opened inside dbDirectory.
                Directory.CreateDirectory(dbDirectory);
                Directory.CreateDirectory(HelperUtils.GPSSettingsDir);
                Directory.CreateDirectory(HelperUtils.SessionLogsPath);

                // The local mail settings are a copy of the mail service's, kept in step by the
                // sync object; the WCF singletons fetch the DAOs below with GetInstance when the
                // hosts open.
                MailSettingsDAO mailSettingsDAO = MailSettingsDAO.GetInstance(EncoreClientSettings.GetDefaultEncoreClientMailSettings(), EncoreClientSettings.GetUpdateSettings());
                m_MailSettingsDAO = mailSettingsDAO;
                m_MasterSettings = EncoreMailSettingsClientN.GetInstance("Mail Settings");
                // The sync starts from the version saved locally, and SaveSettings on this same
                // DAO instance stores each update it delivers.
                m_ClientMailSettingsSync = new ClientMailSettingsSync(mailSettingsDAO.GetVersion(), "Mail Settings");
                m_ClientMailSettingsSync.UpdatedMailSettings = mailSettingsDAO.SaveSettings;

                // Each DAO gets its own database file in the same directory, with its own
                // connection string. The tariff and alert DAOs also take the mail settings DAO;
                // the GPS DAO does not.
                mClientCommsTariffDAO = ClientCommsTariffDAO.GetInstance(m_MailSettingsDAO, new SQLiteDatabase(GetSqlConnectionString(dbDirectory)), true);
                mGpsDataDAO = GpsDataDAO.GetInstance(new SQLiteDatabase(GetSqlGpsConnectionString(dbDirectory)));
                mClientAlerts = ClientAlertsDAO.GetInstance(m_MailSettingsDAO, new SQLiteDatabase(GetSqlAlertsConnectionString(dbDirectory)));
            }
        }

        protected override void OnStart(string[] args)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreClientCommsAgent::OnStart()"))
            {
                if (!mRunning)
                {
                    // firewall
                    FirewallHelper.AddTCPInbound("EncoreClientComms", 50111);
                    m_ClientMailSettingsSync!.Start();
                    if (m_ClientCommsEngine == null)
                    {
                        // The ! operators depend on the constructor having set every field these
                        // arguments use.
                        m_ClientCommsEngine = new EncoreClientCommsEngine(m_MailSettingsDAO!, mClientCommsTariffDAO!, mGpsDataDAO!, mClientAlerts!, m_MasterSettings!);
                    }
                    base.OnStart(args);
                    // The engine starts only after base.OnStart returns and after the sync is
                    // already running.
                    m_ClientCommsEngine.Start();
                } 
            }
        }

        protected override void OnStop()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreClientCommsAgent::OnStop()"))
            {
                if (mRunning)
                {
                    // The engine stops first, then the sync, then the base class, which is the
                    // reverse of the order used in OnStart.
                    m_ClientCommsEngine!.Stop();
                    m_ClientMailSettingsSync!.Stop();
                    base.OnStop();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base disposal runs whether or not disposing is true.
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ServiceName = "Encore Client Comms";
        }
    }
}
