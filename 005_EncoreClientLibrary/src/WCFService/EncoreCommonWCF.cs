namespace EncoreClientLibrary.WCFService
{
    #region Using Directives
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.ServiceModel;
    using EncoreClientLibrary.Classes;
    using EncoreClientLibrary.DAO;
    using EncoreClientLibrary.Interfaces;
    using EncoreClientLibrary.Types;
    using EncoreUtils;
    #endregion

    /// <summary>
    /// Class EncoreCommonWCF.
    /// </summary>
    /// <seealso cref="EncoreClientLibrary.Interfaces.IEncoreCommonWCF" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IEncoreCommonSupport" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IEncoreCommonSettings" />
    /// <seealso cref="EncoreClientLibrary.Interfaces.IEncoreCommonWCFCallBack" />
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EncoreCommonWCF : IEncoreCommonWCF, IEncoreCommonSupport, IEncoreCommonSettings, IEncoreCommonWCFCallBack
    {
        /// <summary>
        /// The m_agent settings DAO
        /// </summary>
        private AgentSettingsDAO m_AgentSettingsDAO;

        /// <summary>
        /// The m_ encore callback clients
        /// </summary>
        private List<IEncoreCommonWCFCallBack> m_dEncoreCallbacks = new List<IEncoreCommonWCFCallBack>();

        /// <summary>
        /// Initializes a new instance of the <see cref="EncoreCommonWCF"/> class.
        /// </summary>
        public EncoreCommonWCF()
        {
            // Unlike the other services there is no try/catch here, so a failure to get the DAO
            // makes the constructor throw and the service does not start.
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "EncoreCommonWCF()"))
            {
                m_AgentSettingsDAO = AgentSettingsDAO.GetInstance();
                // Any settings change, local or shared, reaches subscribers as a notice with no
                // arguments; clients must read the settings again.
                m_AgentSettingsDAO.OnAgentSettingsEvent += new System.EventHandler(m_AgentSettingsDAO_OnAgentSettingsEvent);
            }
        }

        /// <summary>
        /// Handles the OnAgentSettingsEvent event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void m_AgentSettingsDAO_OnAgentSettingsEvent(object sender, System.EventArgs e)
        {
            // Runs on the DAO's thread, so no WCF operation context is available.
            OnAgentSettings();
        }

        /// <summary>
        /// Subscribes the calling client to agent settings notifications.
        /// </summary>
        public bool Subscribe()
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "EncoreCommonWCF::Subscribe()"))
            {
                bool bRetVal = true;

                try
                {
                    lock (m_dEncoreCallbacks)
                    {
                        // Dead channels are removed first, so a client that reconnects on a new
                        // channel is added fresh.
                        WCFHelpers.CleanupDeadSubscribers<IEncoreCommonWCFCallBack>(m_dEncoreCallbacks);

                        IEncoreCommonWCFCallBack callback = OperationContext.Current.GetCallbackChannel<IEncoreCommonWCFCallBack>();

                        // The same channel is registered only once.
                        if (m_dEncoreCallbacks.Contains(callback) == false)
                        {
                            m_dEncoreCallbacks.Add(callback);
                        }
                    }
                }
                catch
                {
                    // A failure, such as a call made outside a duplex context, is reported as
                    // false instead of a fault.
                    bRetVal = false;
                }

                return bRetVal;
            }
        }

        /// <summary>
        /// Unsubscribes the calling client from agent settings notifications.
        /// </summary>
        public bool Unsubscribe()
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "EncoreCommonWCF::Unsubscribe()"))
            {
                bool bRetVal = true;

                try
                {
                    lock (m_dEncoreCallbacks)
                    {
                        WCFHelpers.CleanupDeadSubscribers<IEncoreCommonWCFCallBack>(m_dEncoreCallbacks);

                        IEncoreCommonWCFCallBack callback = OperationContext.Current.GetCallbackChannel<IEncoreCommonWCFCallBack>();

                        // A channel that is not registered is ignored, and the call still returns
                        // true.
                        if (m_dEncoreCallbacks.Contains(callback))
                        {
                            m_dEncoreCallbacks.Remove(callback);
                        }
                    }
                }
                catch
                {
                    bRetVal = false;
                }

                return bRetVal;
            }
        }

        /// <summary>
        /// Raises the <see cref="OnAgentSettings"/> event explicit.
        /// </summary>
        public void OnAgentSettings()
        {
            // Cleanup and dead subscribers
            List<IEncoreCommonWCFCallBack> lstCallbacks = m_dEncoreCallbacks.LiveSubscribers();

            // A copy taken under the lock is enumerated, so a concurrent subscribe or unsubscribe does not affect it.
            foreach (IEncoreCommonWCFCallBack callback in lstCallbacks)
            {
                try
                {
                    // Closed or faulted channels are skipped; one that throws is logged and the
                    // loop goes on.
                    if (((ICommunicationObject)callback).State == CommunicationState.Opened)
                    {
                        callback.OnAgentSettings();
                    }
                }
                catch (System.Exception ex)
                {
                    Ixmeren.TraceLib.Logger.LogException("EncoreCommonWCF::OnAgentSettings", ex);
                }
            }
        }

        /// <summary>
        /// Gets the operating status.
        /// </summary>
        /// <returns>dictionary of processes being monitored.</returns>
        public Dictionary<string, OperatingState> GetOperatingStatus()
        {
            return TraceLogger.GetOperatingStatus();
        }

        /// <summary>
        /// Generates the support message.
        /// </summary>
        /// <param name="encoreSupportMessage">The encore support message.</param>
        public void GenerateSupportMessage(EncoreSupportMessage encoreSupportMessage)
        {
            using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "EncoreCommonWCF::GenerateSupportMessage()"))
            {
                // The support DAO is looked up on every call instead of being held in a field; a
                // null instance would throw back to the caller.
                SupportDAO.GetInstance().GenerateSupportMessage(encoreSupportMessage);
            }
        }

        /// <summary>
        /// Gets the version information.
        /// </summary>
        /// <returns>Version.</returns>
        public System.Version GetVersionInfo()
        {
            return HelperUtils.GetVersion();
        }

        /// <summary>
        /// Sets the local agent settings.
        /// </summary>
        /// <param name="scAgentSettings">The agent settings.</param>
        public void SetLocalAgentSettings(SettingsCollection scAgentSettings)
        {
            // There is no null check, which is safe here only because the constructor throws if
            // the lookup fails.
            m_AgentSettingsDAO.SetLocalAgentSettings(scAgentSettings);
        }

        /// <summary>
        /// Gets the local agent settings.
        /// </summary>
        /// <returns>SettingsCollection.</returns>
        public SettingsCollection GetLocalAgentSettings()
        {
            return m_AgentSettingsDAO.GetLocalAgentSettings();
        }

        /// <summary>
        /// Sets the shared agent settings.
        /// </summary>
        /// <param name="scAgentSettings">The agent settings.</param>
        public void SetSharedAgentSettings(SettingsCollection scAgentSettings)
        {
            m_AgentSettingsDAO.SetSharedAgentSettings(scAgentSettings);
        }

        /// <summary>
        /// Gets the shared agent settings.
        /// </summary>
        /// <returns>SettingsCollection.</returns>
        public SettingsCollection GetSharedAgentSettings()
        {
            return m_AgentSettingsDAO.GetSharedAgentSettings();
        }


        /// <summary>
        /// Returns the name of this computer
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetMachineName()
        {
            return System.Environment.MachineName;
        }

        /// <summary>
        /// Returns a list of local IP addresses.
        /// </summary>
        /// <returns>List&lt;System.String&gt;.</returns>
        public List<string> GetLocalIPAddresses()
        {
            List<string> lstIPaddress = new List<string>();

            IPAddress[] aryLocalAddress = null;
            IPHostEntry ipEntry;

            // This resolves the host's own name through DNS, so the result depends on name
            // resolution, and a resolution failure throws to the caller.
            ipEntry = Dns.GetHostEntry(Dns.GetHostName());
            aryLocalAddress = ipEntry.AddressList;

            foreach (IPAddress ip in aryLocalAddress)
            {
                // Only IPv4 addresses are kept; IPv6 entries are dropped, so a host with only IPv6
                // addresses gets an empty list.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    lstIPaddress.Add(ip.ToString());
                }
            }

            return lstIPaddress;
        }
    }
}
