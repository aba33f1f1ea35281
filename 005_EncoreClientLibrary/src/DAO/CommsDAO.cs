/*
 * Acts as one shared hub between callers and a comms engine. Session calls go straight to the
 * IComms given at construction. Connection, schedule, terminal and GPS settings are kept as XML
 * files under HelperUtils directories, and a change event is raised whenever one of those files is
 * written or deleted. Progress, state, logging, mailbag and dynamic-progress reports are not
 * raised when reported: the Fire methods queue them, and one background thread started by Start
 * drains the five queues and raises each event. Each public Save and Delete changes the local file
 * first and then, when the mail settings ask for exported changes, passes the same item to the
 * client job processor. The matching Only methods skip that export step.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Threading;

using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Classes;

using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Instances come only from GetInstance, so the whole process shares one object, its queues and
    /// its drain thread.
    /// </summary>
    public class CommsDAO : ICommsDAO, IComms, IConnection
    {
        /// <summary>
        /// The shared instance, created by the first call of the two-argument GetInstance and kept
        /// from then on.
        /// </summary>
        private static CommsDAO cCommsDAO = null;

        /// <summary>
        /// Comms engine that the session methods forward to unchanged; this class never creates or
        /// replaces it.
        /// </summary>
        private IComms m_ifComms = null;
        /// <summary>
        /// Source of the export flag read by ExportChanges; when null, no export jobs are ever
        /// created.
        /// </summary>
        IMailSettingsDAO m_ifMailSettingsDAO = null;

        /// <summary>
        /// Drain thread; it is non-null only from Start until Stop.
        /// </summary>
        private Thread m_tCommsDAOThread = null;
        /// <summary>
        /// Loop condition for CommsDAOProcess. Stop sets it and nothing clears it, so once stopped,
        /// a thread made by a later Start leaves its loop at once.
        /// </summary>
        private bool m_bCommsDAOThreadExit = false;

        /// <summary>
        /// Builds the instance on the first call and returns it on every call. Arguments passed to
        /// later calls are ignored, so the settings DAO and comms engine from the first call stay
        /// in use. Exceptions are logged and then rethrown.
        /// </summary>
        public static CommsDAO GetInstance(IMailSettingsDAO ifMailSettingsDAO, IComms ifComms)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetInstance()")) {
                try {
                    if(cCommsDAO == null) {
                        cCommsDAO = new CommsDAO(ifMailSettingsDAO, ifComms);
                    }
                    return cCommsDAO;
                }
                catch(Exception e) {
                    TraceLogger.WriteException("CommsDAO::GetInstance", e);
                    throw(e);
                }
            }
        }

        /// <summary>
        /// Returns the shared instance without creating it. If the two-argument overload has not
        /// run yet, it logs that fact and returns null, so callers must allow for null.
        /// </summary>
        public static CommsDAO GetInstance()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetInstance()")) {
                try {
                    if(cCommsDAO == null) {
                        TraceLogger.WriteLine(TraceLevel.Important, "CommsDAO: Not Instantiated");
                    }
                    return cCommsDAO;
                }
                catch(Exception e) {
                    TraceLogger.WriteException("CommsDAO::GetInstance", e);
                    throw(e);
                }
            }
        }

        /// <summary>
        /// Only stores the two references; no thread is started until Start is called.
        /// </summary>
        private CommsDAO(IMailSettingsDAO ifMailSettingsDAO, IComms ifComms)
        {
            m_ifMailSettingsDAO = ifMailSettingsDAO;
            m_ifComms = ifComms;
        }

        /// <summary>
        /// Starts the drain thread at below-normal priority. A second call while the field is set
        /// does nothing. Items queued by the Fire methods before Start wait in their queues until
        /// the thread runs.
        /// </summary>
        public void Start()
        {
            if (m_tCommsDAOThread == null) {
                m_tCommsDAOThread = new Thread(new ThreadStart(CommsDAOProcess));
                m_tCommsDAOThread.Priority = ThreadPriority.BelowNormal;
                m_tCommsDAOThread.Start();
            }
        }

        /// <summary>
        /// Sets the exit flag and then takes m_oCommsDAOLock, which the drain thread holds for its
        /// whole loop. If the thread already has the lock, Stop blocks until the loop sees the flag
        /// and leaves. Items still queued at that point stay unsent.
        /// </summary>
        public void Stop()
        {
            if (m_tCommsDAOThread != null) {
                m_bCommsDAOThreadExit = true;
                lock (m_oCommsDAOLock) {
                    m_tCommsDAOThread = null;
                }
            }
        }

        private object m_oChannelLock = new object();
        /// <summary>
        /// Held by CommsDAOProcess for the full life of its loop, so Stop can wait on it for the
        /// loop to end.
        /// </summary>
        private object m_oCommsDAOLock = new object();
        /// <summary>
        /// One queue per notification kind. Fire methods enqueue from any thread and only the drain
        /// thread dequeues, so order is kept within a kind but not across kinds.
        /// </summary>
        private ConcurrentQueue<SessionLogging> m_qsLogging = new ConcurrentQueue<SessionLogging>();
        private ConcurrentQueue<SessionState> m_qsState = new ConcurrentQueue<SessionState>();
        private ConcurrentQueue<SessionProgress> m_qsProgress = new ConcurrentQueue<SessionProgress>();
        private ConcurrentQueue<MailbagInfo> m_qmiMailbag = new ConcurrentQueue<MailbagInfo>();
        private ConcurrentQueue<DynamicProgress> m_qdpDynamic = new ConcurrentQueue<DynamicProgress>();

        /// <summary>
        /// Each pass sends at most one item from each of the five queues and then sleeps 10 ms, so
        /// each kind is delivered at up to about 100 items a second, less send time. Example: 300
        /// queued logging entries take at least about 3 seconds to drain.
        /// </summary>
        private void CommsDAOProcess()
        {
            lock (m_oCommsDAOLock) {
                // Time of the last queue-size report, used to limit that report to one a minute.
                DateTime dtLast = DateTime.UtcNow;

                while (!m_bCommsDAOThreadExit) {
                    // The enum values are compared as ints. The five queue lengths are logged only
                    // when the trace level is above Important and more than a minute has passed
                    // since the last report, which shows whether the loop is falling behind.
                    if((int)Ixmeren.TraceLib.Logger.TraceLevel > (int)TraceLevel.Important && DateTime.UtcNow > dtLast.AddMinutes(1)) {
                        dtLast = DateTime.UtcNow;
                        Ixmeren.TraceLib.Logger.LogEssential(string.Format("m_qsLogging={0},m_qsState={1},m_qsProgress={2},m_qmiMailbag={3},m_qdpDynamic={4}",
                            m_qsLogging.Count, m_qsState.Count, m_qsProgress.Count, m_qmiMailbag.Count, m_qdpDynamic.Count));
                    }

                    // Only this thread dequeues, so once Count is above zero the TryDequeue that
                    // follows gets an item.
                    if (m_qsLogging.Count > 0) {
                        SessionLogging slLogging;
                        m_qsLogging.TryDequeue(out slLogging);
                        SendSessionLogging(slLogging);
                    }
                    if (m_qsState.Count > 0) {
                        SessionState ssState;
                        m_qsState.TryDequeue(out ssState);
                        SendSessionState(ssState);
                    }
                    if (m_qsProgress.Count > 0) {
                        SessionProgress spProgress;
                        m_qsProgress.TryDequeue(out spProgress);
                        SendProgress(spProgress);
                    }
                    if (m_qmiMailbag.Count > 0) {
                        MailbagInfo miMailbag;
                        m_qmiMailbag.TryDequeue(out miMailbag);
                        SendMailbagInfo(miMailbag);
                    }
                    if (m_qdpDynamic.Count > 0) {
                        DynamicProgress dpDynamic;
                        m_qdpDynamic.TryDequeue(out dpDynamic);
                        SendDynamicProgress(dpDynamic);
                    }

                    // The pause stops the loop from spinning while all queues are empty, but it
                    // also adds up to 10 ms of delay before each item is sent.
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// Each event is raised by calling BeginInvoke on every handler in its invocation list.
        /// Handlers therefore run on thread-pool threads in no fixed order, and their exceptions
        /// are not passed back to whoever raised the event.
        /// </summary>
        public event SessionProgressEventHandler OnProgressEvent = null;
        public event SessionStateEventHandler OnSessionStateEvent = null;
        public event DynamicProgressEventHandler OnDynamicProgressEvent = null;
        public event DynamicHeaderStateEventHandler OnDynamicHeaderStateEvent = null;
        public event SessionLoggingEventHandler OnSessionLoggingEvent = null;
        public event EventHandler OnTerminalsUpdateEvent = null;
        public event EventHandler OnConnectionsUpdateEvent = null;
        public event EventHandler OnSchedulesUpdateEvent = null;
        public event ScheduleTimesEventHandler OnScheduleTimesUpdateEvent = null;
        public event MailbagInfoEventHandler OnMailbagInfoEvent = null;
        public event EventHandler OnGPSSettingsEvent = null;

        /// <summary>
        /// Raises OnProgressEvent for one item. It is public, so calling it directly skips the
        /// queue and the drain thread.
        /// </summary>
        public void SendProgress(SessionProgress sessionProgress)
        {
            if (OnProgressEvent != null) {
                // GetInvocationList returns a snapshot, so handlers added or removed during this
                // loop do not affect this raise.
                foreach(SessionProgressEventHandler p in OnProgressEvent.GetInvocationList()) {
                    p.BeginInvoke(this, new SessionProgressEventArgs(sessionProgress), null, null);
                }
            }
        }

        /// <summary>
        /// Returns at once; the event is raised later from the drain thread, not from the caller's
        /// thread.
        /// </summary>
        public void FireOnProgress(SessionProgress sessionProgress)
        {
            m_qsProgress.Enqueue(sessionProgress);
        }

        /// <summary>
        /// Called only from the drain loop, once for each dequeued state.
        /// </summary>
        private void SendSessionState(SessionState sessionState)
        {
            if (OnSessionStateEvent != null) {
                foreach(SessionStateEventHandler sseHandler in OnSessionStateEvent.GetInvocationList()) {
                    sseHandler.BeginInvoke(this, new SessionStateEventArgs(sessionState), null, null);
                }
            }
        }

        /// <summary>
        /// Delivery waits for the drain thread, so nothing is raised before Start has been called.
        /// </summary>
        public void FireOnSessionState(SessionState sessionState)
        {
            m_qsState.Enqueue(sessionState);
        }

        /// <summary>
        /// Called only from the drain loop, once for each dequeued dynamic progress item.
        /// </summary>
        private void SendDynamicProgress(DynamicProgress messageProgress)
        {
            if (OnDynamicProgressEvent != null) {
                foreach(DynamicProgressEventHandler dpeHandler in OnDynamicProgressEvent.GetInvocationList()) {
                    dpeHandler.BeginInvoke(this, new DynamicProgressEventArgs(messageProgress), null, null);
                }
            }

        }

        /// <summary>
        /// Queued like the other progress reports and raised later by the drain thread.
        /// </summary>
        public void FireOnDynamicProgress(DynamicProgress messageProgress)
        {
            m_qdpDynamic.Enqueue(messageProgress);
        }

        /// <summary>
        /// Header state is not queued: handlers are invoked at once from the caller's thread. It
        /// can therefore reach handlers before dynamic progress items that were queued earlier.
        /// </summary>
        public void FireOnDynamicState(DynamicHeaderState dynamicHeaderState)
        {
            if (OnDynamicHeaderStateEvent != null) {
                foreach(DynamicHeaderStateEventHandler dhseHandler in OnDynamicHeaderStateEvent.GetInvocationList()) {
                    dhseHandler.BeginInvoke(this, new DynamicHeaderStateEventArgs(dynamicHeaderState), null, null);
                }
            }
        }

        /// <summary>
        /// Formats on the caller's thread before queuing, so a placeholder with no matching
        /// argument throws FormatException here. Example: ("x.log", state, "Sent {0} of {1}", 3,
        /// 10) queues "Sent 3 of 10".
        /// </summary>
        public void FireOnSessionLogging(string strFile, SessionStateEnum sessionState, string _line, params object[] args)
        {
            FireOnSessionLogging(strFile, sessionState, string.Format(_line, args));
        }

        /// <summary>
        /// The entry gets its UTC time when it is queued, not when it is written, so the recorded
        /// time stays right even if the drain thread lags.
        /// </summary>
        public void FireOnSessionLogging(string strFile, SessionStateEnum sessionState, string strMessage)
        {
            m_qsLogging.Enqueue(new SessionLogging(strFile, DateTime.UtcNow, strMessage, sessionState));
        }

        /// <summary>
        /// Raises the logging event first, then appends the entry to its session file. The file
        /// step is skipped for a null entry or an empty File, so an empty file name gives events
        /// only.
        /// </summary>
        private void SendSessionLogging(SessionLogging slLogging)
        {
            if (OnSessionLoggingEvent != null) {
                foreach (SessionLoggingEventHandler sleHandler in OnSessionLoggingEvent.GetInvocationList()) {
                    sleHandler.BeginInvoke(this, new SessionLoggingEventArgs(slLogging), null, null);
                }
            }
            if (slLogging != null && slLogging.File != string.Empty) {
                WriteSessionLog(slLogging.File, slLogging.ToString());
            }
        }

        /// <summary>
        /// Opens the file in append mode for each line and closes it straight after, so no handle
        /// is held between entries. Any IO exception is logged and that line is missing from the
        /// file.
        /// </summary>
        private void WriteSessionLog(string strFile, string strLog)
        {
            try {
                StreamWriter sw = new StreamWriter(strFile, true);
                sw.WriteLine(strLog);
                sw.Close();
            }
            catch (Exception e) {
                TraceLogger.WriteException("CommsDAO::WriteSessionLog", e);
            }
        }

        /// <summary>
        /// Raised directly from the caller's thread after a terminal file is saved or deleted.
        /// Handlers learn only that something changed and must reread TerminalsList to see what.
        /// </summary>
        public void FireOnTerminalsUpdate()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::FireOnTerminalsUpdate()")) {
                if (OnTerminalsUpdateEvent != null) {
                    // BeginInvoke is called on each handler, as elsewhere. The CLR allows
                    // asynchronous invocation of a delegate with exactly one target only.
                    // The same applies to the connections, schedules and schedule-times events.
                    foreach(EventHandler eHandler in OnTerminalsUpdateEvent.GetInvocationList()) {
                        eHandler.BeginInvoke(this, EventArgs.Empty, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Raised directly after a connection file is saved or deleted; handlers reread
        /// ConnectionsList to see the change.
        /// </summary>
        public void FireOnConnectionsUpdate()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::FireOnConnectionsUpdate()")) {
                if (OnConnectionsUpdateEvent != null) {
                    foreach(EventHandler eHandler in OnConnectionsUpdateEvent.GetInvocationList()) {
                        eHandler.BeginInvoke(this, EventArgs.Empty, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Raised directly after a schedule file is saved or deleted.
        /// </summary>
        public void FireOnSchedulesUpdate()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::FireOnSchedulesUpdate()")) {
                if (OnSchedulesUpdateEvent != null) {
                    foreach(EventHandler eHandler in OnSchedulesUpdateEvent.GetInvocationList()) {
                        eHandler.BeginInvoke(this, EventArgs.Empty, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Raised by SaveScheduleTimes after each successful write, carrying the times that were
        /// just saved.
        /// </summary>
        public void FireOnScheduleTimesUpdate(ScheduleTimesSettings scheduleTimes)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::FireOnScheduleTimesUpdate()")) {
                if (OnScheduleTimesUpdateEvent != null) {
                    foreach(ScheduleTimesEventHandler stHandler in OnScheduleTimesUpdateEvent.GetInvocationList()) {
                        stHandler.BeginInvoke(this, new ScheduleTimesEventArgs(scheduleTimes), null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Called only from the drain loop, once for each dequeued mailbag item.
        /// </summary>
        private void SendMailbagInfo(MailbagInfo mailbagInfo)
        {
            if (OnMailbagInfoEvent != null) {
                foreach(MailbagInfoEventHandler miHandler in OnMailbagInfoEvent.GetInvocationList()) {
                    miHandler.BeginInvoke(this, new MailbagInfoEventArgs(mailbagInfo), null, null);
                }
            }
        }

        /// <summary>
        /// Queued and raised later from the drain thread.
        /// </summary>
        public void FireOnMailbagInfo(MailbagInfo mailbagInfo)
        {
            m_qmiMailbag.Enqueue(mailbagInfo);
        }

        /// <summary>
        /// Raised after the GPS settings file is written; each handler gets a new empty EventArgs.
        /// </summary>
        public void FireOnGPSSettings()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::FireOnGPSSettings()")) {
                if (OnGPSSettingsEvent != null) {
                    foreach(EventHandler eHandler in OnGPSSettingsEvent.GetInvocationList()) {
                        eHandler.BeginInvoke(this, new EventArgs(), null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards to the comms engine and returns its result. ConnectionName is read for the
        /// trace first, so a null settings object throws NullReferenceException here.
        /// </summary>
        public bool StartSession(BaseSettings bsConnection, string strToken)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::StartSession", "{0}", bsConnection.ConnectionName)) {
                return m_ifComms.StartSession(bsConnection, strToken);
            }
        }

        /// <summary>
        /// Like the forwarding methods below it, this only adds an entry and exit trace around the
        /// call to m_ifComms and returns that call's result.
        /// </summary>
        public bool StopSession(int iEndPointID, string strAccount)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::StopSession()")) {
                return m_ifComms.StopSession(iEndPointID, strAccount);
            }
        }

        public void UpdateDynamicHeaders(DynamicUpdateList dynamicUpdateList)
        {
            // Count is read for the trace, so a null list throws before the call is forwarded.
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::UpdateDynamicHeaders()", "{0}", dynamicUpdateList.Count)) {
                m_ifComms.UpdateDynamicHeaders(dynamicUpdateList);
            }
        }

        public DynamicHeadersList GetDynamicHeaders(int iEndPointID)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetDynamicHeaders()")) {
                return m_ifComms.GetDynamicHeaders(iEndPointID);
            }
        }

        public string GetToken()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetToken()")) {
                return m_ifComms.GetToken();
            }
        }

        public SessionProgress GetProgress(int iEndPointID)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetProgress()")) {
                return m_ifComms.GetProgress(iEndPointID);
            }
        }

        public SessionState GetSessionState(int iEndPointID)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetSessionState()")) {
                return m_ifComms.GetSessionState(iEndPointID);
            }
        }

        public List<string> GetModemList()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetModemList")) {
                return m_ifComms.GetModemList();
            }
        }

        /// <summary>
        /// Forwards without an entry and exit trace, unlike the other forwarding methods.
        /// </summary>
        public bool OverrideCoolDown()
        {
            return m_ifComms.OverrideCoolDown();
        }

        /// <summary>
        /// True only when a mail settings DAO was supplied and it reports export as on. The flag is
        /// read again on every Save and Delete, so a changed setting applies from the next call.
        /// </summary>
        private bool ExportChanges {
            get {
                bool bExport = false;
                if (m_ifMailSettingsDAO != null) {
                    bExport = m_ifMailSettingsDAO.GetExportChanges();
                }
                return bExport;
            }
        }

        /// <summary>
        /// Saves locally and then, if export is on, creates a connection job. The job step does not
        /// look at bSaved, and the return value reports only the local save. The ?. operator skips
        /// the job when GetInstance returns null.
        /// </summary>
        public bool SaveConnection(BaseSettings baseConnection)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::SaveConnection", "{0}", baseConnection.ConnectionName)) {
                bool bSaved = SaveConnectionOnly(baseConnection);
                if(ExportChanges)
                {
                    ClientJobProcessor.GetInstance()?.CreateConnectionJob(baseConnection);
                }
                return bSaved;
            }
        }

        /// <summary>
        /// The name is joined straight onto ConnectionsBaseDir, so that directory string must end
        /// with a separator. Any exception from the write or from raising the event gives false.
        /// </summary>
        public bool SaveConnectionOnly(BaseSettings baseConnection)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::SaveConnectionOnly", "{0}", baseConnection.ConnectionName)) {
                bool bSaved = true;
                try {
                    baseConnection.SaveXmlSettings(HelperUtils.ConnectionsBaseDir + baseConnection.ConnectionName + ".xml");
                    FireOnConnectionsUpdate();
                }
                catch (Exception x) {
                    TraceLogger.WriteException("CommsDAO::SaveConnectionOnly", x);
                    bSaved = false;
                }
                return bSaved;
            }
        }

        /// <summary>
        /// Deletes locally, then creates a delete job when export is on. The result reports only
        /// the local delete.
        /// </summary>
        public bool DeleteConnection(string strConnection)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::DeleteConnection", "{0}", strConnection)) {
                bool bDeleted = DeleteConnectionOnly(strConnection);
                if (ExportChanges) {
                    ClientJobProcessor.GetInstance()?.CreateDeleteConnectionJob(strConnection);
                }
                return bDeleted;
            }
        }

        /// <summary>
        /// File.Delete does not throw for a missing file, so deleting an unknown name still returns
        /// true and raises the event.
        /// </summary>
        public bool DeleteConnectionOnly(string strConnection)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::DeleteConnectionOnly", "{0}", strConnection)) {
                bool bDeleted = true;
                try {
                    File.Delete(HelperUtils.ConnectionsBaseDir + strConnection + ".xml");
                    FireOnConnectionsUpdate();
                }
                catch (Exception x) {
                    TraceLogger.WriteException("CommsDAO::DeleteConnectionOnly", x);
                    bDeleted = false;
                }
                return bDeleted;
            }
        }

        /// <summary>
        /// LoadXmlSettings is outside the try, which covers only Add. An exception while loading
        /// any one file therefore leaves this method, and the caller gets no list.
        /// </summary>
        private BaseSettingsList GetConnectionsList()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetConnectionsList")) {
                BaseSettingsList lstConnections = new BaseSettingsList();

                foreach (string strFile in Directory.GetFiles(HelperUtils.ConnectionsBaseDir, "*.xml")) {
                    BaseSettings bsConnection = new BaseSettings();
                    bsConnection.LoadXmlSettings(strFile);
                    try {
                        lstConnections.Add(bsConnection);
                    }
                    catch (Exception x) {
                        TraceLogger.WriteException("CommsDAO::GetConnectionsList", x);
                    }
                }

                return lstConnections;
            }
        }

        /// <summary>
        /// Each read rescans the directory and reloads every file.
        /// </summary>
        public BaseSettingsList ConnectionsList
        {
            get
            {
                return GetConnectionsList();
            }
        }

        /// <summary>
        /// Returns null when loading throws, so callers test for null rather than catching an
        /// exception.
        /// </summary>
        public BaseSettings GetConnection(string strConnection)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetConnection")) {
                BaseSettings bsConnection = new BaseSettings();

                try {
                    bsConnection.LoadXmlSettings(HelperUtils.ConnectionsBaseDir + strConnection + ".xml");
                }
                catch (Exception x) {
                    TraceLogger.WriteException("CommsDAO::GetConnection", x);
                    bsConnection = null;
                }

                return bsConnection;
            }
        }

        /// <summary>
        /// Saves locally, then creates a schedule job when export is on. The result reports only
        /// the local save.
        /// </summary>
        public bool SaveSchedule(ScheduleSettings schedule)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::SaveSchedule", "{0}", schedule.Name)) {
                bool bSaved = SaveScheduleOnly(schedule);
                if(ExportChanges) {
                    ClientJobProcessor.GetInstance()?.CreateScheduleJob(schedule);
                }
                return bSaved;
            }
        }

        /// <summary>
        /// After writing the schedule file, recomputes NextConnect from any existing times file.
        /// Passing false leaves LastConnect unchanged, so only the new interval or daily times move
        /// NextConnect. When the times file cannot be loaded, GetScheduleTimes returns null and no
        /// times file is created here.
        /// </summary>
        public bool SaveScheduleOnly(ScheduleSettings schedule)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::SaveSchedule()", "{0}", schedule.Name)) {
                bool bSaved = true;
                try {
                    schedule.SaveXmlSettings(HelperUtils.SchedulerBaseDir + schedule.Name + ".xml");
                    FireOnSchedulesUpdate();

                    ScheduleTimesSettings stsTimes = GetScheduleTimes(schedule.Name);
                    if (stsTimes != null) {
                        UpdateScheduleTimes(schedule, stsTimes, DateTime.Now, DateTime.Now, false);
                    }

                }
                catch (Exception x) {
                    TraceLogger.WriteException("EncoreClientCommsEngine::SaveSchedule", x);
                    bSaved = false;
                }
                return bSaved;
            }
        }

        /// <summary>
        /// Deletes locally, then creates a delete job when export is on.
        /// </summary>
        public bool DeleteSchedule(string strSchedule)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::DeleteSchedule", "{0}", strSchedule)) {
                bool bDeleted = DeleteScheduleOnly(strSchedule);
                if (ExportChanges) {
                    ClientJobProcessor.GetInstance()?.CreateDeleteScheduleJob(strSchedule);
                }
                return bDeleted;
            }
        }

        /// <summary>
        /// Removes the schedule file, then its .xml.times companion. The result of
        /// DeleteScheduleTimes is not used, so this still returns true when only the times file
        /// could not be deleted.
        /// </summary>
        public bool DeleteScheduleOnly(string strSchedule)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::DeleteScheduleOnly", "{0}", strSchedule)) {
                bool bDeleted = true;
                try {
                    File.Delete(HelperUtils.SchedulerBaseDir + strSchedule + ".xml");
                    FireOnSchedulesUpdate();
                    DeleteScheduleTimes(strSchedule);
                }
                catch (Exception x) {
                    TraceLogger.WriteException("CommsDAO::DeleteScheduleOnly", x);
                    bDeleted = false;
                }
                return bDeleted;
            }
        }

        /// <summary>
        /// The times file sits beside the schedule file and is named after the schedule with
        /// .xml.times added.
        /// </summary>
        private bool DeleteScheduleTimes(string strScheduleTimes)
        {
            TraceLogger.WriteLine(TraceLevel.API, "EncoreClientCommsEngine::DeleteScheduleTimes({0})", strScheduleTimes);
            bool bDeleted = true;
            try {
                File.Delete(HelperUtils.SchedulerBaseDir + strScheduleTimes + ".xml.times");
            }
            catch (Exception x) {
                TraceLogger.WriteException("EncoreClientCommsEngine::DeleteScheduleTimes", x);
                bDeleted = false;
            }
            return bDeleted;
        }

        public ScheduleSettingsList SchedulesList
        {
            get
            {
                return GetSchedulesList();
            }
        }

        /// <summary>
        /// As with connections, only Add is inside the try, so a schedule file that fails to load
        /// makes the whole call throw.
        /// </summary>
        private ScheduleSettingsList GetSchedulesList()
        {
            TraceLogger.WriteLine(TraceLevel.API, "EncoreClientCommsEngine::GetSchedulesList()");
            ScheduleSettingsList lstSchedules = new ScheduleSettingsList();

            foreach (string strFile in Directory.GetFiles(HelperUtils.SchedulerBaseDir, "*.xml")) {
                ScheduleSettings ssSchedule = new ScheduleSettings();
                ssSchedule.LoadXmlSettings(strFile);
                try {
                    lstSchedules.Add(ssSchedule);
                }
                catch (Exception x) {
                    TraceLogger.WriteException("EncoreClientCommsEngine::GetSchedulesList", x);
                }
            }

            return lstSchedules;
        }

        /// <summary>
        /// Unlike GetConnection, this returns a new default ScheduleSettings rather than null when
        /// loading fails. Path.Combine is used here, so SchedulerBaseDir needs no trailing
        /// separator.
        /// </summary>
        public ScheduleSettings GetScheduleByName(string scheduleName)
        {
            TraceLogger.WriteLine(TraceLevel.API, "EncoreClientCommsEngine::GetScheduleByName()");

            ScheduleSettings ssSchedule = new ScheduleSettings();
            try {
                string strPath = Path.Combine(HelperUtils.SchedulerBaseDir, scheduleName + ".xml");
                ssSchedule.LoadXmlSettings(strPath);
            }
            catch (Exception x) {
                TraceLogger.WriteException("EncoreClientCommsEngine::GetSchedulesByName", x);
            }
            return ssSchedule;
        }

        /// <summary>
        /// Sets NextConnect to the earlier of LastConnect plus the interval, if that time is still
        /// ahead, and the first occurrence of each daily HH:mm strictly after LastConnect. dtStart
        /// is not read. Example: LastConnect 09:30, hourly interval 2, DailyTimes "08:00,12:00",
        /// now 10:00. The interval gives 11:30, 08:00 moves to tomorrow, and 12:00 is today, so
        /// 11:30 wins.
        /// </summary>
        public void UpdateScheduleTimes(ScheduleSettings ssSchedule, ScheduleTimesSettings stsTimes, DateTime dtStart, DateTime dtFinish, bool bUpdateLastConnect)
        {
            // MaxValue means no candidate time has been found yet.
            DateTime dtNext = DateTime.MaxValue;

            // Recording the finish time first means every candidate below is measured from the
            // session that just ended.
            if (bUpdateLastConnect) {
                stsTimes.LastConnect = dtFinish;
            }

            // IntervalSpan counts hours when Hourly is set and minutes otherwise; zero or a
            // negative value turns interval timing off.
            if (ssSchedule.IntervalSpan > 0) {
                DateTime dt;
                if (ssSchedule.Hourly) {
                    dt = stsTimes.LastConnect.AddHours(ssSchedule.IntervalSpan);
                }
                else {
                    dt = stsTimes.LastConnect.AddMinutes(ssSchedule.IntervalSpan);
                }
                // An interval time that is already past is dropped, not moved forward, and then
                // only the daily times can set NextConnect.
                if (dt > DateTime.Now) {
                    dtNext = dt;
                }
            }

            // Empty entries from doubled or trailing commas are removed; an empty DailyTimes gives
            // no daily candidates.
            var strDailyTimes = ssSchedule.DailyTimes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strTime in strDailyTimes) {

                // Each daily time is placed on LastConnect's date, not on today's.
                DateTime dt = stsTimes.LastConnect.Date;

                // Only the hour and minute of the parsed value are used.
                DateTime dtConnect = HelperUtils.StringToDateTime_HHmm(strTime);

                dt = dt.AddHours(dtConnect.Hour);
                dt = dt.AddMinutes(dtConnect.Minute);
                // A time equal to LastConnect counts as past and moves to the next day. Example:
                // LastConnect 12:00 with daily time 12:00 gives 12:00 tomorrow.
                if (dt > stsTimes.LastConnect) {
                    if (dt < dtNext) {
                        dtNext = dt;
                    }
                }
                else {
                    dt = dt.AddDays(1);
                    if (dt < dtNext) {
                        dtNext = dt;
                    }
                }
            }

            // With no candidate at all, the stored NextConnect and the times file are left as they
            // were.
            if (dtNext != DateTime.MaxValue) {
                stsTimes.NextConnect = dtNext;
                SaveScheduleTimes(stsTimes);
            }
        }

        /// <summary>
        /// The event is raised only after a successful write, since both steps are in the same try.
        /// </summary>
        public bool SaveScheduleTimes(ScheduleTimesSettings scheduleTimes)
        {
            TraceLogger.WriteLine(TraceLevel.API, "EncoreClientCommsEngine::SaveScheduleTimes({0})", scheduleTimes.Name);
            bool bSaved = true;
            try {
                scheduleTimes.SaveXmlSettings(HelperUtils.SchedulerBaseDir + scheduleTimes.Name + ".xml.times");
                FireOnScheduleTimesUpdate(scheduleTimes);
            }
            catch (Exception x) {
                TraceLogger.WriteException("EncoreClientCommsEngine::SaveScheduleTimes", x);
                bSaved = false;
            }
            return bSaved;
        }

        /// <summary>
        /// Swallows any load error and returns null; SaveScheduleOnly takes null to mean there are
        /// no times to update.
        /// </summary>
        public ScheduleTimesSettings GetScheduleTimes(string strSchedule)
        {
            ScheduleTimesSettings stsTimes = new ScheduleTimesSettings();
            try {
                stsTimes.LoadXmlSettings(HelperUtils.SchedulerBaseDir + strSchedule + ".xml.times");
            }
            catch {
                stsTimes = null;
            }
            return stsTimes;
        }

        /// <summary>
        /// Saves locally, then creates a terminal job when export is on. Terminal files are keyed
        /// by TerminalName, not ConnectionName.
        /// </summary>
        public bool SaveTerminal(BaseSettings bsTerminal)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::SaveTerminal", "{0}", bsTerminal.TerminalName)) {
                bool bSaved = SaveTerminalOnly(bsTerminal);
                if(ExportChanges) {
                    ClientJobProcessor.GetInstance()?.CreateTerminalJob(bsTerminal);
                }
                return bSaved;
            }
        }

        /// <summary>
        /// The name is joined straight onto TerminalsBaseDir, so that directory string must end
        /// with a separator.
        /// </summary>
        public bool SaveTerminalOnly(BaseSettings bsTerminal)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::SaveTerminalOnly", "{0}", bsTerminal.TerminalName)) {
                bool bSaved = true;
                try {
                    bsTerminal.SaveXmlSettings(HelperUtils.TerminalsBaseDir + bsTerminal.TerminalName + ".xml");
                    FireOnTerminalsUpdate();
                }
                catch (Exception x) {
                    TraceLogger.WriteException("CommsDAO::SaveTerminalOnly", x);
                    bSaved = false;
                }
                return bSaved;
            }
        }

        /// <summary>
        /// Deletes locally, then creates a delete job when export is on.
        /// </summary>
        public bool DeleteTerminal(string strTerminal)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::DeleteTerminal", "{0}", strTerminal)) {
                bool bDeleted = DeleteTerminalOnly(strTerminal);
                if(ExportChanges) {
                    ClientJobProcessor.GetInstance()?.CreateDeleteTerminalJob(strTerminal);
                }
                return bDeleted;
            }
        }

        /// <summary>
        /// A missing file still counts as deleted and still raises the terminals event.
        /// </summary>
        public bool DeleteTerminalOnly(string strTerminal)
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::DeleteTerminalOnly", "{0}", strTerminal)) {
                bool bDeleted = true;
                try {
                    File.Delete(HelperUtils.TerminalsBaseDir + strTerminal + ".xml");
                    FireOnTerminalsUpdate();
                }
                catch (Exception x) {
                    TraceLogger.WriteException("CommsDAO::DeleteTerminalOnly", x);
                    bDeleted = false;
                }
                return bDeleted;
            }
        }

        /// <summary>
        /// When bExpandAliases is set, each terminal is followed by one extra entry per Alias
        /// value. Each extra entry is built with the BaseSettings constructor that takes the
        /// terminal and is given that alias as its TerminalType. Example: Alias {"A","B"} gives
        /// three entries. If adding an alias throws, entries already added for that file stay in
        /// the list.
        /// </summary>
        private BaseSettingsList GetTerminalList(bool bExpandAliases)
        {
            TraceLogger.WriteLine(TraceLevel.API, "CommsDAO::GetTerminalList");
            BaseSettingsList lstTerminals = new BaseSettingsList();

            foreach (string strFile in Directory.GetFiles(HelperUtils.TerminalsBaseDir, "*.xml")) {
                BaseSettings bsTerminal = new BaseSettings();
                bsTerminal.LoadXmlSettings(strFile);
                try {
                    lstTerminals.Add(bsTerminal);
                    if(bExpandAliases) {
                        foreach(string strAlias in bsTerminal.Alias) {
                            BaseSettings bsNew = new BaseSettings(bsTerminal);
                            bsNew.TerminalType = strAlias;
                            lstTerminals.Add(bsNew);
                        }
                    }
                }
                catch (Exception x) {
                    TraceLogger.WriteException("CommsDAO::GetTerminalList", x);
                }
            }

            return lstTerminals;
        }

        /// <summary>
        /// One entry per terminal file, with aliases not expanded.
        /// </summary>
        public BaseSettingsList TerminalsList
        {
            get
            {
                return GetTerminalList(false);
            }
        }

        /// <summary>
        /// Adds an entry for each alias, so the count can be larger than the number of terminal
        /// files.
        /// </summary>
        public BaseSettingsList TerminalsListExpanded
        {
            get
            {
                return GetTerminalList(true);
            }
        }

        #region IConnection Members

        public event Classes.ConnectedEventHandler OnConnectedEvent
        {
            add
            {
                throw new NotSupportedException();
            }
            remove
            {
            }
        }

        public bool Connected
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string ClientEndPoint
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string ClientAddress
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        #endregion

        /// <summary>
        /// Saves locally, then creates a GPS settings job when export is on. The result reports
        /// only the local save.
        /// </summary>
        public bool SaveGPSSettings(GPSSettings gpsSettings)
        {
            bool bSaved = SaveGPSSettingsNoExport(gpsSettings);
            if(ExportChanges) {
                ClientJobProcessor.GetInstance()?.CreateGPSSettingsJob(gpsSettings);
            }
            return bSaved;
        }

        /// <summary>
        /// There is a single fixed file name, so each save replaces the one stored set. The path is
        /// built with a backslash, so GPSSettingsDir should not end with one.
        /// </summary>
        public bool SaveGPSSettingsNoExport(GPSSettings gpsSettings)
        {
            bool bSaved = true;
            try {
                string strFile = string.Format("{0}\\GPSSettings.xml", HelperUtils.GPSSettingsDir);
                gpsSettings.SaveXmlSettings(strFile);
                FireOnGPSSettings();
            }
            catch (Exception x) {
                TraceLogger.WriteException("CommsDAO::SaveGPSSettingsNoExport", x);
                bSaved = false;
            }
            return bSaved;
        }

        /// <summary>
        /// Returns null when loading throws, the same as GetConnection.
        /// </summary>
        public GPSSettings GetGPSSettings()
        {
            using (TraceLogger.LogEntryExit(TraceLevel.API, "CommsDAO::GetGPSSettings")) {
                GPSSettings gpsSettings = new GPSSettings();

                try {
                    string strFile = string.Format("{0}\\GPSSettings.xml", HelperUtils.GPSSettingsDir);
                    gpsSettings.LoadXmlSettings(strFile);
                }
                catch (Exception x) {
                    TraceLogger.WriteException("CommsDAO::GetGPSSettings", x);
                    gpsSettings = null;
                }

                return gpsSettings;
            }
        }

        /// <summary>
        /// Only connections that name a mailbag explicitly count. Those set to the default mailbag
        /// are skipped even if their Mailbag value matches. The match ignores case, and every
        /// connection file is reloaded on each call.
        /// </summary>
        public bool MailbagUsedByConnection(string strMailbag)
        {
            bool bUsed = false;

            foreach (BaseSettings bsConnection in GetConnectionsList()) {
                if (bsConnection.DefaultMailbag == false && HelperUtils.EqualsIgnoreCase(bsConnection.Mailbag, strMailbag)) {
                    bUsed = true;
                    break;
                }
            }

            return bUsed;
        }

        /// <summary>
        /// A connection counts as used when it is the primary or the backup of any schedule,
        /// matched without regard to case.
        /// </summary>
        public bool ConnectionUsedBySchedule(string strConnection)
        {
            bool bUsed = false;

            foreach (ScheduleSettings schedule in GetSchedulesList()) {
                if (HelperUtils.EqualsIgnoreCase(schedule.Primary, strConnection) || HelperUtils.EqualsIgnoreCase(schedule.Backup, strConnection)) {
                    bUsed = true;
                    break;
                }
            }

            return bUsed;
        }

        /// <summary>
        /// Same rule as for mailbags: connections on the default tariff are skipped, and an
        /// explicit Tariff is matched without regard to case.
        /// </summary>
        public bool TariffUsedByConnection(string strTariff)
        {
            bool bUsed = false;

            foreach (BaseSettings bsConnection in GetConnectionsList()) {
                if (bsConnection.DefaultTariff == false && HelperUtils.EqualsIgnoreCase(bsConnection.Tariff, strTariff)) {
                    bUsed = true;
                    break;
                }
            }

            return bUsed;
        }

    }
}
