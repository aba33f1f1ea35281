/*
 * Makes a single comms DAO available over WCF and passes its events on to duplex clients that have
 * registered a callback channel. The constructor fetches the DAO instance and attaches a private
 * handler to each DAO event. Each handler takes the payload from its event args, if there is one,
 * and calls the matching public On... method. That method loops over the live subscribers in
 * mCommsCallBackClients and makes the same callback on each channel that is Opened. Clients add
 * their channel with Subscribe and take it out with Unsubscribe; the list is the shared state and
 * is locked in those two methods. The rest of the operations hand their arguments to the DAO and
 * return its result.
 */
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;
using EncoreUtils;

using System;
using System.ServiceModel;
using System.Collections.Generic;

namespace EncoreClientLibrary.WCFService
{
	/* Instancemode = single so that the service class can be passed event methods
	 * that become delegates to the comms DAO object
	 */
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
#pragma warning disable 618
	public class EncoreCommsWCF : ICommsWCF, ICommsWCFCallback
#pragma warning restore 618
	{
		// DAO object which handles all the communications/processing logic
		private CommsDAO							m_CommsDAO;
		/// <summary>
		/// Callback channels registered through Subscribe. Because the service runs as one
		/// instance, every client shares this one list. Subscribe and Unsubscribe change it under a
		/// lock on the list itself, and each broadcast method reads it through LiveSubscribers.
		/// </summary>
		private List<ICommsWCFCallback>				mCommsCallBackClients;

		/// <summary>
		/// With the single-instance behaviour the host uses one object, so these event hookups are
		/// made once for all clients. If GetInstance returns null, no handler is attached and
		/// nothing is relayed. An exception while wiring is logged and swallowed, so construction
		/// finishes with only the handlers attached before the failure.
		/// </summary>
		public EncoreCommsWCF()
		{
			using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::EncoreCommsWCF()"))
			{
				try
				{
					// Created before the DAO is fetched, so the list exists even if that step
					// throws; Subscribe and Unsubscribe lock on it, and locking a null reference
					// would throw.
					mCommsCallBackClients = new List<ICommsWCFCallback>();
					m_CommsDAO = CommsDAO.GetInstance();
					if (m_CommsDAO != null)
					{
                        // A C# event calls its handlers on the thread that raises it, so each
                        // broadcast below runs on whatever DAO thread raises the matching event.
                        m_CommsDAO.OnProgressEvent += new SessionProgressEventHandler(m_CommsDAO_OnRXProgressEvent);
                        m_CommsDAO.OnDynamicProgressEvent += new DynamicProgressEventHandler(m_CommsDAO_OnDynamicProgressEvent);
                        m_CommsDAO.OnDynamicHeaderStateEvent += new DynamicHeaderStateEventHandler(m_CommsDAO_OnDynamicHeaderStateEvent);
                        m_CommsDAO.OnSessionStateEvent += new SessionStateEventHandler(m_CommsDAO_OnSessionStateEvent);
                        m_CommsDAO.OnSessionLoggingEvent += new SessionLoggingEventHandler(m_CommsDAO_OnSessionLoggingEvent);
                        m_CommsDAO.OnTerminalsUpdateEvent += new EventHandler(m_CommsDAO_OnTerminalsUpdateEvent);
                        m_CommsDAO.OnConnectionsUpdateEvent += new EventHandler(m_CommsDAO_OnConnectionsUpdateEvent);
                        m_CommsDAO.OnSchedulesUpdateEvent += new EventHandler(m_CommsDAO_OnSchedulesUpdateEvent);
                        m_CommsDAO.OnScheduleTimesUpdateEvent += new ScheduleTimesEventHandler(m_CommsDAO_OnScheduleTimesUpdateEvent);
                        m_CommsDAO.OnMailbagInfoEvent += new MailbagInfoEventHandler(m_CommsDAO_OnMailbagInfoEvent);
                        m_CommsDAO.OnGPSSettingsEvent += new EventHandler(m_CommsDAO_OnGPSSettingsEvent);
                    }
                }
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsWCF::EncoreCommsWCF", ex);
				}
			}
		}

