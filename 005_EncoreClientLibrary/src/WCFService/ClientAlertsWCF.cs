namespace EncoreClientLibrary.WCFService
{
	using System.Collections.Generic;
	using System.ServiceModel;
	using EncoreClientLibrary;
	using EncoreClientLibrary.DAO;
	using EncoreClientLibrary.Interfaces;
	using EncoreClientLibrary.Types;
	using EncoreUtils;

	/// <summary>
	/// Class ClientAlertsWCF.
	/// </summary>
	/// <seealso cref="EncoreClientLibrary.Interfaces.IClientAlertsWCF" />
	/// <seealso cref="EncoreClientLibrary.Interfaces.IClientAlertsOperations" />
	/// <seealso cref="EncoreClientLibrary.Interfaces.IClientAlertsWCFCallback" />
	[ServiceBehavior(InstanceContextMode=InstanceContextMode.Single)]
	public class ClientAlertsWCF : IClientAlertsWCF, IClientAlertsOperations, IClientAlertsWCFCallback
	{
		/// <summary>
		/// The m_ client alerts DAO
		/// </summary>
		private IClientAlerts m_ClientAlertsDAO;

		/// <summary>
		/// The m_client alerts call back clients
		/// </summary>
		private List<IClientAlertsWCFCallback> mClientAlertsCallBackClients;

		/// <summary>
		/// Initializes a new instance of the <see cref="ClientAlertsWCF"/> class.
		/// </summary>
		public ClientAlertsWCF()
		{
			// With a single instance, this list and the event hook exist once for the whole
			// service.
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::ClientAlertsWCF()"))
			{
				try
				{
					// The list is created before the DAO lookup, so it exists even if GetInstance
					// throws.
					mClientAlertsCallBackClients = new List<IClientAlertsWCFCallback>();

					m_ClientAlertsDAO = ClientAlertsDAO.GetInstance();

					if (m_ClientAlertsDAO != null)
					{
						// Alert changes from the DAO are forwarded to subscribers through
						// OnClientAlert.
						m_ClientAlertsDAO.OnClientAlertEvent += new ClientAlertEventHandler(m_ClientAlertsDAO_OnClientAlertEvent);
					}
				}
				catch (System.Exception ex)
				{
					TraceLogger.WriteException("ClientAlertsWCF::ClientAlertsWCF", ex);
				}
			}
		}

		/// <summary>
		/// Handles the OnClientAlertEvent event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="ClientAlertEventArgs"/> instance containing the event data.</param>
		private void m_ClientAlertsDAO_OnClientAlertEvent(object sender, ClientAlertEventArgs e)
		{
			// Notify subscribers
			OnClientAlert(e.EventType, e.EventObject);
		}

		/// <summary>
		/// Called when [messages] client has connected 
		/// </summary>
		public bool Subscribe()
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::Subscribe()"))
			{
				bool bRetVal = true;

				try
				{
					lock (mClientAlertsCallBackClients)
					{
						WCFHelpers.CleanupDeadSubscribers<IClientAlertsWCFCallback>(mClientAlertsCallBackClients);

						// Needs a duplex call context; without one the exception is caught and false
						// is returned.
						IClientAlertsWCFCallback callback = OperationContext.Current.GetCallbackChannel<IClientAlertsWCFCallback>();

						// Duplicate registration of the same channel is ignored.
						if (mClientAlertsCallBackClients.Contains(callback) == false)
						{
							mClientAlertsCallBackClients.Add(callback);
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
		/// Called when [messages] client has disconnected 
		/// </summary>
		public bool Unsubscribe()
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::Unsubscribe()"))
			{
				bool bRetVal = true;

				try
				{
					lock (mClientAlertsCallBackClients)
					{
						WCFHelpers.CleanupDeadSubscribers<IClientAlertsWCFCallback>(mClientAlertsCallBackClients);

						IClientAlertsWCFCallback callback = OperationContext.Current.GetCallbackChannel<IClientAlertsWCFCallback>();

						// An unknown channel is ignored, and the call still returns true.
						if (mClientAlertsCallBackClients.Contains(callback))
						{
							mClientAlertsCallBackClients.Remove(callback);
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
		/// Save a single Client Alert
		/// </summary>
		/// <param name="clientAlert">The client alert.</param>
		public void SaveClientAlert(ClientAlert clientAlert)
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::SaveClientAlert"))
			{
				// Unlike the other services, there is no null check on the DAO here; a failed
				// constructor lookup makes this throw back to the caller.
				m_ClientAlertsDAO.SaveClientAlert(clientAlert);
			}
		}

		/// <summary>
		/// Marks a single client alert as deleted.
		/// </summary>
		/// <param name="clientAlert">The client alert.</param>
		public void DeleteClientAlert(ClientAlert clientAlert)
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::DeleteClientAlert"))
			{
				m_ClientAlertsDAO.DeleteClientAlert(clientAlert);
			}
		}

		/// <summary>
		/// Get all Client Alerts
		/// </summary>
		/// <returns>ClientAlerts.</returns>
		public ClientAlerts GetClientAlerts()
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::GetClientAlerts"))
			{
				// Also no null check: the DAO result, null or not, is returned unchanged.
				return m_ClientAlertsDAO.GetClientAlerts();
			}
		}

		/// <summary>
		/// Raises the <see cref="E:ClientAlert" /> event.
		/// </summary>
		/// <param name="eventType">Type of the event.</param>
		/// <param name="clientAlert">the client alert.</param>
		public void OnClientAlert(EventTypeEnum eventType, ClientAlert clientAlert)
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::OnClientAlert()"))
			{
				// Cleanup and dead subscribers
				List<IClientAlertsWCFCallback> subscribers = mClientAlertsCallBackClients.LiveSubscribers();

				// A copy taken under the lock is enumerated, so Subscribe and Unsubscribe may run
				// meanwhile.
				foreach (IClientAlertsWCFCallback callback in subscribers)
				{
					try
					{
						// Only open channels are called; faulted ones are left for the next
						// cleanup.
						if (((ICommunicationObject)callback).State == CommunicationState.Opened)
						{
							callback.OnClientAlert(eventType, clientAlert);
						}
					}
					catch (System.Exception ex)
					{
						// The log tag is a fixed string; the loop goes on to the next subscriber.
						Ixmeren.TraceLib.Logger.LogException("EncoreMailbagWCF::OnMessageHeaders", ex);
					}
				}
			}
		}

		/// <summary>
		/// Save a single Client Alert. Save in local database, this is not going
		/// to be exported to the SQL database.
		/// </summary>
		/// <param name="clientAlert">The client alert.</param>
		public void SaveClientAlertNoExport(ClientAlert clientAlert)
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::SaveClientAlertNoExport"))
			{
				// Writes locally only, as the summary says; the DAO decides whether change events
				// are raised.
				m_ClientAlertsDAO.SaveClientAlertNoExport(clientAlert);
			}
		}

		/// <summary>
		/// Marks a single client alert as deleted in local database, this record
		/// is not going to be exported to the SQL database.
		/// </summary>
		/// <param name="clientAlert">The client alert.</param>
		public void DeleteClientAlertNoExport(ClientAlert clientAlert)
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::DeleteClientAlertNoExport"))
			{
				m_ClientAlertsDAO.DeleteClientAlertNoExport(clientAlert);
			}
		}

		/// <summary>
		/// Gets the client alert from the local cache (i.e only alerts not yet sent to server).
		/// </summary>
		/// <param name="strUniqueID">The unique identifier.</param>
		/// <returns>ClientAlert.</returns>
		public ClientAlert GetClientAlert(string strUniqueID)
		{
			using (TraceLogger.LogEntryExit(TraceLogger.TraceLevels.LogWCF, "ClientAlertsWCF::GetClientAlert"))
			{
				// The lookup covers only alerts held in the local cache, so an alert already sent
				// to the server may not be found.
				return m_ClientAlertsDAO.GetClientAlert(strUniqueID);
			}
		}


	}
}
