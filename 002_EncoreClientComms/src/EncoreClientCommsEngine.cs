using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Terminals.Certus;
using EncoreClientLibrary.Terminals.FleetBroadband;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF;
using EncoreUtils;
using Ixmeren.PacketStore;
using Ixmeren.PacketStore.ClientLib;

namespace EncoreClientComms
{
    /// <summary>
    /// The comms service's engine. It is the IComms behind CommsDAO (data-transfer sessions over
    /// the connections), the IMailbag behind MailbagDAO (the outbound queue in the comms pick-up
    /// folder) and the ISessionLogging of the terminal drivers; it also runs the schedules and
    /// logs GPS fixes. A session moves mail through the packet store at the connection's host:
    /// queued messages are uploaded, and packets waiting for the ship are downloaded into the
    /// MTA's router pick-up folder. One session runs at a time.
    /// </summary>
    public partial class EncoreClientCommsEngine : IComms, IMailbag, ISessionLogging
    {
        // seconds a failed session blocks the next one, unless OverrideCoolDown lifts it
        private const int COOL_DOWN_SECONDS = 60;
        // seconds a preview session waits for the user to decide on the inbound messages
        private const int DYNAMIC_TIMEOUT_SECONDS = 300;

        private IMailSettingsDAO m_ifMailSettingsDAO;
        private ITariff m_ifTariff;
        private IGpsDataDAO m_ifGpsDataDAO;
        private CommsDAO m_CommsDAO;
        private MailbagDAO m_MailbagDAO;
        private ManualResetEvent m_eStop = new ManualResetEvent(false);

        private object m_oSessionLock = new object();
        private bool m_bSessionActive;
        private string m_strToken = string.Empty;
        private int m_iEndPointID;
        private bool m_bScheduled;
        private string m_strSessionLogFile = string.Empty;
        private DateTime m_dtSessionStart;
        private DateTime m_dtCoolDownUntil = DateTime.MinValue;
        private SessionStateEnum m_eSessionOutcome;
        private CancellationTokenSource m_SessionCancellation = new CancellationTokenSource();
        private SessionState m_SessionState = new SessionState();
        private SessionProgress m_SessionProgress = new SessionProgress();
        private DynamicHeadersList m_DynamicHeaders = new DynamicHeadersList();
        private Dictionary<int, List<string>> m_dDynamicParameters = new Dictionary<int, List<string>>();
        private AutoResetEvent m_eDynamicUpdate = new AutoResetEvent(false);

        /// <summary>
        /// The comms WCF services fetch CommsDAO and MailbagDAO with their parameterless
        /// GetInstance when the hosts open, so both are created here, before the agent opens them.
        /// The account and folders come from the local mail settings, which the agent keeps in step
        /// with the mail service; the alerts and the master settings client are not used here.
        /// </summary>
        public EncoreClientCommsEngine(IMailSettingsDAO ifMailSettingsDAO, ITariff ifTariff, IGpsDataDAO ifGpsDataDAO, IClientAlerts ifClientAlerts, EncoreMailSettingsClientN masterSettings)
        {
            m_ifMailSettingsDAO = ifMailSettingsDAO;
            m_ifTariff = ifTariff;
            m_ifGpsDataDAO = ifGpsDataDAO;
            m_CommsDAO = CommsDAO.GetInstance(ifMailSettingsDAO, this);
            m_MailbagDAO = MailbagDAO.GetInstance(this, ClientMailbagStorageDAO.GetInstance(ifMailSettingsDAO));
        }

        public void Start()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreClientCommsEngine::Start()"))
            {
                m_eStop.Reset();
                // A fresh base gets the terminal definitions shipped beside the service, as an installation places them.
                if (Directory.GetFiles(HelperUtils.TerminalsBaseDir, "*.xml").Length == 0)
                {
                    foreach (string strFile in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Terminals"), "*.xml"))
                    {
                        File.Copy(strFile, HelperUtils.TerminalsBaseDir + Path.GetFileName(strFile));
                    }
                }
                m_CommsDAO.Start();
                m_MailbagDAO.Start();
                StartQueueWatcher();
                m_tScheduler = new Thread(SchedulerProcess) { IsBackground = true };
                m_tScheduler.Start();
                m_tGps = new Thread(GpsProcess) { IsBackground = true };
                m_tGps.Start();
            }
        }

        public void Stop()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreClientCommsEngine::Stop()"))
            {
                m_eStop.Set();
                m_SessionCancellation.Cancel();
                m_tScheduler?.Join(10000);
                m_tGps?.Join(10000);
                StopQueueWatcher();
                m_CommsDAO.Stop();
                m_MailbagDAO.Stop();
            }
        }