		#region CommsDAO event handlers

		/// <summary>
		/// Attached to OnProgressEvent in the constructor; it forwards the SessionProgress payload
		/// to OnProgress, which sends it to every open subscriber.
		/// </summary>
		private void m_CommsDAO_OnRXProgressEvent(object sender, SessionProgressEventArgs e)
		{
			OnProgress(e.EventObject);
		}

		private void m_CommsDAO_OnDynamicProgressEvent(object sender, DynamicProgressEventArgs e)
		{
			OnDynamicProgress(e.EventObject);
		}

        /// <summary>
        /// Attached to OnDynamicHeaderStateEvent; the payload goes to OnDynamicState, not to a
        /// method of the handler's own name.
        /// </summary>
        private void m_CommsDAO_OnDynamicHeaderStateEvent(object sender, DynamicHeaderStateEventArgs e)
        {
            OnDynamicState(e.EventObject);
        }
        private void m_CommsDAO_OnSessionStateEvent(object sender, SessionStateEventArgs e)
        {
            OnSessionState(e.EventObject);
        }
        private void m_CommsDAO_OnSessionLoggingEvent(object sender, SessionLoggingEventArgs e)
        {
            OnSessionLogging(e.EventObject);
        }

        /// <summary>
        /// The update events carry plain EventArgs, so the relay sends no data and only tells
        /// clients that something changed.
        /// </summary>
        private void m_CommsDAO_OnTerminalsUpdateEvent(object sender, EventArgs e)
        {
            OnTerminalsUpdate();
        }

        private void m_CommsDAO_OnConnectionsUpdateEvent(object sender, EventArgs e)
        {
            OnConnectionsUpdate();
        }

        private void m_CommsDAO_OnSchedulesUpdateEvent(object sender, EventArgs e)
        {
            OnSchedulesUpdate();
        }

        /// <summary>
        /// Unlike the other update events, schedule-time changes carry a ScheduleTimesSettings
        /// payload, which is passed through as is.
        /// </summary>
        private void m_CommsDAO_OnScheduleTimesUpdateEvent(object sender, ScheduleTimesEventArgs e)
        {
            OnScheduleTimesUpdate(e.EventObject);
        }

        private void m_CommsDAO_OnMailbagInfoEvent(object sender, MailbagInfoEventArgs e)
        {
            OnMailbagInfo(e.EventObject);
        }

        private void m_CommsDAO_OnGPSSettingsEvent(object sender, EventArgs e)
        {
            OnGPSSettings();
        }
        #endregion

        #region Register for Event callback

        /// <summary>
        /// Reads the caller's callback channel from OperationContext.Current, so it only works when
        /// called as a WCF operation. Outside one, the context is null, the exception is caught and
        /// false is returned. Dead subscribers are removed first, under the same lock as the add.
        /// </summary>
        public bool Subscribe() 
		{
			using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::Subscribe()"))
			{
				bool bRetv = true;
				try
				{
					lock (mCommsCallBackClients)
					{
						WCFHelpers.CleanupDeadSubscribers<ICommsWCFCallback>(mCommsCallBackClients);
						var callback = OperationContext.Current.GetCallbackChannel<ICommsWCFCallback>();
						// A second Subscribe from the same channel adds nothing and still returns
						// true, so each channel gets each callback once.
						if (!mCommsCallBackClients.Contains(callback))
						{
							mCommsCallBackClients.Add(callback);
						}
					}
				}
                catch
                {
                    bRetv = false;
				}
				return bRetv;
			}
		}

