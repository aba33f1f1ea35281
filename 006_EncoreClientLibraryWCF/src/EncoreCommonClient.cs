/*
 * Wraps the common service's duplex proxy and is also its callback object, so the service's
 * agent-settings notifications arrive in OnAgentSettings. Start builds the proxy once, opens it,
 * subscribes and then hands its inner channel to the base class, which tracks faults and session
 * loss and fires the connected event. Each service call first runs RestoreConnection, which
 * rebuilds the proxy only when the channel faulted or its session was lost. Stop unsubscribes,
 * closes the proxy and clears both the proxy and the tracked channel. Failures in Start go to the
 * base class's retry and hold logic.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF.EncoreCommonWCFClient;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks run on WCF's own threads rather than a captured synchronization context, and
    /// Reentrant lets the service call back in while a call from this client is still in progress.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class EncoreCommonClient :
       EncoreBaseClient,
       EncoreClientLibrary.Interfaces.IEncoreCommon,
       EncoreClientLibrary.Interfaces.IEncoreCommonWCF,
       EncoreClientLibrary.Interfaces.IEncoreCommonSupport,
       EncoreClientLibrary.Interfaces.IEncoreCommonSettings,
       EncoreClientLibrary.Interfaces.IConnection,
       EncoreCommonWCFClient.IEncoreCommonWCFCallback,
       EncoreClientLibrary.Interfaces.IEncoreCommonSettingsEvent
    {
        /// <summary>
        /// Null before Start, after Stop and while RestoreConnection rebuilds it; Start creates a
        /// proxy only when this is null.
        /// </summary>
        private EncoreCommonWCFClient.EncoreCommonWCFClient m_Client;

        public EncoreCommonClient(string clientWCFEndPointName)
           : base(clientWCFEndPointName)
        {
        }

        /// <summary>
        /// Rebuilds the proxy only when it is Faulted or lost its session; other states are used as they are.
        /// </summary>
        protected override void RestoreConnection()
        {
            // When the session id has changed, SessionLost can sleep twice for 150 ms, so a call
            // that lands just after a session renewal can be slowed by up to about 300 ms.
            if (m_Client?.State == CommunicationState.Faulted || SessionLost)
            {
                Ixmeren.TraceLib.Logger.LogError($"{nameof(EncoreCommonClient)}: Connection is faulted, Restoring Connection...");
                // The old proxy is not closed here: once Start installs the new inner channel, the
                // base setter unhooks and aborts the old one, and if Start fails, recovery's Stop
                // clears it instead.
                m_Client = null;
                Start();
            }
        }

        public override void Start()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::Start()"))
            {
                try
                {
                    // A proxy that already exists is left alone, so Start on a connected client
                    // does nothing and keeps its subscription.
                    if (m_Client == null)
                    {
                        m_Client = new EncoreCommonWCFClient.EncoreCommonWCFClient(new InstanceContext(this), mClientWCFEndPointName);

                        // The address has to be replaced before Open, while the endpoint still
                        // decides where the channel connects; an empty override keeps the
                        // configured address.
                        if (mIpAddressOverride != string.Empty)
                        {
                            EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
                        }

                        m_Client.Open();
                        // The channel reaches the base class only after this subscription call has
                        // returned, whatever it returned, so the connected event follows the
                        // subscription.
                        m_Client.Subscribe();

                        // The setter records the session id that SessionLost compares against,
                        // hooks Faulted, resets the retry count and fires the connected event.
                        this.ClientChannel = m_Client.InnerChannel;
                    }
                }
                catch (Exception ex)
                {
                    Ixmeren.TraceLib.Logger.LogException("EncoreCommonClient::Start", ex);
                    // The base method calls Stop first, which drops a half-opened proxy, then
                    // calls Start again up to five times before holding on its 60-second timer;
                    // each retry runs nested inside the previous Start's catch.
                    this.AttemptRecoveryAfterException();
                }
            }
        }

        public override void Stop()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::Stop()"))
            {
                try
                {
                    // Only an Opened proxy is unsubscribed and closed, since both calls need a
                    // live channel; a proxy in any other state is just dropped below.
                    if (m_Client != null && m_Client.State == CommunicationState.Opened)
                    {
                        m_Client.Unsubscribe();
                        CloseProxy(m_Client);
                    }
                }
                catch (FaultException ex)
                {
                    // A fault returned by Unsubscribe is logged as a message only; in every case
                    // the references are still cleared below.
                    TraceLogger.WriteLine(TraceLogger.Levels.Essential, ex.Message);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreCommonClient::Stop", ex);
                }

                m_Client = null;
                // Setting null makes the base setter unhook Faulted and abort the channel, which
                // ends a channel that was not closed; no connected event fires for null.
                this.ClientChannel = null;
            }
        }

        /// <summary>
        /// Any exception is logged and reported as false, so a caller cannot tell a refusal from a
        /// lost connection.
        /// </summary>
        public bool Subscribe()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::Subscribe()"))
            {
                bool bRet = false;
                try
                {
                    this.RestoreConnection();
                    bRet = m_Client.Subscribe();
                }
                catch (Exception ex)
                {
                    Ixmeren.TraceLib.Logger.LogException("EncoreCommonClient::Subscribe", ex);
                }
                return bRet;
            }
        }

        /// <summary>
        /// Like Subscribe, any exception becomes false; the proxy itself is left in place, so a
        /// later Start still finds it.
        /// </summary>
        public bool Unsubscribe()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::Unsubscribe()"))
            {
                bool bRet = false;
                try
                {
                    this.RestoreConnection();
                    bRet = m_Client.Unsubscribe();
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreCommonClient::Unsubscribe", ex);
                }
                return bRet;
            }
        }

        /// <summary>
        /// Exceptions from this call reach the caller, unlike the getters below that fall back to
        /// empty results.
        /// </summary>
        public Dictionary<String, OperatingState> GetOperatingStatus()
        {
            this.RestoreConnection();
            return m_Client.GetOperatingStatus();
        }

        public void GenerateSupportMessage(EncoreSupportMessage encoreSupportMessage)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::GenerateSupportMessage()"))
            {
                this.RestoreConnection();
                m_Client.GenerateSupportMessage(encoreSupportMessage);
            }
        }

        /// <summary>
        /// Raised when the service calls OnAgentSettings; it carries no data, so handlers read the
        /// settings through the getters.
        /// </summary>
        public event EventHandler OnAgentSettingsEvent;

        /// <summary>
        /// Each handler is started on its own with BeginInvoke, so the service's callback returns
        /// without waiting and a slow or throwing handler does not hold up the others; results are
        /// never collected.
        /// </summary>
        public void OnAgentSettings()
        {
            if (OnAgentSettingsEvent != null)
            {
                foreach (Delegate evConnectedEvent in OnAgentSettingsEvent.GetInvocationList())
                {
                    EventHandler handler = (EventHandler)evConnectedEvent;
                    handler.BeginInvoke(this, EventArgs.Empty, null, null);
                }
            }

        }

        public Version GetVersionInfo()
        {
            Version version = new Version("0.0.0.0");
            try
            {
                this.RestoreConnection();
                version = m_Client.GetVersionInfo();
            }
            catch (Exception ex)
            {
                Ixmeren.TraceLib.Logger.LogException("GetVersionInfo", ex);
                // The inner exception is logged as a separate entry, one level deep only.
                if (ex.InnerException != null)
                {
                    Ixmeren.TraceLib.Logger.LogException("GetVersionInfo - Inner", ex.InnerException);
                }
            }
            return version;
        }

        #region LocalAgentSettings

        /// <summary>
        /// Exceptions from the service call reach the caller; nothing is logged here.
        /// </summary>
        public void SetLocalAgentSettings(SettingsCollection scAgentSettings)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::SetLocalAgentSettings()"))
            {
                this.RestoreConnection();
                m_Client.SetLocalAgentSettings(scAgentSettings);
            }
        }

        public SettingsCollection GetLocalAgentSettings()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::GetLocalAgentSettings()"))
            {
                // An empty collection is returned when the call fails, so callers cannot tell a
                // failure from a service with no settings.
                SettingsCollection scSettings = new SettingsCollection();
                try
                {
                    this.RestoreConnection();
                    // The service's result is wrapped in a new SettingsCollection.
                    scSettings = new SettingsCollection(m_Client.GetLocalAgentSettings());
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreCommonClient::GetLocalAgentSettings", ex);
                }
                return scSettings;
            }
        }

        #endregion LocalAgentSettings

        #region SharedAgentSettings

        /// <summary>
        /// As with the local settings, failures reach the caller.
        /// </summary>
        public void SetSharedAgentSettings(SettingsCollection scAgentSettings)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::SetSharedAgentSettings()"))
            {
                this.RestoreConnection();
                m_Client.SetSharedAgentSettings(scAgentSettings);
            }
        }

        public SettingsCollection GetSharedAgentSettings()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommonClient::GetSharedAgentSettings()"))
            {
                // Same fallback as the local settings: empty on any failure, logged.
                SettingsCollection scSettings = new SettingsCollection();
                try
                {
                    this.RestoreConnection();
                    scSettings = new SettingsCollection(m_Client.GetSharedAgentSettings());
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreCommonClient::GetSharedAgentSettings", ex);
                }
                return scSettings;
            }
        }

        #endregion SharedAgentSettings

        #region Network Helpers

        public string GetMachineName()
        {
            // An empty string stands for failure.
            string strMachineName = string.Empty;
            try
            {
                this.RestoreConnection();
                strMachineName = m_Client.GetMachineName();
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreCommonClient::GetMachineName", ex);
            }
            return strMachineName;
        }

        public List<string> GetLocalIPAddresses()
        {
            List<string> ipAddresses = new List<string>();
            try
            {
                this.RestoreConnection();
                // ToList copies the service's array into the list returned; an empty list stands
                // for failure or for no addresses.
                ipAddresses = m_Client.GetLocalIPAddresses().ToList();
            }
            catch (Exception ex)
            {
                Ixmeren.TraceLib.Logger.LogException("EncoreCommonClient::GetLocalIPAddresses", ex);
            }
            return ipAddresses;
        }

        #endregion Network Helpers
    }
}