        #region IComms

        /// <summary>
        /// Starts a session on its own thread; false when a session is already running or a failed
        /// one's cool-down has not passed. The token marks the caller as the owner of the devices.
        /// </summary>
        public bool StartSession(BaseSettings bsConnection, string strToken)
        {
            bool bStarted = TryBeginSession(strToken, false);
            if (bStarted)
            {
                CommsSessionParameters parameters = new CommsSessionParameters(false, bsConnection, null, strToken);
                new Thread(() => RunSession(parameters)) { IsBackground = true }.Start();
            }
            return bStarted;
        }

        public bool StopSession(int iEndPointID, string strAccount)
        {
            lock (m_oSessionLock)
            {
                if (m_bSessionActive)
                {
                    m_SessionCancellation.Cancel();
                }
                return m_bSessionActive;
            }
        }

        public SessionProgress GetProgress(int iEndPointID)
        {
            m_SessionProgress.CoolDown = Math.Max(0, (int)(m_dtCoolDownUntil - DateTime.Now).TotalSeconds);
            return m_SessionProgress;
        }

        public SessionState GetSessionState(int iEndPointID)
        {
            return m_SessionState;
        }

        public DynamicHeadersList GetDynamicHeaders(int iEndPointID)
        {
            lock (m_oSessionLock)
            {
                return new DynamicHeadersList(m_DynamicHeaders.ToArray());
            }
        }

        /// <summary>
        /// Records the user's choice (collect, hold or reject, with the reject's NDR flag and note)
        /// for inbound messages still pending; the session acts on them when the choice is made.
        /// </summary>
        public void UpdateDynamicHeaders(DynamicUpdateList dynamicUpdateList)
        {
            lock (m_oSessionLock)
            {
                foreach (DynamicUpdate update in dynamicUpdateList)
                {
                    DynamicHeaders header = m_DynamicHeaders.FirstOrDefault(dh => dh.MessageHeaderID == update.MessageHeaderID);
                    if (header != null && header.DynamicState == DynamicStateEnum.Pending)
                    {
                        header.DynamicState = update.DynamicState;
                        m_dDynamicParameters[header.MessageHeaderID] = update.Parameters ?? new List<string>();
                        m_CommsDAO.FireOnDynamicState(new DynamicHeaderState(header.MessageHeaderID, header.DynamicState));
                    }
                }
            }
            m_eDynamicUpdate.Set();
        }

        public string GetToken()
        {
            return m_strToken;
        }

        public List<string> GetModemList()
        {
            return SerialPort.GetPortNames().ToList();
        }

        public bool OverrideCoolDown()
        {
            m_dtCoolDownUntil = DateTime.MinValue;
            return true;
        }

        #endregion

        #region ISessionLogging

        public void FireOnSessionLogging(string strLogging)
        {
            // outside a session (the GPS poll) the lines are raised but written to no file
            m_CommsDAO.FireOnSessionLogging(m_bSessionActive ? m_strSessionLogFile : string.Empty, m_SessionState.State, strLogging);
        }

        #endregion

        #region Sessions

        private bool TryBeginSession(string strToken, bool bScheduled)
        {
            lock (m_oSessionLock)
            {
                bool bBegun = false;
                if (m_bSessionActive)
                {
                    TraceLogger.WriteLine(2, "EncoreClientCommsEngine: a session is already running");
                }
                else if (DateTime.Now < m_dtCoolDownUntil)
                {
                    TraceLogger.WriteLine(2, "EncoreClientCommsEngine: cooling down until {0}", m_dtCoolDownUntil);
                }
                else
                {
                    m_bSessionActive = true;
                    m_bScheduled = bScheduled;
                    m_strToken = strToken ?? string.Empty;
                    m_iEndPointID++;
                    m_SessionCancellation = new CancellationTokenSource();
                    m_SessionState = new SessionState(true, bScheduled, SessionStateEnum.Idle, string.Empty) { EndPointID = m_iEndPointID };
                    m_DynamicHeaders.Clear();
                    m_dDynamicParameters.Clear();
                    bBegun = true;
                }
                return bBegun;
            }
        }

        /// <summary>
        /// Runs the session on the primary connection and, when that fails, on the backup; then
        /// ends it. A failed session starts the cool-down.
        /// </summary>
        private bool RunSession(CommsSessionParameters parameters)
        {
            bool bSuccess = RunConnection(parameters.PrimaryConnection);
            if (!bSuccess && parameters.BackupConnection != null && !m_SessionCancellation.IsCancellationRequested)
            {
                bSuccess = RunConnection(parameters.BackupConnection);
            }
            lock (m_oSessionLock)
            {
                m_bSessionActive = false;
                m_strToken = string.Empty;
                if (!bSuccess)
                {
                    m_dtCoolDownUntil = DateTime.Now.AddSeconds(COOL_DOWN_SECONDS);
                }
            }
            SetSessionState(bSuccess ? SessionStateEnum.Complete : m_eSessionOutcome, false);
            return bSuccess;
        }