		/// <summary>
		/// Returns false only if an exception is thrown. A channel that was never registered, or
		/// was already removed, gives true.
		/// </summary>
		public bool Unsubscribe() 
		{
			using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::Unsubscribe()"))
			{
				bool bRetv = true;
				try
				{
					// The callback channel is fetched outside the lock, since it depends only on
					// the current call and not on the shared list.
					var callback = OperationContext.Current.GetCallbackChannel<ICommsWCFCallback>();
					lock (mCommsCallBackClients)
					{
						if (mCommsCallBackClients.Contains(callback))
						{
							mCommsCallBackClients.Remove(callback);
						}
					}
				}
                catch
                {
                    bRetv = false;
				}
				return bRetv;
			}
		}

		#endregion 
		#region progress event handlers

		/// <summary>
		/// Returns what the DAO reports for one endpoint ID; OnProgress is the route that pushes
		/// SessionProgress values to subscribers.
		/// </summary>
		public SessionProgress GetProgress(int iEndPointID)
		{
            return m_CommsDAO.GetProgress(iEndPointID);
		}

        /// <summary>
        /// Pattern used by every broadcast below. Channels not in the Opened state are skipped.
        /// Each call has its own try/catch, so one client that faults is logged while the rest
        /// still get the update. These methods are public and also implement the callback
        /// interface, so a caller can start a broadcast directly.
        /// </summary>
        public void OnProgress(SessionProgress sessionProgress)
		{
			foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
			{
				try
				{
					// WCF callback proxies implement ICommunicationObject, and the cast gives
					// access to State. For example, with three subscribers where one is Faulted,
					// only the two Opened channels get OnProgress.
					if (((ICommunicationObject)cb).State == CommunicationState.Opened)
					{
						cb.OnProgress(sessionProgress);
					}
				}
				catch(Exception ex)
				{
					Logger.LogException("EncoreCommsWCF::OnProgress", ex);
				}
			}   
		}

        /// <summary>
        /// Wrapped in a trace entry/exit scope at level 5, the same as the other traced
        /// pass-through calls.
        /// </summary>
        public SessionState GetSessionState(int iEndPointID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::GetSessionState()"))
            {
                return m_CommsDAO.GetSessionState(iEndPointID);
            }
        }

