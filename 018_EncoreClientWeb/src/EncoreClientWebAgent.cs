/*
 * Hosts the webmail service: once started, it waits in the background until the mail-settings and
 * system-data clients are connected and the account reports a valid licence key, then builds and
 * starts the web host. OnStart opens the firewall port and launches a polling loop that retries
 * every 20 seconds. A stop cancels the shared token, which ends that loop early and stops any host
 * already running. Main builds the agent and hands it to the shared service starter.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Chilkat;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.MailStore;
using EncoreClientLibraryWCF;
using AllaVoAdminLibrary.Interfaces;
using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientWeb {
    /// <summary>
    /// WCF callbacks run on any thread instead of being marshalled to a captured synchronization
    /// context.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class EncoreClientWebAgent : EncoreClientServiceBase {
        private EncoreUserDataClient _userData;
        private EncoreMailSettingsClientN _mailSettings;
        private AllaVoHost _allaVoHost;
        private IAllaVoControl mAllaVoAdminClient;
        private CancellationTokenSource _cancellationToken;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// A static constructor runs once, before the type is first used, so the component is
        /// unlocked before any agent exists.
        /// </summary>
        static EncoreClientWebAgent() {
            // Chilkat Lic:
            using (Zip zip = new Zip()) {
                zip.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER");
            }
        }
        /// <summary>
        /// Both clients begin connecting here, so their connections are already under way when
        /// OnStart's loop first checks Connected.
        /// </summary>
        public EncoreClientWebAgent() {
            InitializeComponent();
            _cancellationToken = new CancellationTokenSource();
            _mailSettings = EncoreMailSettingsClientN.GetInstance("Mail Settings");
            _mailSettings.BeginStart();
            _userData = EncoreUserDataClient.GetInstance("System Data");
            _userData.BeginStart();
            mAllaVoAdminClient = AllaVoAdminClient.GetInstance("AllaVo.Control.Http");
        }
        // execute in thread
        protected override void OnStart(string[] args) {
            if (!mRunning) {
                // A stop cancelled the previous token, so each start gets a new one.
                if (_cancellationToken.IsCancellationRequested) {
                    _cancellationToken = new CancellationTokenSource();
                }
                // Inbound TCP port 50144 is opened before the host exists, on every start.
                FirewallHelper.AddTCPInbound("EncoreClientWeb", 50144);
                // Waiting runs off the service thread, so OnStart returns without blocking on
                // connections or the licence.
                Task.Run(() => {
                    // The loop ends once a host exists or a stop is requested; if the stop comes
                    // first, the host stays null and nothing is started below.
                    while (_allaVoHost == null && !_cancellationToken.IsCancellationRequested) {
                        try {
                            if (_mailSettings.Connected && _userData.Connected) {
                                if (_allaVoHost == null) {
                                    // only after licence is verified
                                    var licOK = _mailSettings.GetAccountDetails()?.ValidLicenseKey ?? false;
                                    if (licOK) {
                                        _allaVoHost = new AllaVoHost(_mailSettings, _userData, mAllaVoAdminClient, "Webmail");
                                    } else {
                                        Logger.LogEssential("System not licensed, waiting 20s");
                                        Logger.LogEssential(($"Mail Settings[{_mailSettings.Connected}], System Data[{_userData.Connected}]"));
                                        // WaitOne returns early when the token is cancelled, so a
                                        // stop does not wait out the full 20 seconds.
                                        _cancellationToken.Token.WaitHandle.WaitOne(20000);
                                    }
                                }
                            } else {
                                Logger.LogEssential("EncoreClientMail not available, waiting 20s");
                                Logger.LogEssential(($"Mail Settings[{_mailSettings.Connected}], System Data[{_userData.Connected}]"));
                                _cancellationToken.Token.WaitHandle.WaitOne(20000);
                            }
                        } catch (Exception xe) {
                            // The exception is logged and retried after the same delay, so the
                            // loop does not end.
                            Logger.LogException("OnStart", xe);
                            _cancellationToken.Token.WaitHandle.WaitOne(20000);
                        }
                    }
                    _allaVoHost?.Start();
                });
                // The base start runs at once, while the background task may still be waiting.
                base.OnStart(args);
            }
        }
        protected override void OnStop() {
            if (mRunning) {
                // The token is cancelled first so that the waiting loop ends before the host is
                // stopped.
                _cancellationToken.Cancel();
                try {
                    _allaVoHost?.Stop();
                } catch (Exception xe) {
                    // A failure in Stop is only logged, so the base stop still runs.
                    Logger.LogException("EncoreClientWebAgent::OnStop", xe);
                }
                base.OnStop();
            }
        }
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            this.scEncoreClientComms = new System.ServiceProcess.ServiceController();
            // 
            // scEncoreClientComms
            // 
            // Mono's ServiceController throws on this setter; the controller is used nowhere else.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)) {
                this.scEncoreClientComms.ServiceName = "EncoreClientComms";
            }
            // 
            // EncoreClientWebAgent
            // 
            base.ServiceName = "Encore Client Web";

        }
        private System.ServiceProcess.ServiceController scEncoreClientComms;
    }
    static class Program {
        /// <summary>
        /// The main entry point for the service
        /// </summary>
        static void Main(string[] slArgs) {
            // Arguments are passed by ref, so SetupDebug can replace the array before it reaches
            // the starter.
            EncoreClientServiceBase.SetupDebug(ref slArgs);
            EncoreClientWebAgent service = new EncoreClientWebAgent();
            EncoreClientServiceBase.ServiceStarter(slArgs, service);
        }
    }
}