        /// <summary>
        /// One session over one connection: terminal up, connect to the packet store, log on with
        /// the account, send the connection's mailbag, collect inbound mail, terminal down, and
        /// the airtime against the connection's tariff.
        /// </summary>
        private bool RunConnection(BaseSettings connection)
        {
            bool bSuccess = false;
            CancellationToken cancellation = m_SessionCancellation.Token;
            m_dtSessionStart = DateTime.Now;
            m_SessionProgress = new SessionProgress() { EndPointID = m_iEndPointID };
            m_SessionState = new SessionState(true, m_bScheduled, SessionStateEnum.Idle, connection.ConnectionName) { EndPointID = m_iEndPointID, Connected = m_dtSessionStart };
            m_strSessionLogFile = Path.Combine(HelperUtils.SessionLogsPath, string.Format("{0:D10}-{1:yyyyMMdd HHmmss}.log", m_iEndPointID, m_dtSessionStart));
            FireOnSessionLogging(string.Format("Session on {0} started", connection.ConnectionName));

            ITerminalControl terminal = null;
            SessionStateEnum eError = SessionStateEnum.OpenError;
            try
            {
                SetSessionState(SessionStateEnum.Open);
                terminal = CreateTerminalControl(connection);
                if (!TerminalUp(connection, terminal))
                {
                    throw new InvalidOperationException("The terminal did not come up");
                }
                SetSessionState(SessionStateEnum.OpenComplete);

                eError = SessionStateEnum.ConnectError;
                SetSessionState(SessionStateEnum.Connect);
                if (TerminalCategoryHelper.IsSerial(connection.Category) || connection.Category == TerminalCategoryEnum.DialUpNetworking || connection.Category == TerminalCategoryEnum.ISDNCAPI)
                {
                    throw new NotSupportedException(string.Format("No IP transport for a {0} connection", BaseSettings.GetCategoryDisplayString(connection.Category)));
                }
                BaseIPSettings ipSettings = new BaseIPSettings(connection);
                m_SessionState.RemoteAddress = string.Format("{0}:{1}", ipSettings.HostAddress, ipSettings.HostPort);
                Client client = new Client(Services.Mail, RouterPickUpDir, "http://" + m_SessionState.RemoteAddress);
                client.TestConnection().GetAwaiter().GetResult();
                SetSessionState(SessionStateEnum.ConnectComplete);

                eError = SessionStateEnum.LogonError;
                SetSessionState(SessionStateEnum.Logon);
                ClientDetails account = m_ifMailSettingsDAO.GetAccountDetails();
                m_SessionState.AccountID = account.AccountID;
                client.PacketStoreSecret = account.Password;
                List<Packet> packets = client.List(Folders.Download).GetAwaiter().GetResult().ToList();
                SetSessionState(SessionStateEnum.LogonComplete);

                eError = SessionStateEnum.TransferError;
                SetSessionState(SessionStateEnum.Transfer);
                SendQueuedMessages(client, connection, cancellation);
                if (connection.PreviewMessages)
                {
                    CollectWithPreview(client, connection, cancellation);
                }
                else
                {
                    foreach (Packet packet in packets.TakeWhile(p => !cancellation.IsCancellationRequested))
                    {
                        CollectPacket(client, packet.Id);
                    }
                }
                m_SessionState.Information = string.Format("Sent {0}, received {1}", HelperUtils.BytesTokBytesString1DP(m_SessionProgress.TXProgress), HelperUtils.BytesTokBytesString1DP(m_SessionProgress.RXProgress));
                m_eSessionOutcome = cancellation.IsCancellationRequested ? SessionStateEnum.TransferError : SessionStateEnum.TransferComplete;
                SetSessionState(m_eSessionOutcome);
                bSuccess = !cancellation.IsCancellationRequested;
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreClientCommsEngine::RunConnection", ex);
                FireOnSessionLogging((ex.InnerException ?? ex).Message);
                m_eSessionOutcome = eError;
                SetSessionState(eError);
            }
            finally
            {
                SetSessionState(SessionStateEnum.Disconnect);
                SetSessionState(TerminalDown(connection, terminal) ? SessionStateEnum.DisconnectComplete : SessionStateEnum.DisconnectError);
                RecordAirtime(connection);
            }
            return bSuccess;
        }

