/*
 * Polls for data changes from a master. A timer ticks every 5000 ms and asks the subclass for the
 * master's version, then calls DataUpdated when that version differs from LatestVersionOfData. A
 * mismatch triggers DataUpdated again on every tick until LatestVersionOfData is changed to match.
 */
namespace EncoreClientLibraryWCF
{
    using System;
    using System.Timers;
    using EncoreUtils;

    /// <summary>
    /// Base class for syncronisation clients
    /// </summary>
    public abstract class EncoreSyncBase : EncoreBaseClient
    {
        /// <summary>
        /// Returning false means no version could be read, and that tick does nothing.
        /// </summary>
        protected abstract bool GetVersionFromMaster(out int versionFromMaster);
        public int LatestVersionOfData { get; protected set; }
        protected Timer mVersionCheckTimer;
        protected object mLockObj;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="version">Local version number</param>
        /// <param name="clientWCFEndPointName">Client end point name</param>
        public EncoreSyncBase(int version, string clientWCFEndPointName) : base (clientWCFEndPointName)
        {
            LatestVersionOfData = version;
            mVersionCheckTimer = new Timer(5000);
            mVersionCheckTimer.Elapsed += VersionCheckTimerExpired;
            // The timer is created disabled, so nothing polls until it is started elsewhere.
            mVersionCheckTimer.Enabled = false;
            mLockObj = new object();
        }

        /// <summary>
        /// Definitive check on our version versus the mailservice
        /// </summary>
        abstract public void DataUpdated();

        protected void VersionCheckTimerExpired(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped during the check so ticks cannot overlap while a slow remote
            // call runs.
            mVersionCheckTimer.Stop();
            try
            {
                int versionFromMaster = 0;
                if (GetVersionFromMaster(out versionFromMaster))
                {
                    if (versionFromMaster != LatestVersionOfData)
                    {
                        DataUpdated();
                    }
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreSyncBase::VersionCheckTimerExpired", ex);
            }

            // The timer restarts after both success and a logged exception, so one failure never
            // ends polling.
            mVersionCheckTimer.Start();
        }
    }
}
