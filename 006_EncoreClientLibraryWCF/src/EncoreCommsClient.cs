/*
 * Gives the application a client for the comms service over a duplex WCF proxy: the service is
 * reached through request methods, and it calls back into this same object through the callback
 * interface. Start must run first to build, open and subscribe the proxy, and Stop unsubscribes
 * and drops it. Each request method first calls RestoreConnection and then forwards to the proxy.
 * Any exception is logged and turned into a default result: false, null, an empty list or, for the
 * "used by" checks, true. Callbacks raise this class's events by queuing each handler
 * asynchronously. Connection, schedule and terminal lists are cached, load on first read, and are
 * cleared or refreshed by Start and by the update callbacks.
 */
#region using
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using EncoreClientLibrary;
using EncoreUtils;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using Ixmeren.TraceLib;
#endregion
namespace EncoreClientLibraryWCF
{
	#region Class EncoreCommsClient
	/// <summary>
	/// Callbacks run off the caller's synchronization context. A callback that calls back into the
	/// service (OnConnectionsUpdate refreshing the list) does so from a pool thread: a synchronous
	/// call made on the callback's own thread never gets its reply on Mono.
	/// </summary>
	[CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
	public class EncoreCommsClient : EncoreBaseClient, ICommsDAO, IComms, IConnection, EncoreCommsWCFClient.ICommsWCFCallback
    {
		#region Private Member Variables
		/// <summary>
		/// The proxy shared by every method. It is null before Start, after Stop and while
		/// RestoreConnection rebuilds it, so a call in those windows throws inside its try and
		/// returns the default.
		/// </summary>
		EncoreCommsWCFClient.CommsWCFClient m_Client;
		/// <summary>
		/// Lazy caches. Null means "not loaded", so the matching property loads the list on its
		/// next read. An empty list is a loaded value and is kept as it is.
		/// </summary>
		BaseSettingsList m_ConnectionsList;
        BaseSettingsList m_TerminalsList;
        BaseSettingsList m_TerminalsListExpanded;
        ScheduleSettingsList m_SchedulesList;

		#endregion
		/// <summary>
		/// Stores the endpoint configuration name in the base class. Nothing connects until Start
		/// is called.
		/// </summary>
		public EncoreCommsClient(string clientWCFEndPointName) : base(clientWCFEndPointName)
        {
        }
        /// <summary>
        /// Only a faulted channel or a lost session is rebuilt. Closed, closing or null clients are left alone, so
        /// after Stop the proxy stays down until Start is called explicitly.
        /// </summary>
        protected override void RestoreConnection()
        {
            // With m_Client null, the null-conditional comparison is false, so only SessionLost
            // can trigger a rebuild of an absent proxy.
            if(m_Client?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("EncoreCommsClient: Connection is faulted, Restoring Connection...");
                // Start builds a new proxy only when m_Client is null, so the faulted proxy must
                // be dropped first, or Start would do nothing.
                m_Client = null;
                Start();
            }
        }


		public override void Start()
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::Start()"))
			{
				try
				{
					// Start does nothing while a proxy is held, so calling it twice does not open
					// a second channel or subscribe twice.
					if(m_Client == null)
					{
						// The InstanceContext wraps this object, so the service's callbacks land
						// on the ICommsWCFCallback methods below.
						m_Client = new EncoreCommsWCFClient.CommsWCFClient(new InstanceContext(this), mClientWCFEndPointName);

						// The address is replaced before Open because a WCF channel's endpoint
						// address cannot change once it is open.
						if (mIpAddressOverride != string.Empty)
						{
							EncoreClientUtils.OverrideAddress(m_Client.Endpoint, mIpAddressOverride);
						}


						// The cached lists are cleared on every new connection so they are
						// reloaded from the service they now talk to.
						m_ConnectionsList = null;
						m_SchedulesList = null;
						m_TerminalsList = null;
						m_TerminalsListExpanded = null;
						// Open must come before Subscribe: Subscribe is a call over the channel,
						// and the service only sends callbacks to a subscribed client.
						m_Client.Open();
						m_Client.Subscribe();
						// The inner channel is stored in the base class only after a successful
						// subscribe, so a failure leaves the previous value.
						ClientChannel = m_Client.InnerChannel;

					}
				}
				catch(Exception ex)
				{
					// If Open or Subscribe throws, m_Client still holds the failed proxy, so a new
					// one is only built after Stop or RestoreConnection clears it.
					TraceLogger.WriteException("EncoreCommsClient::Start", ex);
					AttemptRecoveryAfterException();
				}
			}
		}

		public override void Stop()
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::Stop()"))
			{
				try
				{
					// Only an open proxy is unsubscribed and closed. A faulted or closing one is
					// simply dropped below.
					if(m_Client != null && m_Client.State == CommunicationState.Opened)
					{
						m_Client.Unsubscribe();
						CloseProxy(m_Client);
					}
				}
				catch(FaultException fex)
				{
					// Service faults are written as a plain message at Major level, and any other
					// exception as a full exception. Neither stops the cleanup that follows.
					TraceLogger.WriteLine(DebugLevel.Major, fex.Message);
				}			
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::Stop", ex);
				}			
				// These run whatever happened above, so after Stop RestoreConnection leaves the
				// client down until Start. The caches are not cleared here; the next Start clears
				// them.
				m_Client = null;
				ClientChannel = null;
			}
		}
		
		/// <summary>
		/// Raised from OnProgress, which the service calls. GetProgress is the polling alternative.
		/// </summary>
		public event SessionProgressEventHandler OnProgressEvent;


		public SessionProgress GetProgress(int iEndPointID)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::GetProgress()", "{0}", iEndPointID))
			{
				SessionProgress progress = null;
				try
				{
					// Returns null if the call fails or no proxy exists, so callers must handle a
					// null progress.
					RestoreConnection();
					progress = m_Client.GetProgress(iEndPointID);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetProgress", ex);
				}
				return progress;
			}
		}

		#region ICommsWCFCallback Members

		public void OnProgress(SessionProgress sessionProgress)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnProgress()"))
			{
				if (OnProgressEvent != null)
				{
					try
					{
                        // Unlike the other callbacks, this one checks the connection before
                        // raising the event. A faulted proxy is rebuilt here on the callback
                        // thread.
                        RestoreConnection();
                        // Each handler is queued separately with BeginInvoke, so the callback
                        // returns without waiting and a slow handler does not hold up the others.
                        // Exceptions thrown inside a handler are never observed here because
                        // EndInvoke is not called.
                        foreach (SessionProgressEventHandler handler in OnProgressEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								new SessionProgressEventArgs(sessionProgress), 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnProgress", ex);
					}
				}
			}
		}

		public event SessionStateEventHandler OnSessionStateEvent;

		
		public SessionState GetSessionState(int iEndPointID)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::GetSessionState()", "{0}", iEndPointID))
			{
				SessionState sessionState = null;
				try
				{
					RestoreConnection();
					sessionState = m_Client.GetSessionState(iEndPointID);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetSessionState", ex);
				}
				return sessionState;
			}
		}

		public void OnSessionState(SessionState sessionState)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnSessionState"))
			{
				if (OnSessionStateEvent != null)
				{
					try
					{
						// Same pattern as OnProgress. An exception from queuing one handler ends
						// the loop, and the remaining handlers are skipped.
						foreach(SessionStateEventHandler handler in OnSessionStateEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								new SessionStateEventArgs(sessionState), 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnSessionState", ex);
					}
				}
			}
		}


		public event SessionLoggingEventHandler OnSessionLoggingEvent;

		public void OnSessionLogging(SessionLogging sessionLogging)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnSessionLogging()"))
			{
				if (OnSessionLoggingEvent != null)
				{
					try
					{
						foreach(SessionLoggingEventHandler handler in OnSessionLoggingEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								new SessionLoggingEventArgs(sessionLogging), 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnSessionLogging", ex);
					}
				}
			}
		}


		public event DynamicProgressEventHandler OnDynamicProgressEvent;


		public void OnDynamicProgress(DynamicProgress dynamicProgress)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnDynamicProgress()"))
			{
				if (OnDynamicProgressEvent != null)
				{
					try
					{
						foreach(DynamicProgressEventHandler handler in OnDynamicProgressEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								new DynamicProgressEventArgs(dynamicProgress), 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnDynamicProgress", ex);
					}
				}
			}
		}

		public event DynamicHeaderStateEventHandler OnDynamicHeaderStateEvent;

		public void OnDynamicState(DynamicHeaderState dynamicState)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnDynamicState()"))
			{
				if (OnDynamicHeaderStateEvent != null)
				{
					try
					{
						foreach(DynamicHeaderStateEventHandler handler in OnDynamicHeaderStateEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								new DynamicHeaderStateEventArgs(dynamicState), 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnDynamicState", ex);
					}
				}
			}
		}


		public event EventHandler OnTerminalsUpdateEvent;

		public void OnTerminalsUpdate()
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnTerminalsUpdate()"))
			{
				// The terminal caches are only cleared, not reloaded, so this callback makes no
				// call back into the service. The next read of TerminalsList or
				// TerminalsListExpanded reloads them.
				m_TerminalsList = null;
				m_TerminalsListExpanded = null;
				if (OnTerminalsUpdateEvent != null)
				{
					try
					{
						foreach(EventHandler handler in OnTerminalsUpdateEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								EventArgs.Empty, 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnTerminalsUpdate", ex);
					}
				}
			}
		}
		

		public event EventHandler OnConnectionsUpdateEvent;
		
		public void OnConnectionsUpdate()
		{
			// Only queues the work and returns, so the refresh in ConnectionsUpdated calls the
			// service from a pool thread, as the class summary requires.
			ThreadPool.QueueUserWorkItem(state => ConnectionsUpdated());
		}

		private void ConnectionsUpdated()
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnConnectionsUpdate()"))
			{
				// A cache nobody has read stays null and loads lazily later. A loaded one, even an
				// empty one, is reloaded before the handlers are queued, so they read fresh data.
				if (m_ConnectionsList != null)
					m_ConnectionsList = GetConnectionsList();
				if (OnConnectionsUpdateEvent != null)
				{
					try
					{
						foreach(EventHandler handler in OnConnectionsUpdateEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								EventArgs.Empty, 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnConnectionsUpdate", ex);
					}
				}
			}
		}
		
		public event EventHandler OnSchedulesUpdateEvent;
		
		public void OnSchedulesUpdate()
		{
			ThreadPool.QueueUserWorkItem(state => SchedulesUpdated());
		}

		private void SchedulesUpdated()
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnSchedulesUpdate()"))
			{
				// Same rule as connections: only an already loaded schedules cache is refreshed.
				if (m_SchedulesList != null)
					m_SchedulesList = GetSchedulesList();
				// The handlers are queued after the refresh for the same reason as in
				// ConnectionsUpdated.
				if (OnSchedulesUpdateEvent != null)
				{
					try
					{
						foreach(EventHandler handler in OnSchedulesUpdateEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								EventArgs.Empty, 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnSchedulesUpdate", ex);
					}
				}
			}
		}
		
		
		public event ScheduleTimesEventHandler OnScheduleTimesUpdateEvent;

		public void OnScheduleTimesUpdate(ScheduleTimesSettings scheduleTimes)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnScheduleTimesUpdate()"))
			{
				if (OnScheduleTimesUpdateEvent != null)
				{
					try
					{
						foreach(ScheduleTimesEventHandler handler in OnScheduleTimesUpdateEvent.GetInvocationList())
						{
							handler.BeginInvoke(this, new ScheduleTimesEventArgs(scheduleTimes), null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnScheduleTimesUpdate", ex);
					}
				}
			}
		}

		public event MailbagInfoEventHandler OnMailbagInfoEvent;

		public void OnMailbagInfo(MailbagInfo mailbagInfo)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnMailbagInfo"))
			{
				if (OnMailbagInfoEvent != null)
				{
					try
					{
						foreach(MailbagInfoEventHandler handler in OnMailbagInfoEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								new MailbagInfoEventArgs(mailbagInfo), 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnMailbagInfo", ex);
					}
				}
			}
		}

		public event EventHandler OnGPSSettingsEvent;

		public void OnGPSSettings()
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OnGPSSettings"))
			{
				if (OnGPSSettingsEvent != null)
				{
					try
					{
						foreach(EventHandler handler in OnGPSSettingsEvent.GetInvocationList())
						{
							handler.BeginInvoke(
								this,
								EventArgs.Empty, 
								null, null);
						}
					}
					catch(Exception ex)
					{
						TraceLogger.WriteException("EncoreCommsClient::OnGPSSettings", ex);
					}
				}
			}
		}
		#endregion



		private BaseSettingsList GetConnectionsList()
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard,  "EncoreCommsWCFClient::GetConnectionsList()"))
			{
				// Starts empty, so a failed call returns an empty list rather than null. A null
				// array from the proxy makes AddRange throw, which is caught and also leaves the
				// list empty.
				BaseSettingsList connectionsList = new BaseSettingsList();
				try
				{
					RestoreConnection();
					connectionsList.AddRange(m_Client.GetConnectionsList());
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetConnectionsList", ex);
				}
				return  connectionsList;
			}
		}
		public bool SaveConnection(BaseSettings bsConnection)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::SaveConnection"))
			{
				bool result = false;
				try 
				{
					RestoreConnection();
					// Sent as a plain BaseSettings (the same settings): the derived types (IPSettings, FBBSettings...)
					// are no data contracts the service knows, and it reads the connection from its settings.
					result = m_Client.SaveConnection(new BaseSettings(bsConnection));
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::SaveConnection", ex);
				}	
				return result;
			}
		}
		public bool SaveConnectionOnly(BaseSettings bsConnection)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::SaveConnectionOnly"))
			{
				bool result = false;
				try 
				{
					RestoreConnection();
					result = m_Client.SaveConnectionOnly(new BaseSettings(bsConnection));
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::SaveConnectionOnly", ex);
				}	
				return result;
			}
		}
		public bool DeleteConnection(string strConnection)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::DeleteConnection", "{0}", strConnection))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.DeleteConnection(strConnection);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::DeleteConnection", ex);
				}	
				return result;
			}
		}

		public bool DeleteConnectionOnly(string strConnection)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::DeleteConnectionOnly", "{0}", strConnection))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.DeleteConnectionOnly(strConnection);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::DeleteConnectionOnly", ex);
				}	
				return result;
			}
		}


		public BaseSettingsList ConnectionsList
		{
			get
			{
				// Loads once and then serves the cached list until Start clears it or
				// ConnectionsUpdated reloads it. A failed load caches an empty list.
				if (m_ConnectionsList == null)
				{
					m_ConnectionsList = GetConnectionsList();
				}
				return m_ConnectionsList;
			}
		}
		
		
		public bool StartSession(BaseSettings bsConnection, string strToken)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard,  "EncoreCommsClient::StartSession"))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					// The connection settings are copied into a plain BaseSettings, for the same
					// reason as in SaveConnection.
					result = m_Client.StartSession(new BaseSettings(bsConnection), strToken);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::StartSession", ex);
				}
				return result;
			}
		}
		
		public bool StopSession(int iEndPointID, string strAccount)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::StopSession()"))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.StopSession(iEndPointID, strAccount);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::StopSession", ex);
				}
				return result;
			}
		}
		
		public string GetToken()
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard,  "EncoreCommsClient::GetToken()"))
			{
				// On failure the token is string.Empty, not null.
				string token = string.Empty;
				try
				{
					RestoreConnection();
					token = m_Client.GetToken();
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetToken", ex);
				}
				return token;
			}
		}

		public List<string> GetModemList()
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::GetModemList"))
			{
				List<string> modemList = new List<string>();
				try
				{
					RestoreConnection();
					modemList.AddRange(m_Client.GetModemList());
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetModemList", ex);
				}
				return modemList;
			}
		}

		public bool OverrideCoolDown()
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::OverrideCoolDown()"))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.OverrideCoolDown();
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::OverrideCoolDown", ex);
				}	
				return result;
			}
		}
		
		public void UpdateDynamicHeaders(DynamicUpdateList dynamicUpdateList)
		{
			// The count is read outside the try, so a null list throws to the caller instead of
			// being logged.
			using (TraceLogger.LogEntryExit(DebugLevel.Standard,  "EncoreCommsClient::UpdateDynamicHeaders()", "{0}", dynamicUpdateList.Count))
			{
				try
				{
					RestoreConnection();
					m_Client.UpdateDynamicHeaders(dynamicUpdateList.ToArray());
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::UpdateDynamicHeaders", ex);
				}
			}
		}

		public DynamicHeadersList GetDynamicHeaders(int iEndPointID)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard,  "EncoreCommsClient::GetDynamicHeaders()"))
			{
				DynamicHeadersList dynamicHeadersList = new DynamicHeadersList();
				try
				{
					RestoreConnection();
					dynamicHeadersList.AddRange(m_Client.GetDynamicHeaders(iEndPointID));
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetDynamicHeaders", ex);
				}
				return dynamicHeadersList;
			}
		}


		public ScheduleSettingsList SchedulesList
		{
			get
			{
				if (m_SchedulesList == null)
				{
					m_SchedulesList = GetSchedulesList();
				}
				return m_SchedulesList;
			}
		}
		
		public bool SaveSchedule(ScheduleSettings schedule)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::SaveSchedule"))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					// Schedules are sent as they are. Only connections and terminals are copied
					// into a plain BaseSettings.
					result = m_Client.SaveSchedule(schedule);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::SaveSchedule", ex);
				}	
				return result;
			}
		}
		public bool SaveScheduleOnly(ScheduleSettings schedule)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::SaveScheduleOnly"))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.SaveScheduleOnly(schedule);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::SaveSchedule", ex);
				}	
				return result;
			}
		}

		public bool DeleteSchedule(string strSchedule)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::DeleteSchedule()", "{0}", strSchedule))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.DeleteSchedule(strSchedule);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::DeleteSchedule", ex);
				}	
				return result;
			}
		}

		public bool DeleteScheduleOnly(string strSchedule)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::DeleteScheduleOnly", "{0}", strSchedule))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.DeleteScheduleOnly(strSchedule);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::DeleteScheduleOnly", ex);
				}	
				return result;
			}
		}

		private ScheduleSettingsList GetSchedulesList()
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::GetSchedulesList()"))
			{
				ScheduleSettingsList scheduleList = new ScheduleSettingsList();
				try
				{
					RestoreConnection();
					scheduleList.AddRange(m_Client.GetSchedulesList());
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetSchedulesList", ex);
				}
                return scheduleList;
			}
		}

		
		public ScheduleTimesSettings GetScheduleTimes(string strSchedule)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard,  "EncoreCommsClient::GetScheduleTimes()"))
			{
				ScheduleTimesSettings scheduleTimes = null;
				try
				{
					RestoreConnection();
					scheduleTimes = m_Client.GetScheduleTimes(strSchedule);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetScheduleTimes", ex);
				}
				return scheduleTimes;
			}
		}
		
		public ScheduleSettings GetScheduleByName(string scheduleName)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::GetScheduleByName()"))
			{
				// A failed call returns this new empty ScheduleSettings. A successful call that
				// returns null passes the null on.
				ScheduleSettings schedule = new ScheduleSettings();
				try
				{
					RestoreConnection();
					schedule = m_Client.GetScheduleByName(scheduleName);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetSchedulesList", ex);
				}
                return schedule;
			}
		}


		/// <summary>
		/// The terminal caches are cleared by Start and by OnTerminalsUpdate and reload on the next
		/// read.
		/// </summary>
		public BaseSettingsList TerminalsList
		{
			get
			{
				if (m_TerminalsList == null)
				{
					m_TerminalsList = GetTerminalList(false);
				}
				return m_TerminalsList;
			}
		}
		public BaseSettingsList TerminalsListExpanded
		{
			get
			{
				if (m_TerminalsListExpanded == null)
				{
					// Loaded with aliases expanded. It is cached apart from TerminalsList, so the
					// two views are fetched and cleared independently.
					m_TerminalsListExpanded = GetTerminalList(true);
				}
				return m_TerminalsListExpanded;
			}
		}

		private BaseSettingsList  GetTerminalList(bool bExpandAliases)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsWCFClient::GetTerminalList"))
			{
				BaseSettingsList terminalList = new BaseSettingsList();
				try
				{
					RestoreConnection();
					// Each proxy call here passes the flag straight through, so each cache holds
					// only the list for its own setting.
					terminalList.AddRange(m_Client.GetTerminalList(bExpandAliases));
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::GetTerminalList", ex);
				}
				return terminalList;
			}
		}
		public bool SaveTerminal(BaseSettings bsTerminal)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::SaveTerminal"))
			{
				bool result = false;
				try 
				{
					RestoreConnection();
					// Copied to a plain BaseSettings, the same way SaveConnection does it.
					result = m_Client.SaveTerminal(new BaseSettings(bsTerminal));
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::SaveTerminal", ex);
				}	
				return result;
			}
		}
		public bool SaveTerminalOnly(BaseSettings bsTerminal)
		{
			using (TraceLogger.LogEntryExit(DebugLevel.Standard,  "EncoreCommsClient::SaveTerminalOnly"))
			{
				bool result = false;
				try 
				{
					RestoreConnection();
					result = m_Client.SaveTerminalOnly(new BaseSettings(bsTerminal));
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::SaveTerminalOnly", ex);
				}	
				return result;
			}
		}

		public bool DeleteTerminal(string strTerminal)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::DeleteTerminal"))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.DeleteTerminal(strTerminal);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::DeleteTerminal", ex);
				}			
				return result;	 
			}
		}
		public bool DeleteTerminalOnly(string strTerminal)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::DeleteTerminalOnly"))
			{
				bool result = false;
				try
				{
					RestoreConnection();
					result = m_Client.DeleteTerminalOnly(strTerminal);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::DeleteTerminalOnly", ex);
				}			
				return result;	 
			}
		}

		public bool SaveGPSSettings(GPSSettings gpsSettings)
		{
			// The GPS methods write no entry or exit trace. Failures are still logged, and they
			// return false or null.
			bool result = false;
			try
			{
				RestoreConnection();
				result = m_Client.SaveGPSSettings(gpsSettings);
			}
			catch(Exception ex)
			{
				TraceLogger.WriteException("EncoreCommsClient::SaveGPSSettings", ex);
			}		
			return result;
        }
        public bool SaveGPSSettingsNoExport(GPSSettings gpsSettings)
        {
            bool result = false;
            try
            {
                RestoreConnection();
                result = m_Client.SaveGPSSettingsNoExport(gpsSettings);
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreCommsClient::SaveGPSSettingsNoExport", ex);
            }
            return result;
        }
        public GPSSettings GetGPSSettings()
		{
			GPSSettings gpsSettings = null;
			try
			{
				RestoreConnection();
				gpsSettings = m_Client.GetGPSSettings();
			}
			catch(Exception ex)
			{
				TraceLogger.WriteException("EncoreCommsClient::GetGPSSettings", ex);
			}		
			return gpsSettings;
		}

		public BaseSettings GetConnection(string strConnection)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::GetConnection"))
			{
				BaseSettings bsConnection = null;
				try
				{
					RestoreConnection();
					bsConnection = m_Client.GetConnection(strConnection);
				}
				catch(Exception ex)
				{
					// Errors here go to Logger rather than TraceLogger, unlike the other request
					// methods.
					Logger.LogException("EncoreCommsClient::GetConnection", ex);
				}			
				return bsConnection;
			}
		}

		public bool MailbagUsedByConnection(string strMailbag)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::MailbagUsedByConnection"))
			{
				// Starts as true, so a failed check reports the mailbag as in use. A caller
				// guarding a delete then refuses it.
				bool result = true;
				try
				{
					RestoreConnection();
					result = m_Client.MailbagUsedByConnection(strMailbag);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::MailbagUsedByConnection", ex);
				}			
				return result;	 
			}
		}

		public bool ConnectionUsedBySchedule(string strConnection)
		{
			using(TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::ConnectionUsedBySchedule"))
			{
				// Defaults to true for the same reason: a failed call counts the connection as
				// used by a schedule.
				bool result = true;
				try
				{
					RestoreConnection();
					result = m_Client.ConnectionUsedBySchedule(strConnection);
				}
				catch(Exception ex)
				{
					TraceLogger.WriteException("EncoreCommsClient::ConnectionUsedBySchedule", ex);
				}			
				return result;	 
			}
		}

        public bool TariffUsedByConnection(string strMailbag)
        {
            using (TraceLogger.LogEntryExit(DebugLevel.Standard, "EncoreCommsClient::TariffUsedByConnection"))
            {
                // Also defaults to true, so a failed call reports the tariff as in use.
                bool result = true;
                try
                {
                    RestoreConnection();
                    result = m_Client.TariffUsedByConnection(strMailbag);
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreCommsClient::TariffUsedByConnection", ex);
                }
                return result;
            }
        }

	}
	#endregion
}