        /// <summary>
        /// The Certus terminals are switched on and off over their web interfaces; a Fleet
        /// Broadband terminal's data context is handled by TerminalUp/TerminalDown.
        /// </summary>
        private ITerminalControl CreateTerminalControl(BaseSettings connection)
        {
            ITerminalControl terminal = null;
            if (connection.Category == TerminalCategoryEnum.IridiumCertus)
            {
                switch (connection.TerminalType)
                {
                    case "Sailor 4300":
                        terminal = new Sailor4300(new Sailor4300Settings(connection), this);
                        break;
                    case "Thales Vessel Link 700":
                    case "Thales Vessel Link 200":
                        terminal = new ThalesVesselLink700(new ThalesVesselLink700Settings(connection), this);
                        break;
                }
            }
            return terminal;
        }

        private bool TerminalUp(BaseSettings connection, ITerminalControl terminal)
        {
            bool bUp = true;
            if (terminal != null)
            {
                bUp = terminal.Start();
            }
            else if (connection.Category == TerminalCategoryEnum.FleetBroadband && new FBBSettings(connection).AlwaysActivate)
            {
                bUp = new FleetBroadBandTerminal(this, new FBBSettings(connection)).Activate();
            }
            return bUp;
        }

        private bool TerminalDown(BaseSettings connection, ITerminalControl terminal)
        {
            bool bDown = true;
            if (terminal != null)
            {
                bDown = terminal.Stop();
            }
            else if (connection.Category == TerminalCategoryEnum.FleetBroadband && new FBBSettings(connection).AlwaysDeactivate)
            {
                bDown = new FleetBroadBandTerminal(this, new FBBSettings(connection)).DeActivate();
            }
            return bDown;
        }

        /// <summary>
        /// Uploads the connection's mailbag: each message leaves the queue once the store has it.
        /// Nothing is sent while an administrator holds the mailbox locked.
        /// </summary>
        private void SendQueuedMessages(Client client, BaseSettings connection, CancellationToken cancellation)
        {
            if (GetMailboxState(OUTBOX_MAILBOX_ID).State == MailboxStateEnum.LockedByAdministrator)
            {
                FireOnSessionLogging("The mailbag is locked; nothing is sent");
                return;
            }
            List<string> lsFiles = SelectMessagesForConnection(connection);
            m_SessionProgress.TXSize = lsFiles.Sum(f => (int)new FileInfo(f).Length);
            SetMailboxState(MailboxStateEnum.Transfer);
            try
            {
                foreach (string strFile in lsFiles.TakeWhile(f => !cancellation.IsCancellationRequested))
                {
                    string strName = Path.GetFileName(strFile);
                    int iSize = (int)new FileInfo(strFile).Length;
                    SetTransferring(strName, true);
                    try
                    {
                        client.Upload(strFile).GetAwaiter().GetResult();
                        File.Delete(strFile);
                    }
                    finally
                    {
                        SetTransferring(strName, false);
                    }
                    m_SessionProgress.TXProgress += iSize;
                    FireOnProgress();
                    FireOnSessionLogging(string.Format("Sent {0} ({1})", strName, HelperUtils.BytesTokBytesString1DP(iSize)));
                }
            }
            finally
            {
                SetMailboxState(MailboxStateEnum.Available);
            }
        }

