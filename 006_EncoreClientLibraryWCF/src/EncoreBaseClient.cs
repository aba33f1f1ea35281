using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreUtils;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Timers;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Base for the WCF clients: it tracks the channel, raises connected events and retries after
    /// faults.
    /// </summary>
    public abstract class EncoreBaseClient
    {
        protected string mClientWCFEndPointName = System.String.Empty;
        protected string mIpAddressOverride = System.String.Empty;

        public event ConnectedEventHandler OnConnectedEvent;
        public bool AutoRecovery { get; set; }
        public string ClientAddress
        {
            get
            {
                string strAddress = mIpAddressOverride;
                // Empty override means the service is local, so the machine name is reported.
                if (strAddress == string.Empty) strAddress = Environment.MachineName;
                return strAddress;
            }
        }
        public string ClientEndPoint
        {
            get
            {
                return mClientWCFEndPointName;
            }
        }

        /// <summary>
        /// A new channel takes the Faulted handler over from the one it replaces, and the replaced one is let go, so
        /// the service no longer calls back through it.
        /// </summary>
        public IClientChannel ClientChannel
        {
            set
            {
                IClientChannel icOldChannel = m_icChannel;
                m_icChannel = value;
                if (icOldChannel != null && icOldChannel != value)
                {
                    icOldChannel.Faulted -= new EventHandler(m_icChannel_Faulted);
                    icOldChannel.Abort();
                }
                if (value != null)
                {
                    if (icOldChannel != value)
                    {
                        m_strSessionId = value.SessionId;
                        m_icChannel.Faulted += new EventHandler(m_icChannel_Faulted);
                        // A channel that recovery made does not reopen a client closed meanwhile.
                        if (!m_bRecoveryStart)
                        {
                            m_bClosed = false;
                        }
                        // A working connection resets the retry budget.
                        m_iRetryCount = 0;
                        FireOnConnectedEvent(true, false);
                    }
                }
            }
        }

        public bool Connected
        {
            get
            {
                bool bConnected = false;
                if (m_icChannel != null)
                {
                    bConnected = (m_icChannel.State == CommunicationState.Opened) && !SessionLost;
                }
                return bConnected;
            }
        }

        /// <summary>
        /// True when the service ended the session. Mono never faults a channel: when the service closes or restarts,
        /// the channel stays Opened, so RestoreConnection checks this as well. Mono renews a channel's session (a new
        /// SessionId) each time its receive loop comes back empty: every 10 seconds on a live but idle connection, and
        /// every 50 ms, over and over, once the service has closed it. So a session that keeps its new id for a
        /// moment is a live one and is kept from then on; one that changes again at once is lost.
        /// </summary>
        protected bool SessionLost
        {
            get
            {
                IClientChannel icChannel = m_icChannel;
                if (icChannel == null || icChannel.State != CommunicationState.Opened || icChannel.SessionId == m_strSessionId)
                {
                    return false;
                }
                for (int iCheck = 0; iCheck < 2; iCheck++)
                {
                    string strSessionId = icChannel.SessionId;
                    Thread.Sleep(150);
                    if (icChannel.SessionId == strSessionId)
                    {
                        m_strSessionId = strSessionId;
                        return false;
                    }
                }
                return true;
            }
        }

        private void FireOnConnectedEvent(bool bConnected, bool bAborted)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreBaseClient::FireOnConnectedEvent()"))
            {
                if (OnConnectedEvent != null)
                {

                    ConnectedEventArgs eventArgs = new ConnectedEventArgs(bConnected, bAborted);
                    foreach (Delegate evConnectedEvent in OnConnectedEvent.GetInvocationList())
                    {
                        ConnectedEventHandler handler = (ConnectedEventHandler)evConnectedEvent;
                        TraceLogger.WriteLine(TraceLogger.Levels.Verbose, "EncoreBaseClient::FireOnConnectedEvent(): Firing");
                        handler.BeginInvoke(this, eventArgs, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Raised by WCF on a channel thread; recovery runs on that same thread.
        /// </summary>
        private void m_icChannel_Faulted(object sender, EventArgs e)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreBaseClient::m_icChannel_Faulted()"))
            {
                FireOnConnectedEvent(false, false);
                if (this.AutoRecovery)
                {
                    this.AttemptRecoveryAfterException();
                }
            }
        }

        private static readonly object s_oStartLock = new object();
        private IClientChannel m_icChannel;
        private string m_strSessionId;
        /// <summary>
        /// 60 seconds: the wait after five failed retries before the next round.
        /// </summary>
        private System.Timers.Timer m_tAutoRecoveryTimer = new System.Timers.Timer(60000);
        private int m_iRetryCount;
        private volatile bool m_bClosed;
        private volatile bool m_bRecoveryStart;


        protected EncoreBaseClient(string clientWCFEndPointName)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreBaseClient()", "{0}", clientWCFEndPointName))
            {
                mClientWCFEndPointName = clientWCFEndPointName;
                mIpAddressOverride = string.Empty;
                this.AutoRecovery = true;

                m_tAutoRecoveryTimer.Enabled = false;
                m_tAutoRecoveryTimer.Elapsed += new ElapsedEventHandler(m_tAutoRecoveryTimer_Elapsed);
            }
        }

        #region AttemptRecoveryAfterException

        private void m_tAutoRecoveryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreBaseClient::m_tAutoRecoveryTimer_Elapsed()"))
            {
                // Stopped first so that it fires once per hold period;
                // AttemptRecoveryAfterException restarts it if the next round also fails.
                m_tAutoRecoveryTimer.Stop();
                if (this.AutoRecovery && !m_bClosed)
                {
                    TraceLogger.WriteLine(TraceLogger.Levels.Verbose, "EncoreBaseClient::m_tAutoRecoveryTimer_Elapsed(): AutoRecovery");
                    // Gives a fresh budget of five quick attempts after each hold.
                    m_iRetryCount = 0;
                    this.AttemptRecoveryAfterException();
                }
            }
        }

        public void Start(string ipAddress)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreBaseClient::Start()", "{0}", ipAddress))
            {
                m_bClosed = false;
                mIpAddressOverride = ipAddress;
                Start();
            }
        }

        public void BeginStart()
        {
            BeginStart(string.Empty);
        }

        public void BeginStart(string strIPAddress)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreBaseClient::BeginStart()", "{0}", strIPAddress))
            {
                m_bClosed = false;
                mIpAddressOverride = strIPAddress;
                ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadStart));
            }
        }

        private void ThreadStart(object stateInfo)
        {
            // Under Mono, channel factories built from configuration at the same time corrupt a cache they share
            // ("Collection was modified"): clients started in the background start one at a time.
            lock (s_oStartLock)
            {
                Start();
            }
        }

        public void Close()
        {
            // The timer is stopped first so it cannot start a connection again after this Stop.
            m_bClosed = true;
            m_tAutoRecoveryTimer.Stop();
            Stop();
        }

        /// <summary>
        /// Closes a proxy in Stop, after its Unsubscribe. Under Mono the Close of a duplex proxy waits for the channel's
        /// receive loop, which stays blocked on the socket until the close timeout (60 seconds, whatever the binding
        /// sets) runs out, and then throws; off Windows the proxy is aborted instead, which drops the connection at once.
        /// </summary>
        protected static void CloseProxy(ICommunicationObject proxy)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                proxy.Close();
            }
            else
            {
                proxy.Abort();
            }
        }

        protected void AttemptRecoveryAfterException()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreBaseClient::AttemptRecoveryAfterException()"))
            {
                // The old proxy is cleared so Start builds a new one.
                Stop();

                if (this.AutoRecovery && !m_bClosed)
                {
                    // Up to five immediate retries; each Start failure calls back here, so the
                    // retries are recursive rather than a loop.
                    if (m_iRetryCount < 5)
                    {
                        m_iRetryCount++;

                        TraceLogger.WriteLine(TraceLogger.Levels.Detailed, "EncoreBaseClient::AttemptRecoveryAfterException(): Attempt: {0}", m_iRetryCount);

                        m_bRecoveryStart = true;
                        try
                        {
                            Start();
                        }
                        finally
                        {
                            m_bRecoveryStart = false;
                        }
                        // Close was called while this Start ran: the connection it made is dropped.
                        if (m_bClosed)
                        {
                            Stop();
                        }
                    }
                    else
                    {
                        // Reported as connected false and aborted true, so listeners can tell a
                        // long wait apart from a single fault.
                        FireOnConnectedEvent(false, true);

                        TraceLogger.WriteLine(TraceLogger.Levels.Detailed, "EncoreBaseClient::AttemptRecoveryAfterException(): Holding");
                        m_tAutoRecoveryTimer.Start();
                    }
                }
            }
        }
        #endregion

        public abstract void Start();
        public abstract void Stop();
        protected abstract void RestoreConnection();
    }
}
