/*
 * Keeps a local copy of mail settings in step with a server over a duplex WCF channel. Start
 * builds the proxy with this object as the callback target, starts the version timer and
 * subscribes. A server notice is passed to a pool thread, where DataUpdated fetches the settings
 * under a lock and raises UpdatedMailSettings only when the version differs from
 * LatestVersionOfData. Version checks and fetches first call RestoreConnection, which rebuilds a
 * faulted or lost channel through Start. Stop unsubscribes, closes and drops the proxy, then stops
 * the timer.
 */
using EncoreClientLibraryWCF.EncoreMailSettingsWCFClient;
using EncoreClientLibrary.Classes;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Reentrant lets the server's notice callback run while this client is mid-call on the same
    /// channel, such as inside GetVersion or GetSettings, without deadlocking. The notice itself
    /// fetches the settings from a pool thread: a synchronous call made on the callback's own
    /// thread never gets its reply on Mono.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class ClientMailSettingsSync : EncoreSyncBase, IMailSettingsWCFCallback
    {
        #region Mail Settings
        /// <summary>
        /// Receives the new version and the whole settings collection, and is called from a pool
        /// thread while mLockObj is held.
        /// </summary>
        public delegate void UpdatedMailSettingsDelegate(int version, SettingsCollection settings);
        public UpdatedMailSettingsDelegate UpdatedMailSettings { get; set; }
        #endregion

        /// <summary>
        /// Stays null before Start and after Stop; RestoreConnection nulls it so that Start builds
        /// a fresh proxy.
        /// </summary>
        MailSettingsWCFClient mMailSettingsDAOClient = null;

        public ClientMailSettingsSync(int version, string clientWCFEndPointName)
            : base(version, clientWCFEndPointName)
        {
            UpdatedMailSettings = null;
            // With version 5 given here, a later fetch that returns 5 raises no event.
            LatestVersionOfData = version;
        }

        protected override void RestoreConnection() 
        {
            // Only a faulted channel or a lost session is rebuilt; a null client is left alone here, so after Stop
            // nothing reconnects until Start runs again.
            if (mMailSettingsDAOClient?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("ClientMailSettingsSync: Connection is faulted, Restoring Connection...");
                // Start only builds a proxy when this field is null, so clearing it is what makes
                // a new channel and subscription.
                mMailSettingsDAOClient = null;
                this.Start();
            }
        }

        public override void Start()
        {
            try
            {
                if (mMailSettingsDAOClient == null)
                {
                    mMailSettingsDAOClient = new MailSettingsWCFClient(new InstanceContext(this), mClientWCFEndPointName);
                    // The endpoint address is replaced only when an override has been set.
                    if (mIpAddressOverride != string.Empty)
                    {
                        EncoreClientUtils.OverrideAddress(mMailSettingsDAOClient.Endpoint, mIpAddressOverride);
                    }
                }
                // The timer starts before Subscribe, so if Subscribe throws, the catch logs it,
                // the timer keeps running and later version checks subscribe again while the
                // channel isn't open.
                mVersionCheckTimer.Start();
                mMailSettingsDAOClient.Subscribe();
            }
            catch (Exception Ex)
            {
                TraceLogger.WriteException("ClientMailSettingsSync::Start", Ex);
            }
        }

        public override void Stop()
        {
            try
            {
                if (mMailSettingsDAOClient != null)
                {
                    // Unsubscribe and close are sent only on an open channel; in any other state
                    // the proxy is simply dropped below.
                    if (mMailSettingsDAOClient.State == CommunicationState.Opened)
                    {
                        mMailSettingsDAOClient.Unsubscribe();
                        CloseProxy(mMailSettingsDAOClient);
                    }
                }
            }
            catch (FaultException faultEx)
            {
                TraceLogger.WriteLine(LogCategory.Debug, faultEx.Message);
            }
            catch (Exception Ex)
            {
                TraceLogger.WriteException("ClientMailSettingsSync::Stop", Ex);
            }
            // Runs even when Unsubscribe or close threw, so the next Start always builds a new
            // proxy.
            mMailSettingsDAOClient = null;
            mVersionCheckTimer.Stop();
        }

        protected override bool GetVersionFromMaster(out int versionFromMaster)
        {
            bool rc = false;
            // Stays 0 with a false result when there is no proxy or the call fails.
            versionFromMaster = 0;
            RestoreConnection();
            if (mMailSettingsDAOClient != null)
            {
                try
                {
                    // A proxy that isn't open, for instance after a failed first Subscribe, is
                    // subscribed here before GetVersion is called.
                    if (mMailSettingsDAOClient.State != CommunicationState.Opened)
                        mMailSettingsDAOClient.Subscribe();
                    versionFromMaster = mMailSettingsDAOClient.GetVersion();
                    rc = true;
                }
                catch (FaultException faultEx)
                {
                    TraceLogger.WriteLine(LogCategory.Debug, faultEx.Message);
                    AttemptRecoveryAfterException();
                }
                catch (Exception Ex)
                {
                    TraceLogger.WriteException("ClientMailSettingsSync::GetVersionFromMaster", Ex);
                    AttemptRecoveryAfterException();
                }
            }
            return rc;
        }

        void IMailSettingsWCFCallback.DataUpdated()
        {
            // Returns at once so the server's callback finishes; the fetch runs later on a pool
            // thread.
            ThreadPool.QueueUserWorkItem(state => DataUpdated());
        }

        public override void DataUpdated()
        {
            // Serialises fetches, so two notices can't interleave their updates of
            // LatestVersionOfData.
            lock (mLockObj)
            {
                try
                {
                    RestoreConnection();
                    Dictionary<string, string> settings;
                    int version = mMailSettingsDAOClient.GetSettings(out settings);
                    SettingsCollection smc = new SettingsCollection(settings);
                    // With LatestVersionOfData at 5 and the server at 6, it becomes 6 and the
                    // event fires; a second fetch returning 6 does nothing.
                    if (version != LatestVersionOfData)
                    {
                        LatestVersionOfData = version;
                        if (UpdatedMailSettings != null)
                        {
                            UpdatedMailSettings(version, smc);
                        }
                    }
                }
                catch (FaultException faultEx)
                {
                    TraceLogger.WriteLine(LogCategory.Debug, faultEx.Message);
                    AttemptRecoveryAfterException();
                }
            }
        }
    }
}