        /// <summary>
        /// Lists the inbound mail for the user to collect, hold or reject each message, waits for
        /// the choices (or the timeout, after which pending messages are collected only with
        /// AutoCollect set, otherwise left in the store) and carries them out.
        /// </summary>
        private void CollectWithPreview(Client client, BaseSettings connection, CancellationToken cancellation)
        {
            IEnumerable<MailItem> items = client.ListEmail(Folders.Queued).GetAwaiter().GetResult();
            lock (m_oSessionLock)
            {
                foreach (MailItem item in items)
                {
                    DateTime dtSent;
                    DateTime.TryParse(item.Date, out dtSent);
                    m_DynamicHeaders.Add(new DynamicHeaders(m_iEndPointID, item.Id, DynamicStateEnum.Pending, item.From, item.To, item.Subject, 0, 0, 0, string.Empty, item.PacketId, false, dtSent, false, string.Empty));
                }
            }
            m_SessionProgress.DynamicTimeout = DYNAMIC_TIMEOUT_SECONDS;
            SetSessionState(SessionStateEnum.Dynamic);
            DateTime dtTimeout = DateTime.Now.AddSeconds(DYNAMIC_TIMEOUT_SECONDS);
            while (GetDynamicHeaders(m_iEndPointID).Any(dh => dh.DynamicState == DynamicStateEnum.Pending) && DateTime.Now < dtTimeout)
            {
                if (WaitHandle.WaitAny(new WaitHandle[] { cancellation.WaitHandle, m_eDynamicUpdate }, dtTimeout - DateTime.Now) == 0)
                {
                    return;
                }
            }
            SetSessionState(SessionStateEnum.Transfer);

            foreach (DynamicHeaders header in GetDynamicHeaders(m_iEndPointID).TakeWhile(dh => !cancellation.IsCancellationRequested))
            {
                List<string> lsParameters;
                m_dDynamicParameters.TryGetValue(header.MessageHeaderID, out lsParameters);
                DynamicStateEnum eState = header.DynamicState == DynamicStateEnum.Pending && connection.AutoCollect ? DynamicStateEnum.Collect : header.DynamicState;
                switch (eState)
                {
                    case DynamicStateEnum.Collect:
                        int iSize = CollectPacket(client, header.Filename);
                        m_CommsDAO.FireOnDynamicProgress(new DynamicProgress(m_iEndPointID, header.MessageHeaderID, DynamicStateEnum.Complete, iSize, iSize));
                        eState = DynamicStateEnum.Complete;
                        break;
                    case DynamicStateEnum.Hold:
                        client.Hold(header.Filename).GetAwaiter().GetResult();
                        break;
                    case DynamicStateEnum.Reject:
                        bool bNDR = lsParameters != null && lsParameters.Count > 0 && bool.Parse(lsParameters[0]);
                        if (bNDR && lsParameters.Count > 1)
                        {
                            client.RejectWithNote(header.Filename, lsParameters[1]).GetAwaiter().GetResult();
                        }
                        else if (bNDR)
                        {
                            client.RejectWithNDR(header.Filename).GetAwaiter().GetResult();
                        }
                        else
                        {
                            client.RejectSilently(header.Filename).GetAwaiter().GetResult();
                        }
                        break;
                }
                m_CommsDAO.FireOnDynamicState(new DynamicHeaderState(header.MessageHeaderID, eState));
            }
        }

        /// <summary>
        /// Downloads one packet into the router pick-up folder under a temporary name and renames
        /// it to .EML, so the MTA never picks up a partial file; the store deletes its copy.
        /// </summary>
        private int CollectPacket(Client client, string strPacketId)
        {
            string strTemporary = Guid.NewGuid().ToString() + ".$$$";
            client.Download(strPacketId, strTemporary, true).GetAwaiter().GetResult();
            string strPath = Path.Combine(client.DownloadPath, strTemporary);
            int iSize = (int)new FileInfo(strPath).Length;
            File.Move(strPath, Path.ChangeExtension(strPath, ".EML"));
            m_SessionProgress.RXSize += iSize;
            m_SessionProgress.RXProgress += iSize;
            FireOnProgress();
            FireOnSessionLogging(string.Format("Received {0} ({1})", strPacketId, HelperUtils.BytesTokBytesString1DP(iSize)));
            return iSize;
        }

        /// <summary>
        /// Logs the session's bytes and, for a connection with its own tariff, their cost.
        /// </summary>
        private void RecordAirtime(BaseSettings connection)
        {
            int iBytes = m_SessionProgress.TXProgress + m_SessionProgress.RXProgress;
            Tariff tariff = connection.DefaultTariff ? null : m_ifTariff.GetTariffByUniqueID(connection.Tariff);
            if (tariff != null)
            {
                FireOnSessionLogging(string.Format("Airtime: {0} bytes, {1} at tariff {2}", iBytes, tariff.CalculateCost((ulong)iBytes).ToString("0.00"), tariff.Description));
            }
            else
            {
                FireOnSessionLogging(string.Format("Airtime: {0} bytes", iBytes));
            }
        }

        private void SetSessionState(SessionStateEnum eState, bool bActive = true)
        {
            SessionState current = m_SessionState;
            m_SessionState = new SessionState(bActive, current.Scheduled, eState, current.ConnectionName)
            {
                EndPointID = current.EndPointID,
                AccountID = current.AccountID,
                RemoteAddress = current.RemoteAddress,
                Connected = current.Connected,
                Information = current.Information
            };
            m_CommsDAO.FireOnSessionState(m_SessionState);
            FireOnSessionLogging(eState.ToString());
        }

        private void FireOnProgress()
        {
            m_SessionProgress.Duration = (int)(DateTime.Now - m_dtSessionStart).TotalSeconds;
            m_CommsDAO.FireOnProgress(m_SessionProgress);
        }

        #endregion
    }
}
