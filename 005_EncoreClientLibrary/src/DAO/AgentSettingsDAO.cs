/*
 * Keeps agent settings in two XML files through one lazily created instance. The local file sits
 * under the data base path. The optional shared file is at <shared path>\$SETTINGS\<host
 * assembly>.xml. Reads merge the shared settings with the local ones, and writes to the shared
 * file drop the agent ID and trace level so those come only from the local file.
 * FileSystemWatchers on both files call back into the class, which logs the change and starts
 * every OnAgentSettingsEvent subscriber asynchronously. Set SettingsPath and SetSharedPath before
 * Start, because Start builds the local watcher once, from whatever path is current at that
 * moment.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreUtils;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Concrete implementation to load / save the local and shared agent settings XML files
    /// </summary>
    public class AgentSettingsDAO : IEncoreCommonSettings, IEncoreCommonSettingsEvent
    {
        #region VARIABLES

        /// <summary>
        /// The constructor is private, so every caller goes through GetInstance and shares this one
        /// object, its lock and its watchers.
        /// </summary>
        private static AgentSettingsDAO cAgentSettingsDAO = null;
        /// <summary>
        /// Static full path of the local settings file. The SettingsPath setter replaces it, so a
        /// new directory takes effect on the next read or write.
        /// </summary>
        private static string m_strFilename = string.Format("{0}\\AgentSettings.xml", HelperUtils.DataBasePath);
        /// <summary>
        /// Built by SetSharedPath. An empty shared path does not reset it, so the old value stays
        /// here; the read and write methods therefore test m_strSharedPath before using this name.
        /// </summary>
        private static string m_strSharedFilename = string.Empty;
        /// <summary>
        /// Serialises every read and write of either file. Monitor locks are re-entrant, so when
        /// GetLocalAgentSettings calls SetLocalAgentSettings on the same thread, the nested lock
        /// does not block.
        /// </summary>
        private object m_oLock = new object();
        private FileSystemWatcher m_LocalSettingsMonitor;
        private FileSystemWatcher m_SharedSettingsMonitor;
        /// <summary>
        /// The shared directory as the caller gave it. The empty string means there are no shared
        /// settings.
        /// </summary>
        private string m_strSharedPath = string.Empty;

        #endregion VARIABLES

        #region INITIALISATION AND SHUTDOWN

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns></returns>
        public static AgentSettingsDAO GetInstance()
        {
            using (TraceLogger.LogEntryExit(5, "AgentSettingsDAO::GetInstance"))
            {
                try
                {
                    // The object is created on the first call only, and later calls return that
                    // same instance.
                    if (cAgentSettingsDAO == null)
                    {
                        cAgentSettingsDAO = new AgentSettingsDAO();
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("AgentSettingsDAO::GetInstance", e);
                    throw e;
                }
                return cAgentSettingsDAO;
            }
        }

        private AgentSettingsDAO()
        {
        }

        /// <summary>
        /// Raised when a monitored settings file changes
        /// </summary>
        public event EventHandler OnAgentSettingsEvent;

        /// <summary>
        /// Fire the agent settings event.
        /// </summary>
        private void FireOnAgentSettings()
        {
            using (TraceLogger.LogEntryExit(5, "AgentSettingsDAO::FireOnAgentSettings"))
            {
                if (OnAgentSettingsEvent != null)
                {
                    // Each handler is started separately with BeginInvoke, so a slow subscriber
                    // does not hold up the watcher callback or the other handlers. No callback or
                    // EndInvoke is passed, so results and exceptions from handlers are not
                    // collected here.
                    Delegate[] delArray = OnAgentSettingsEvent.GetInvocationList();
                    foreach (EventHandler eventSink in delArray)
                    {
                        eventSink.BeginInvoke(this,EventArgs.Empty, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Update the internal file paths
        /// </summary>
        public string SettingsPath
        {
            get
            {
                // Returns only the directory, so for C:\Data\AgentSettings.xml it yields C:\Data.
                return Path.GetDirectoryName(m_strFilename);
            }
            set
            {
                // Only the directory changes; the file name stays AgentSettings.xml. Start creates
                // the local watcher only once, so a watcher that already exists keeps the
                // directory it was built with.
                m_strFilename = string.Format("{0}\\AgentSettings.xml", value);
            }
        }

        /// <summary>
        /// Updates the shared paths.
        /// </summary>
        /// <param name="strSharedPath">Path to the shared directory</param>
        public void SetSharedPath(string strSharedPath)
        {
            m_strSharedPath = strSharedPath;

            // Clean up our monitor

            if (m_SharedSettingsMonitor != null)
            {
                // The old watcher is switched off and its handlers removed before it is dropped,
                // so it raises no more events for a path no longer in use.
                m_SharedSettingsMonitor.EnableRaisingEvents = false;
                m_SharedSettingsMonitor.Changed -= new FileSystemEventHandler(m_SettingsMonitor_Updated);
                m_SharedSettingsMonitor.Deleted -= new FileSystemEventHandler(m_SettingsMonitor_Updated);
                m_SharedSettingsMonitor.Created -= new FileSystemEventHandler(m_SettingsMonitor_Updated);
                m_SharedSettingsMonitor.Renamed -= new RenamedEventHandler(m_SettingsMonitor_Renamed);
                m_SharedSettingsMonitor = null;
            }

            // Initialise new paths / monitors (if we have one)

            if (m_strSharedPath != string.Empty)
            {
                // For a shared path S:\Common and host assembly Agent, this gives
                // S:\Common\$SETTINGS\Agent.xml. The watcher below watches that folder, filtered
                // to that single file name.
                m_strSharedFilename = string.Format("{0}\\$SETTINGS\\{1}.xml", m_strSharedPath, HelperUtils.HostAssembly);
                strSharedPath = Path.GetDirectoryName(m_strSharedFilename);
                // If the folder is missing, there is no shared watcher, but the new shared path is
                // still kept. GetSharedAgentSettings will then read the file if it exists later,
                // yet no change event is raised for it.
                if (System.IO.Directory.Exists(strSharedPath) == true)
                {
                    m_SharedSettingsMonitor = new FileSystemWatcher(strSharedPath, Path.GetFileName(m_strSharedFilename));
                    m_SharedSettingsMonitor.Changed += new FileSystemEventHandler(m_SettingsMonitor_Updated);
                    m_SharedSettingsMonitor.Deleted += new FileSystemEventHandler(m_SettingsMonitor_Updated);
                    m_SharedSettingsMonitor.Created += new FileSystemEventHandler(m_SettingsMonitor_Updated);
                    m_SharedSettingsMonitor.Renamed += new RenamedEventHandler(m_SettingsMonitor_Renamed);
                    m_SharedSettingsMonitor.EnableRaisingEvents = true;
                }
                else
                {
                    m_SharedSettingsMonitor = null;
                    TraceLogger.WriteLine((int)TraceLogger.TraceType.Normal, "Shared settings directory not available [{0}]", strSharedPath);
                }
            }
        }

        #endregion INITIALISATION AND SHUTDOWN

        #region OPERATIONS

        /// <summary>
        /// Sets the local agent settings.
        /// </summary>
        /// <param name="scAgentSettings">The agent settings.</param>
        public void SetLocalAgentSettings(SettingsCollection scAgentSettings)
        {
            lock (m_oLock)
            {
                // Wraps the collection so it can be written out as XML.
                EncoreCommonAgentSettings oAgentSettings = new EncoreCommonAgentSettings(scAgentSettings);

                // CreateDirectory does nothing when the directory already exists. Calling it first
                // lets the very first save succeed on a new machine.
                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(m_strFilename));
                oAgentSettings.SaveXmlSettings(m_strFilename);
            }
        }

        /// <summary>
        /// Sets the shared agent settings.
        /// </summary>
        /// <param name="scAgentSettings">The agent settings.</param>
        public void SetSharedAgentSettings(SettingsCollection scAgentSettings)
        {
            lock (m_oLock)
            {
                try
                {
                    EncoreCommonAgentSettings oAgentSettings = new EncoreCommonAgentSettings(scAgentSettings);

                    // The copy written to the shared file carries neither the agent ID nor the
                    // trace level, so after a merge in GetAgentSettings both come only from the
                    // local file.
                    oAgentSettings.Settings.Remove(EncoreCommonAgentSettings.AGENTID);
                    oAgentSettings.Settings.Remove(EncoreCommonAgentSettings.TRACELEVEL);
                    // Runs even when no shared path is set, which creates a directory derived from
                    // whatever m_strSharedFilename currently holds. Any failure is logged, and
                    // passed on to the caller when a shared path is set.
                    string strSharedPath = Path.GetDirectoryName(m_strSharedFilename);

                    if (!Directory.Exists(strSharedPath))
                    {
                        Directory.CreateDirectory(strSharedPath);
                    }

                    // With no shared path, nothing is written and the call returns normally.
                    if (m_strSharedPath != string.Empty)
                    {
                        oAgentSettings.SaveXmlSettings(m_strSharedFilename);
                    }
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("SetSharedAgentSettings", e);
                    if (m_strSharedPath != string.Empty)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the agent settings.
        /// </summary>
        /// <returns></returns>
        public SettingsCollection GetAgentSettings()
        {
            lock (m_oLock)
            {
                // Starts from the shared settings and appends the local ones after them. How
                // duplicate keys then resolve is decided by SettingsCollection.
                EncoreCommonAgentSettings settings = new EncoreCommonAgentSettings(GetSharedAgentSettings());
                settings.Settings.AddRange(GetLocalAgentSettings());
                return settings.Settings;
            }
        }

        /// <summary>
        /// Gets the local agent settings.
        /// </summary>
        /// <returns></returns>
        public SettingsCollection GetLocalAgentSettings()
        {
            lock (m_oLock)
            {
                EncoreCommonAgentSettings settings = new EncoreCommonAgentSettings();

                if (File.Exists(m_strFilename))
                {
                    // An existing file is loaded as it is; no agent ID is generated, even when the
                    // file holds none.
                    settings.LoadXmlSettings(m_strFilename);
                }
                else
                {
                    // Example: a first call on a clean machine returns a new GUID agent ID with
                    // Normal trace level and writes it to m_strFilename.
                    settings.AgentID = Guid.NewGuid().ToString();
                    settings.TraceLevel = (int)TraceLogger.TraceType.Normal;
                    /* this is here so the local settings file is created with a new agent ID the first time it is run, subsequent calls will
                    find /read this file */
                    this.SetLocalAgentSettings(settings.Settings);
                }
                return settings.Settings;
            }
        }

        /// <summary>
        /// Gets the shared agent settings.
        /// </summary>
        /// <returns></returns>
        public SettingsCollection GetSharedAgentSettings()
        {
            lock (m_oLock)
            {
                EncoreCommonAgentSettings settings = new EncoreCommonAgentSettings();
                // Both cases give an empty collection: no shared path set, or a shared path whose
                // file is missing.
                if (m_strSharedPath != string.Empty)
                {
                    if (File.Exists(m_strSharedFilename))
                    {
                        settings.LoadXmlSettings(m_strSharedFilename);
                    }
                }
                return settings.Settings;
            }
        }

        /// <summary>
        /// Set up file monitor for Settings file
        /// </summary>
        public void Start()
        {
            // Later calls do nothing, even after SettingsPath changes. The FileSystemWatcher
            // constructor throws when the directory does not exist, so the local settings
            // directory must already be there, for example after GetLocalAgentSettings has run.
            if (m_LocalSettingsMonitor == null)
            {
                m_LocalSettingsMonitor = new FileSystemWatcher(SettingsPath, Path.GetFileName(m_strFilename));
                m_LocalSettingsMonitor.Changed += new FileSystemEventHandler(m_SettingsMonitor_Updated);
                m_LocalSettingsMonitor.Deleted += new FileSystemEventHandler(m_SettingsMonitor_Updated);
                m_LocalSettingsMonitor.Created += new FileSystemEventHandler(m_SettingsMonitor_Updated);
                m_LocalSettingsMonitor.Renamed += new RenamedEventHandler(m_SettingsMonitor_Renamed);
                m_LocalSettingsMonitor.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Handle renames
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_SettingsMonitor_Renamed(object sender, RenamedEventArgs e)
        {
            FileSystemWatcher sourceMonitor = sender as FileSystemWatcher;

            if (sourceMonitor != null)
            {
                // Any watcher other than the current shared one is labelled Local. Only the log
                // text depends on this; the raised event is the same for both.
                bool bShared = (sourceMonitor == m_SharedSettingsMonitor);

                TraceLogger.WriteLine((int)TraceLogger.TraceType.Normal,"[{0}] Settings [{1}] from [{2}]", SettingsType(bShared), e.ChangeType, e.OldName);
                FireOnAgentSettings();
            }
        }

        /// <summary>
        /// Handle delete / change / creates
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_SettingsMonitor_Updated(object sender, FileSystemEventArgs e)
        {
            FileSystemWatcher sourceMonitor = sender as FileSystemWatcher;

            if (sourceMonitor != null)
            {
                // While the log line is written and subscribers are started, this watcher raises
                // no events; it is switched back on afterwards. A change in that window produces
                // no notification.
                sourceMonitor.EnableRaisingEvents = false;

                bool bShared = (sourceMonitor == m_SharedSettingsMonitor);

                TraceLogger.WriteLine((int)TraceLogger.TraceType.Normal,"[{0}] Settings [{1}]",SettingsType(bShared), e.ChangeType);
                FireOnAgentSettings();
                sourceMonitor.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Get file type
        /// </summary>
        /// <param name="bShared"></param>
        /// <returns></returns>
        private static string SettingsType(bool bShared)
        {
            string strType = "Local";

            if (bShared == true)
            {
                strType = "Shared";
            }

            return strType;
        }

        /// <summary>
        /// Disable the monitors
        /// </summary>
        public void Stop()
        {
            // The watchers are only disabled, not disposed or cleared. Start leaves an existing
            // local watcher as it is.
            if (m_LocalSettingsMonitor != null)
            {
                m_LocalSettingsMonitor.EnableRaisingEvents = false;
            }

            if (m_SharedSettingsMonitor != null)
            {
                m_SharedSettingsMonitor.EnableRaisingEvents = false;
            }
        }

        #endregion OPERATIONS
    }
}
