using Cassini;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.Threading;
using Timer = System.Timers.Timer;

using AllaVoAdminLibrary.Interfaces;
using AllaVoAdminLibrary.Types;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.MailStore {

	/// <summary>
	/// Hosts an instance of the AllaVo Admin Server
	/// </summary>
	public class AllaVoHost : IAllaVoUserControl {
		#region private and protected fields

		private IMailSettingsDAO _ifMailSettingsDAO;
		private IUserDataDAO _ifUserDataDAO;

		private Timer mAllaVoConfigRepeatTimer;

		private bool mRunning;

		private Server _webServer;

		private IAllaVoControl _ifAllaVoControl;

		private object mAllaVoLock;
		private bool mAllaVoConfigured;

		private string mWebMailDataDir;
		#endregion // private and protected fields

		#region constructors and destructors

		/// <summary>
		/// Standard constructor
		/// </summary>
		/// <param name="mailStoreSettingsDAO">provides general configuration parameters</param>
		/// <param name="userDataDAO">provides user (target and administrator) data</param>
		/// <param name="allaVoAdminClient">provides allavo admin service as a local WCF link</param>
		public AllaVoHost(IMailSettingsDAO mailStoreSettingsDAO, IUserDataDAO userDataDAO, IAllaVoControl allaVoAdminClient, string webMailDataDir) {

			_ifAllaVoControl = allaVoAdminClient;
			_ifMailSettingsDAO = mailStoreSettingsDAO;
			_ifUserDataDAO = userDataDAO;
			mAllaVoConfigRepeatTimer = new Timer(60000);
			mAllaVoConfigRepeatTimer.Enabled = false;
			mAllaVoConfigRepeatTimer.Elapsed += mAllaVoConfigRepeatTimer_Elapsed;

			mRunning = false;

			_webServer = null;
			
			_ifMailSettingsDAO.OnSettingsUpdated += _ifMailSettingsDAO_OnSettingsUpdated;
			_ifUserDataDAO.OnUserDataEvent += _ifUserDataDAO_OnUserDataEvent;

			mAllaVoLock = new object();
			mWebMailDataDir = webMailDataDir;

			// means: not attempted or failed
			mAllaVoConfigured = false;
		} // constructor
		#endregion // constructors and destructors

		/// <summary>
		/// Only users with IDGateway 0 are created or updated in webmail, but deletes are passed on
		/// for any user.
		/// </summary>
		private void _ifUserDataDAO_OnUserDataEvent(object sender, EncoreUserDataEventArgs e) {
			if ((e.EventType == EventTypeEnum.Insert) || (e.EventType == EventTypeEnum.Update)) {
				if (e.EventObject.IDGateway == 0) {
					UserDataChangeToAllaVoWebMail(e.EventObject.UserName, e.EventType);
				}
			} else if (e.EventType == EventTypeEnum.Delete) {
				DeleteUserFromAllaVoWebMail(e.EventObject.UserName);
			}
		} // _ifUserDataDAO_OnUserDataEvent()

		/// <summary>
		/// Re-reads the user from the DAO rather than the event object; system users and users
		/// without a primary email are skipped. Failures are only logged, with no retry.
		/// </summary>
		private void UserDataChangeToAllaVoWebMail(string userName, EventTypeEnum eventType) {
			try {
				if (_ifAllaVoControl != null) {
					// the user data may not have been saved to the database yet
					// see: DirectAccess::SaveUsers()
					UserData ud = _ifUserDataDAO.GetUser(userName);
					if (!ud.SystemUser && ud.IDPrimaryEmail > 0) {
						AllaVoUser userData = new AllaVoUser {
							UserName = ud.UserName,
							Password = ud.Password,
							DisplayName = ud.DisplayName,
							ImapPort = _ifMailSettingsDAO.GetImap4Port(),
							SmtpPort = _ifMailSettingsDAO.GetSmtpPort(),
							PrimaryEmailAddress = ud.PrimaryEmail,
							ImapServerAddress = "127.0.0.1",
							SmtpServerAddress = "127.0.0.1",
							SmtpAuthRequired = _ifMailSettingsDAO.GetSmtpAuthRequired()
						};
						AuthorisationToken token = new AuthorisationToken();
						if (eventType == EventTypeEnum.Insert) {
							_ifAllaVoControl.CreateUser(token.Guid, userData);
						} else {
							_ifAllaVoControl.UpdateUser(token.Guid, userData);
						}
					}
				}
			} catch (System.Exception e) {
				TraceLogger.WriteException("MailStore::UserDataChangeToAllaVoWebMail", e);
			}
		} // UserDataChangeToAllaVoWebMail()
		private void DeleteUserFromAllaVoWebMail(string userName) {
			try {
				if (_ifAllaVoControl != null) {
					AuthorisationToken exclusiveAccess = new AuthorisationToken();
					_ifAllaVoControl.DeleteUser(exclusiveAccess.Guid, userName);
				}
			} catch (System.Exception e) {
				TraceLogger.WriteException("MailStore::DeleteUserFromAllaVoWebMail", e);
			}
		} // DeleteUserFromAllaVoWebMail()
		/// <summary>
		/// The timer is stopped on entry and restarted only when configuration fails, giving one
		/// retry every 60 seconds until it succeeds or webmail stops.
		/// </summary>
		private void mAllaVoConfigRepeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			mAllaVoConfigRepeatTimer.Stop();
			if (!mAllaVoConfigured) {
				if (mRunning) {
					try {
						ConfigureAllaVoWebMail();
					} catch (System.Exception ex) {
						TraceLogger.WriteException("EncoreMailDelivery::mAllaVoConfigRepeatTimer_Elapsed", ex);
						mAllaVoConfigRepeatTimer.Start();
					}
				} // if mRunning
			} // if !mAllaVoConfigured
		} // mAllaVoConfigRepeatTimer_Elapsed()
		/// <summary>
		/// A settings change restarts the whole host so the new ports, folder and services take
		/// effect.
		/// </summary>
		private void _ifMailSettingsDAO_OnSettingsUpdated(object sender, EventArgs e) {
			StopWebMail();
			StartWebMail(null);
		} // _ifMailSettingsDAO_OnSettingsUpdated()

		/// <summary>
		/// Callers must catch failures; mAllaVoConfigured is set true only after
		/// ConfigureAllaVo returns.
		/// </summary>
		private void ConfigureAllaVoWebMail() {
			lock (mAllaVoLock) {
				// The admin endpoint port follows the web server port, so it is reset on every
				// configure.
				_ifAllaVoControl.SetEndPointPort(_ifMailSettingsDAO.GetWebServerPort());
				Logger.LogDiagnostic($"mAllaVoAdminClient EndpointPort[{_ifAllaVoControl.GetEndPointPort()}]");
				// gather user data for webmail
				var allaVoUsers = GetWebMailUserData();
				AuthorisationToken exclusiveAccess = new AuthorisationToken();
				_ifAllaVoControl.ConfigureAllaVo(exclusiveAccess.Guid, HelperUtils.HostLogsPath, (int)Logger.TraceLevel, HelperUtils.HostDataPath + "\\" + mWebMailDataDir, "system.db", allaVoUsers);
				mAllaVoConfigured = true;
			} // lock
		} // ConfigureAllaVoWebMail()
		/// <summary>
		/// When the port is taken the status is set to Error and no server starts, yet the caller
		/// still marks the host running.
		/// </summary>
		private void StartWebMailServer() {
			int port = _ifMailSettingsDAO.GetWebServerPort();
			bool available = EncoreUtils.HelperUtils.CheckAvailableServerPort(port);
			EncoreUtils.OperatingState state = OperatingState.Running;
			if (!available)
				state = OperatingState.Error;
			TraceLogger.UpdateOperatingStatus("WebMail Port", state);
			if (state == OperatingState.Running) {
				string webPath = System.IO.Path.Combine(EncoreUtils.HelperUtils.HostPath, _ifMailSettingsDAO.GetWebBaseFolder());
				_webServer = new Server(port, "/", webPath);
				_webServer.Start();
			}
		} // StartWebMailServer()
		private void StopWebMailServer() {
			if (_webServer != null) {
				_webServer.Stop();
				_webServer = null;
			}
		} // StopWebMailServer()
		/// <summary>
		/// Errors reading the user list are logged and a partial or empty list is returned, so
		/// configuration can go ahead with fewer users.
		/// </summary>
		private List<AllaVoUser> GetWebMailUserData() {
			List<AllaVoUser> uglUsers = new List<AllaVoUser>();

			try {
				List<UserData> lldUserList = _ifUserDataDAO.GetUserList();

				foreach (UserData ud in lldUserList) {
					if (!ud.SystemUser && ud.IDPrimaryEmail > 0) {
						AllaVoUser userData = new AllaVoUser {
							UserName = ud.UserName,
							Password = ud.Password,
							DisplayName = ud.DisplayName,
							ImapPort = _ifMailSettingsDAO.GetImap4Port(),
							SmtpPort = _ifMailSettingsDAO.GetSmtpPort(),
							PrimaryEmailAddress = ud.PrimaryEmail,
							ImapServerAddress = "127.0.0.1",
							SmtpServerAddress = "127.0.0.1",
							SmtpAuthRequired = _ifMailSettingsDAO.GetSmtpAuthRequired()
						};
						uglUsers.Add(userData);
					}
				}
			} catch (System.Exception e) {
				TraceLogger.WriteException("EncoreMailDelivery::GetWebMailUserData", e);
			}

			return uglUsers;
		}
		private void SetupFirewall() {
			EncoreUtils.FirewallHelper.AddTCPInbound("EncoreClientWeb_WEB", _ifMailSettingsDAO.GetWebServerPort());

		}

		/// <summary>
		/// Takes a stateInfo argument only so it can be queued on the thread pool. Nothing happens
		/// without a valid license or the Webmail service flag, and a second start while running is
		/// ignored.
		/// </summary>
		private void StartWebMail(Object stateInfo) {
			try {
				ClientDetails clientDetails = _ifMailSettingsDAO.GetAccountDetails();
				if (!clientDetails.ValidLicenseKey) {
					Logger.LogError("*** AllaVoHost::Start() ***, Invalid License Key Detected. AccountID[" + clientDetails.AccountID + "] LicenseKey[" + clientDetails.LicenseKey + "]");
				} else {
					if (!mRunning) {
						if (_ifMailSettingsDAO.GetEncoreServices().HasFlag(EncoreServicesEnum.Webmail)) {
							Logger.LogEssential("Webmail Enabled");
							// SetupFirewall() is done at install: I don't think opening up a firewall is something desirable to do at 
							// runtime: it's pretty intrusive
							lock (mAllaVoLock) {
								StartWebMailServer();
								// Set before configuring so the retry timer handler will act if
								// configuration fails.
								mRunning = true;
								// Gives the web server time to come up before the admin service is
								// configured.
								Thread.Sleep(2000);
								try {
									ConfigureAllaVoWebMail();
								} catch (Exception existingEx) {
									Logger.LogException("AllaVoHost::Start1", existingEx);
									mAllaVoConfigured = false;
									mAllaVoConfigRepeatTimer.Start();
								}
							} // lock mAllavoLock
						} else {
							Logger.LogEssential("Webmail Disabled");
						}
					} // if !mRunning
				} // if else if ValidLicenseKey
			} catch (System.Exception ex) {
				Logger.LogException("AllaVoHost::Start2", ex);
			}
		} // StartWebMail()

		/// <summary>
		/// Stops the retry timer before the server so a pending retry sees mRunning false and does
		/// nothing.
		/// </summary>
		private void StopWebMail() {
			if (mRunning) {
				mRunning = false;
				if (mAllaVoConfigRepeatTimer.Enabled) {
					mAllaVoConfigRepeatTimer.Stop();
				}
				StopWebMailServer();
				mAllaVoConfigured = false;
			} // if mRunning
		} // StopWebMail()
		#region public methods

		/// <summary>
		/// Starts the webmail host on a worker thread
		/// </summary>
		public void Start() {
			ThreadPool.QueueUserWorkItem(StartWebMail);
		} // Start()

		/// <summary>
		/// Stops the webmail host
		/// </summary>
		public void Stop() {
			StopWebMail();
		} // Stop()
		#endregion // public methods

		#region IAllaVoUserControl Members

		/// <summary>
		/// Create a user
		/// </summary>
		/// <param name="authToken">Authorisation to do this; must refer to a valid auth token</param>
		/// <param name="userData"></param>
		public void CreateUser(string authToken, AllaVoUser userData) {
			// Calls are dropped silently unless the host is running and configured; a failure
			// marks it unconfigured and schedules a full reconfigure.
			lock (mAllaVoLock) {
				if (mAllaVoConfigured && mRunning) {
					try {
						_ifAllaVoControl.CreateUser(authToken, userData);
					} catch (Exception existingEx) {
						TraceLogger.WriteException("EncoreMailDelivery::CreateUser", existingEx);
						mAllaVoConfigured = false;
						mAllaVoConfigRepeatTimer.Start();
					}
				}
			} // lock mAllaVoLock
		} // CreateUser()
		/// <summary>
		/// Update a user
		/// </summary>
		/// <param name="authToken">Authorisation to do this; must refer to a valid auth token</param>
		/// <param name="userData"></param>
		public void UpdateUser(string authToken, AllaVoUser userData) {
			lock (mAllaVoLock) {
				if (mAllaVoConfigured && mRunning) {
					try {
						_ifAllaVoControl.UpdateUser(authToken, userData);
					} catch (Exception existingEx) {
						TraceLogger.WriteException("EncoreMailDelivery::UpdateUser", existingEx);
						mAllaVoConfigured = false;
						mAllaVoConfigRepeatTimer.Start();
					}
				}
			} // lock mAllaVoLock
		} // UpdateUser()
		/// <summary>
		/// Delete a user
		/// </summary>
		/// <param name="authToken">Authorisation to do this; must refer to a valid auth token</param>
		/// <param name="userName"></param>
		public void DeleteUser(string authToken, string userName) {
			lock (mAllaVoLock) {
				if (mAllaVoConfigured && mRunning) {
					try {
						_ifAllaVoControl.DeleteUser(authToken, userName);
					} catch (Exception existingEx) {
						TraceLogger.WriteException("EncoreMailDelivery::DeleteUser", existingEx);
						mAllaVoConfigured = false;
						mAllaVoConfigRepeatTimer.Start();
					}
				}
			} // lock mAllaVoLock
		} // DeleteUser()
		#endregion // IAllaVoUserControl Members
	} // class AllaVoHost
} // namespace EncoreClientLibrary.MailStore