        /// <summary>
        /// Fed by OnSessionStateEvent through its handler; it sends the SessionState to each open
        /// channel in the same way as OnProgress.
        /// </summary>
        public void OnSessionState(SessionState sessionState)
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnSessionState(sessionState);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnSessionState", ex);
                }
            }
        }

        /// <summary>
        /// Relays DynamicProgress values raised by the DAO's OnDynamicProgressEvent.
        /// </summary>
        public void OnDynamicProgress(DynamicProgress messageProgress)
		{
			foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
			{
				try
				{
					if (((ICommunicationObject)cb).State == CommunicationState.Opened)
					{
						cb.OnDynamicProgress(messageProgress);
					}
				}
				catch(Exception ex)
				{
					Logger.LogException("EncoreCommsWCF::OnDynamicProgress", ex);
				}
			}   
		}

        /// <summary>
        /// Relays the DynamicHeaderState payload to each client's OnDynamicState callback.
        /// </summary>
        public void OnDynamicState(DynamicHeaderState dynamicState)
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnDynamicState(dynamicState);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnDynamicState", ex);
                }
            }
        }

        /// <summary>
        /// Relays SessionLogging payloads from the DAO to each open client.
        /// </summary>
        public void OnSessionLogging(SessionLogging sessionLogging)
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnSessionLogging(sessionLogging);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnSessionLogging", ex);
                }
            }
        }

        /// <summary>
        /// Carries no data; clients are expected to query again, for example with GetTerminalList.
        /// </summary>
        public void OnTerminalsUpdate()
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnTerminalsUpdate();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnTerminalsUpdate", ex);
                }
            }
        }

        /// <summary>
        /// Carries no data; it fires when the DAO raises OnConnectionsUpdateEvent.
        /// </summary>
        public void OnConnectionsUpdate()
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnConnectionsUpdate();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnConnectionsUpdate", ex);
                }
            }
        }

        /// <summary>
        /// Carries no data; it follows the DAO's OnSchedulesUpdateEvent.
        /// </summary>
        public void OnSchedulesUpdate()
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnSchedulesUpdate();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnSchedulesUpdate", ex);
                }
            }
        }

        /// <summary>
        /// Sends the ScheduleTimesSettings from the DAO event to each open client.
        /// </summary>
        public void OnScheduleTimesUpdate(ScheduleTimesSettings scheduleTimes)
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnScheduleTimesUpdate(scheduleTimes);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnScheduleTimesUpdate", ex);
                }
            }
        }

        /// <summary>
        /// Relays MailbagInfo payloads from the DAO's OnMailbagInfoEvent.
        /// </summary>
        public void OnMailbagInfo(MailbagInfo mailbagInfo)
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnMailbagInfo(mailbagInfo);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnMailbagInfo", ex);
                }
            }
        }

        /// <summary>
        /// Carries no data; it follows the DAO's OnGPSSettingsEvent.
        /// </summary>
        public void OnGPSSettings()
        {
            foreach (ICommsWCFCallback cb in mCommsCallBackClients.LiveSubscribers())
            {
                try
                {
                    if (((ICommunicationObject)cb).State == CommunicationState.Opened)
                    {
                        cb.OnGPSSettings();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("EncoreCommsWCF::OnGPSSettings", ex);
                }
            }
        }
        #endregion
        /// <summary>
        /// Connection, schedule and terminal edits each come in a plain form and an Only form. Both
        /// forward unchanged to the DAO methods of the same name, and the DAO decides how they
        /// differ.
        /// </summary>
        public bool SaveConnection(BaseSettings bsConnection)
        {
            return m_CommsDAO.SaveConnection(bsConnection);
        }
        public bool SaveConnectionOnly(BaseSettings bsConnection)
        {
            return m_CommsDAO.SaveConnectionOnly(bsConnection);
        }

		public bool DeleteConnection(string strConnection)
		{
			return m_CommsDAO.DeleteConnection(strConnection);
		}
        public bool DeleteConnectionOnly(string strConnection)
        {
            return m_CommsDAO.DeleteConnectionOnly(strConnection);
        }

		/// <summary>
		/// Returns the DAO's ConnectionsList property directly rather than calling a method.
		/// </summary>
		public BaseSettingsList GetConnectionsList()
		{
			return m_CommsDAO.ConnectionsList;
		}

		public BaseSettings GetConnection(string strConnection)
		{
			return m_CommsDAO.GetConnection(strConnection);
		}

		public bool SaveSchedule(ScheduleSettings schedule)
		{
			return m_CommsDAO.SaveSchedule(schedule);
		}
        public bool SaveScheduleOnly(ScheduleSettings schedule)
        {
            return m_CommsDAO.SaveScheduleOnly(schedule);
        }
        public bool DeleteSchedule(string strSchedule)
		{
			return m_CommsDAO.DeleteSchedule(strSchedule);
		}
        public bool DeleteScheduleOnly(string strSchedule)
        {
            return m_CommsDAO.DeleteScheduleOnly(strSchedule);
        }

		public ScheduleSettingsList GetSchedulesList()
		{
			return m_CommsDAO.SchedulesList;
		}

		/// <summary>
		/// The schedule name is passed to the DAO unchanged; the result is whatever the DAO returns
		/// for that name.
		/// </summary>
		public ScheduleTimesSettings GetScheduleTimes(string strSchedule)
		{
            return m_CommsDAO.GetScheduleTimes(strSchedule);
		}

        public ScheduleSettings GetScheduleByName(string strSchedule)
        {
            return m_CommsDAO.GetScheduleByName(strSchedule);
        }

		public bool SaveTerminal(BaseSettings bsTerminal)
		{
			return m_CommsDAO.SaveTerminal(bsTerminal);
		}
        public bool SaveTerminalOnly(BaseSettings bsTerminal)
        {
            return m_CommsDAO.SaveTerminalOnly(bsTerminal);
        }

		public bool DeleteTerminal(string strTerminal)
		{
			return m_CommsDAO.DeleteTerminal(strTerminal);
		}
        public bool DeleteTerminalOnly(string strTerminal)
        {
            return m_CommsDAO.DeleteTerminalOnly(strTerminal);
        }

		/// <summary>
		/// The flag picks between two DAO properties. true returns TerminalsListExpanded, false
		/// returns TerminalsList. Neither list is changed here.
		/// </summary>
		public BaseSettingsList GetTerminalList(bool bExpandAliases)
		{
			BaseSettingsList termList = null;
			if (bExpandAliases)
			{
				termList = m_CommsDAO.TerminalsListExpanded;
			}
			else
			{
				termList = m_CommsDAO.TerminalsList;
			}
			return termList;
		}

		/// <summary>
		/// The connection settings and token go to the DAO as given; the bool result is the DAO's.
		/// </summary>
		public bool StartSession(BaseSettings bsConnection, string strToken)
		{
			return m_CommsDAO.StartSession(bsConnection, strToken);
		}

		/// <summary>
		/// Traced at level 5; the token string comes straight from the DAO.
		/// </summary>
		public string GetToken()
		{
            using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::GetToken()"))
            {
                return m_CommsDAO.GetToken();
            }
		}

        public List<string> GetModemList()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::GetModemList"))
            {
                return m_CommsDAO.GetModemList();
            }
        }

        /// <summary>
        /// Both the endpoint ID and the account string are handed to the DAO, which decides whether
        /// the session stops.
        /// </summary>
        public bool StopSession(int iEndPointID, string strAccount)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::StopSession()"))
            {
                return m_CommsDAO.StopSession(iEndPointID, strAccount);
            }
        }

        public void UpdateDynamicHeaders(DynamicUpdateList dynamicUpdateList)
        {
            // The trace records dynamicUpdateList.Count as its argument, so a null list throws
            // here before the DAO is reached.
            using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::UpdateDynamicHeaders()", "{0}", dynamicUpdateList.Count))
            {
                m_CommsDAO.UpdateDynamicHeaders(dynamicUpdateList);
            }
        }

        /// <summary>
        /// Returns the DAO's dynamic headers for the given endpoint ID.
        /// </summary>
        public DynamicHeadersList GetDynamicHeaders(int iEndPointID)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreCommsWCF::GetDynamicHeaders()"))
            {
                return m_CommsDAO.GetDynamicHeaders(iEndPointID);
            }
        }

        /// <summary>
        /// Two save paths: SaveGPSSettings and SaveGPSSettingsNoExport call different DAO methods
        /// with the same settings object.
        /// </summary>
        public bool SaveGPSSettings(GPSSettings gpsSettings)
        {
            return m_CommsDAO.SaveGPSSettings(gpsSettings);
        }

        public bool SaveGPSSettingsNoExport(GPSSettings gpsSettings)
        {
            return m_CommsDAO.SaveGPSSettingsNoExport(gpsSettings);
        }

        public GPSSettings GetGPSSettings()
        {
            return m_CommsDAO.GetGPSSettings();
        }

		/// <summary>
		/// The used-by checks answer with the DAO's result and change nothing here.
		/// </summary>
		public bool MailbagUsedByConnection(string strMailbag)
		{
			return m_CommsDAO.MailbagUsedByConnection(strMailbag);
		}

		public bool ConnectionUsedBySchedule(string strConnection)
		{
			return m_CommsDAO.ConnectionUsedBySchedule(strConnection);
		}

        /// <summary>
        /// The argument, named strMailbag, goes unchanged to the DAO's TariffUsedByConnection.
        /// </summary>
        public bool TariffUsedByConnection(string strMailbag)
        {
            return m_CommsDAO.TariffUsedByConnection(strMailbag);
        }

		/// <summary>
		/// No arguments; returns the DAO's bool result for OverrideCoolDown.
		/// </summary>
		public bool OverrideCoolDown()
		{
			return m_CommsDAO.OverrideCoolDown();
		}
	}
}
