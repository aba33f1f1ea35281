using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibraryWCF;
using EncoreUtils;
using System.ComponentModel;

namespace EncoreClientComms
{
    public class EncoreClientCommsAgent : EncoreClientServiceBase
    {
        private EncoreClientCommsEngine? m_ClientCommsEngine;
        private IMailSettingsDAO? m_MailSettingsDAO;
        private ClientMailSettingsSync? m_ClientMailSettingsSync;
        private EncoreMailSettingsClientN? m_MasterSettings; 
        private ITariff? mClientCommsTariffDAO;
        private IGpsDataDAO? mGpsDataDAO;
        private IClientAlerts? mClientAlerts;
        private IContainer? components;

        protected override void OnStart(string[] args)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreClientCommsAgent::OnStart()"))
            {
                // The running flag guards against a second start opening the port and starting
                // sync twice.
                if (!mRunning)
                {
                    // firewall
                    FirewallHelper.AddTCPInbound("EncoreClientComms", 50111);
                    // The DAOs and sync object must already be set before start, since the
                    // null-forgiving operators here skip any check.
                    m_ClientMailSettingsSync!.Start();
                    // The engine is built only once, so a restart after stop reuses the same
                    // instance.
                    if (m_ClientCommsEngine == null)
                    {
                        m_ClientCommsEngine = new EncoreClientCommsEngine(m_MailSettingsDAO!, mClientCommsTariffDAO!, mGpsDataDAO!, mClientAlerts!, m_MasterSettings!);
                    }
                    // Base start runs before the engine starts, so the engine only runs once the
                    // base has seen the start.
                    base.OnStart(args);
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
                    // Stop runs in reverse of start: engine first, then settings sync, then base.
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
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ServiceName = "Encore Client Comms";
        }
    }
}
