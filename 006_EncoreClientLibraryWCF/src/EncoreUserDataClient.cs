/*
 * Client for the user-data service: a single process-wide instance, created by GetInstance with an
 * endpoint name, wraps a duplex proxy and receives the service's change callbacks for users,
 * gateways, policies and outbound filters. Each service call first runs RestoreConnection, which
 * rebuilds the proxy after a fault or a lost session. Gateway, policy and outbound filter lists
 * are loaded on first read of their properties and then kept current by the callbacks, which also
 * forward each change to subscribers. Authentication results and looked-up users live in two
 * concurrent dictionaries, which OnUserData invalidates when the service reports a user change.
 */
using EncoreClientLibrary;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientLibraryWCF.EncoreUserDataWCFClient;
using EncoreUtils;
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// As in the common client, callbacks run off any synchronization context and may arrive while
    /// an outgoing call is in progress.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class EncoreUserDataClient :
        EncoreBaseClient,
        IUserDataDAO,
        EncoreClientLibrary.Interfaces.IUserDataWCF,
        EncoreClientLibrary.Interfaces.IUserDataWCFCallback,
        IConnection,
        EncoreClientLibraryWCF.EncoreUserDataWCFClient.IUserDataWCFCallback
    {
        /// <summary>
        /// Holds the single instance; null until GetInstance is called with an endpoint, and not
        /// replaced afterwards.
        /// </summary>
        private static EncoreUserDataClient cClientUserDataSync = null;
        private UserDataWCFClient mUserDataDAOClient;
        /// <summary>
        /// The three lists stay null until their property is first read; the callbacks update them
        /// only once loaded.
        /// </summary>
        private EncoreClientGatewayList m_GatewayList;
        private PolicyList m_PolicyList;
        private OutboundFilterList m_OutboundFilterList;
        /// <summary>
        /// In minutes, applied with AddMinutes in AuthenticateUser.
        /// </summary>
        private const int AUTH_CACHE_VALIDITY = 5;
        /// <summary>
        /// Keyed by the exact string passed to DetermineUser, which need not equal the cached
        /// user's UserName.
        /// </summary>
        private ConcurrentDictionary<string, UserData> _userDataCache = new ConcurrentDictionary<string, UserData>();
        /// <summary>
        /// Keyed by user name; holds the UTC time of the last successful service authentication and
        /// the base64 SHA-256 of the password that passed.
        /// </summary>
        private ConcurrentDictionary<string, (DateTime, string passwordHash)> _authCache = new ConcurrentDictionary<string, (DateTime, string passwordHash)>();

        /// <summary>
        /// This function returns a single instance of the UserData Class (Singleton)
        /// </summary>
        /// <param name="strEndpoint">The endpoint for the connection</param>
        /// <returns>EncoreUserDataClient</returns>
        public static EncoreUserDataClient GetInstance(string strEndpoint)
        {
            try
            {
                // The endpoint is used only when the instance is first created; later calls return
                // the existing one whatever endpoint they pass.
                if (cClientUserDataSync == null)
                {
                    cClientUserDataSync = new EncoreUserDataClient(strEndpoint);
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreUserDataClient::GetInstance", ex);
                throw ex;
            }
            return cClientUserDataSync;
        }

        /// <summary>
        /// Returns null until GetInstance(string) has run.
        /// </summary>
        public static EncoreUserDataClient GetInstance()
        {
            return cClientUserDataSync;
        }

        #region Implimentation

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="clientWCFEndPointName"></param>
        private EncoreUserDataClient(string clientWCFEndPointName) : base(clientWCFEndPointName)
        {
        }

        /// <summary>
        /// Set only when Start fails with a CommunicationException while AutoRecovery is off; each
        /// Start clears it first.
        /// </summary>
        public bool SecurityFailure { get; private set; }

        public void OverrideEndPoint(string endPoint)
        {
            // Changes only the configuration name used when a proxy is next created; an existing
            // proxy keeps its endpoint until Stop or a rebuild makes Start create a new one.
            mClientWCFEndPointName = endPoint;
        }

        /// <summary>
        /// Called before every service call; it rebuilds the proxy only when the channel is
        /// Faulted or lost its session, so a Closed or never-opened proxy is used as is.
        /// </summary>
        protected override void RestoreConnection()
        {
            if (mUserDataDAOClient?.State == CommunicationState.Faulted || SessionLost)
            {
                Ixmeren.TraceLib.Logger.LogError($"{nameof(EncoreUserDataClient)}: Connection is faulted, Restoring Connection...");
                // The old proxy is dropped without closing; the ClientChannel setter aborts its
                // channel when Start installs the new one.
                mUserDataDAOClient = null;
                Start();
            }
        }
        #endregion

        #region IUserDataClient Members

        public override void Start()
        {
            SecurityFailure = false;
            try
            {
                // Unlike the common client, the proxy is created only when null, but Open and
                // Subscribe run on every Start, including one reached from recovery after Stop has
                // cleared the proxy.
                if (mUserDataDAOClient == null)
                {
                    mUserDataDAOClient = new UserDataWCFClient(new InstanceContext(this), mClientWCFEndPointName);

                    // As in the common client, the address is swapped before Open.
                    if (mIpAddressOverride != string.Empty)
                    {
                        EncoreClientUtils.OverrideAddress(mUserDataDAOClient.Endpoint, mIpAddressOverride);
                    }
                }

                mUserDataDAOClient.Open();
                mUserDataDAOClient.Subscribe();

                // Setting a new channel hooks the Faulted handler and fires the connected event.
                ClientChannel = mUserDataDAOClient.InnerChannel;
            }
            catch (Exception ex)
            {
                Ixmeren.TraceLib.Logger.LogException("EncoreUserDataClient::Start", ex);
                // With AutoRecovery on, the failure goes to the retries and SecurityFailure stays
                // false; only with it off does a CommunicationException, which includes WCF's
                // security exceptions, mark the client.
                if (this.AutoRecovery)
                {
                    AttemptRecoveryAfterException();
                }
                else if (ex is CommunicationException)
                {
                    SecurityFailure = true;
                }
            }
        }

        public override void Stop()
        {
            try
            {
                // Same rule as the common client: only an Opened proxy is unsubscribed and closed,
                // others are dropped.
                if (mUserDataDAOClient != null && mUserDataDAOClient.State == CommunicationState.Opened)
                {
                    mUserDataDAOClient.Unsubscribe();
                    CloseProxy(mUserDataDAOClient);
                }
            }
            catch (FaultException ex)
            {
                TraceLogger.WriteLine(TraceLogger.Levels.Essential, ex.Message);
            }
            catch (Exception ex)
            {
                TraceLogger.WriteException("EncoreUserDataClient::Stop", ex);
            }

            mUserDataDAOClient = null;
            // Setting null makes the base setter unhook and abort the tracked channel.
            this.ClientChannel = null;
        }

        /// <summary>
        /// UTF-8 bytes hashed with SHA-256 and base64-encoded, giving a 44-character string; only
        /// this string, not the password, is kept in the auth cache.
        /// </summary>
        private static string HashPassword(string password)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }

        /// <summary>
        /// Returns true from the cache or from the service; error is filled only when the service
        /// is asked and stays empty on a cache hit.
        /// </summary>
        public bool AuthenticateUser(string userName, string password, out string error)
        {
            bool tempUser = false;
            bool retrieve = false;
            error = String.Empty;
            // Cache hit path: within 5 minutes a matching hash succeeds without a service call;
            // any other password is checked by the service.
            if (_authCache.ContainsKey(userName))
            {
                var authTuple = _authCache[userName];
                var timeStamp = authTuple.Item1;
                // The comparison is strict: for an entry stamped at time t, a call at t plus 4
                // minutes 59 seconds is served from the cache, one at exactly t plus 5 minutes
                // goes to the service.
                if ((timeStamp.AddMinutes(AUTH_CACHE_VALIDITY) > DateTime.UtcNow))
                { // within auth cache validity period
                    if (HashPassword(password) == _authCache[userName].passwordHash)
                    {
                        tempUser = true;
                    }
                    else
                    {
                        // A different password is not rejected here; the service decides, and if
                        // it fails the cached entry is left as it was.
                        retrieve = true;
                    }
                }
                else
                {
                    // not within validity period, so force re-authentication
                    retrieve = true;
                }
            }
            else
            {
                retrieve = true;
            }
            if (retrieve)
            {
                Ixmeren.TraceLib.Logger.LogEssential($"Authenticating {userName}");
                this.RestoreConnection();
                // RestoreConnection runs only on this path, so cache hits need no connection;
                // error is whatever the service sets.
                tempUser = mUserDataDAOClient.AuthenticateUser(out error, userName, password);
                if (tempUser)
                {
                    // Only a success writes the cache and refreshes the timestamp; cache hits
                    // never extend it, so the service rechecks a user at least once every five
                    // minutes of use.
                    _authCache[userName] = (DateTime.UtcNow, HashPassword(password));
                }
            }
            return tempUser;
        }

        public void DeleteUser(UserData udUser)
        {
            this.RestoreConnection();
            mUserDataDAOClient.DeleteUser(udUser);
        }

        public void SaveUser(UserData udUser)
        {
            this.RestoreConnection();
            mUserDataDAOClient.SaveUser(udUser);
        }

        public void SaveUserQuiet(UserData udUser)
        {
            this.RestoreConnection();
            mUserDataDAOClient.SaveUserQuiet(udUser);
        }

        public UserData GetUser(string strUsername)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetUser(strUsername);
        }

        public void DeleteGateway(EncoreClientGateway gateway)
        {
            this.RestoreConnection();
            mUserDataDAOClient.DeleteGateway(gateway);
        }

        public void SaveGateway(EncoreClientGateway gateway)
        {
            this.RestoreConnection();
            mUserDataDAOClient.SaveGateway(gateway);
        }

        public EncoreClientGateway GetGateway(string strGatewayName)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetGateway(strGatewayName);
        }

        public EncoreClientGateway GetGatewayByID(int IDEncoreClientGateway)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetGatewayByID(IDEncoreClientGateway);
        }
        public event EncoreUserDataEventHandler OnUserDataEvent;
        public event EncoreClientGatewayEventHandler OnGatewayEvent;
        public event PolicyEventHandler OnPolicyEvent;
        public event OutboundFilterEventHandler OnOutboundFilterEvent;

        public void OnGateway(EventTypeEnum eventType, EncoreClientGateway gateway)
        {
            // Update In Memory Representation Of Gateways
            if (m_GatewayList != null)
            {
                // Only a list already loaded is updated; an unloaded one is fetched fresh on the
                // first read of GatewayList.
                m_GatewayList.UpdateCollection(eventType, gateway);
            }
            // Shout
            if (OnGatewayEvent != null)
            {
                foreach (Delegate evMissedRegistrationsEvent in OnGatewayEvent.GetInvocationList())
                {
                    EncoreClientGatewayEventHandler handler = (EncoreClientGatewayEventHandler)evMissedRegistrationsEvent;
                    // A new args object is built per handler here, while the other callbacks share
                    // one; each handler runs asynchronously and the callback does not wait for it.
                    handler.BeginInvoke(this, new EncoreClientGatewayEventArgs(eventType, gateway), null, null);
                };
            }
        }

        /// <summary>
        /// Goes straight to the current proxy without RestoreConnection; exceptions reach the
        /// caller.
        /// </summary>
        public bool Subscribe()
        {
            return mUserDataDAOClient.Subscribe();
        }

        public bool Unsubscribe()
        {
            return mUserDataDAOClient.Unsubscribe();
        }

        public UserDataList GetUserList()
        {
            this.RestoreConnection();
            // Each call fetches the whole list from the service and wraps it in a new
            // UserDataList.
            return new UserDataList(mUserDataDAOClient.GetUserList());
        }

        public bool GetUserFromEmailAddress(string emailAddress, out UserData userData)
        {
            this.RestoreConnection();
            // The out value is cleared first and then set by the service call.
            userData = null;
            return mUserDataDAOClient.GetUserFromEmailAddress(out userData, emailAddress);
        }

        public bool GetUserPassword(string userName, out string password)
        {
            this.RestoreConnection();
            bool found = false;
            password = string.Empty;
            // Asks the service directly rather than DetermineUser's cache, so it sees the
            // service's current data; found is true only when a user came back.
            var user = mUserDataDAOClient.DetermineUser(userName);
            if (user != null)
            {
                password = user.Password;
                found = true;
            }
            return found;
        }

        public UserData GetUserByID(int IDUserData)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetUserByID(IDUserData);
        }

        public void OnUserData(EventTypeEnum eventType, UserData userData)
        {
            // The auth entry under the event's user name goes first, so the next AuthenticateUser
            // for that user asks the service whatever the event type.
            _authCache.TryRemove(userData.UserName, out var removed);
            // ConcurrentDictionary allows writes during enumeration, so entries are replaced
            // inside this loop; every key whose cached UserName matches is overwritten with the
            // event's data, even for a deletion, and any auth entry under that key is dropped as
            // well.
            foreach (var kv in _userDataCache)
            {
                if (kv.Value.UserName == userData.UserName)
                {
                    Ixmeren.TraceLib.Logger.LogEssential($"Updating cache of {kv.Key}");
                    _userDataCache[kv.Key] = userData;
                    _authCache.TryRemove(kv.Key, out var o);
                }
            }

            // Shout
            if (OnUserDataEvent != null)
            {
                var eventArgs = new EncoreUserDataEventArgs(eventType, userData);
                foreach (Delegate evMissedRegistrationsEvent in OnUserDataEvent.GetInvocationList())
                {
                    EncoreUserDataEventHandler handler = (EncoreUserDataEventHandler)evMissedRegistrationsEvent;
                    // Handlers are started with BeginInvoke and all share one args object.
                    handler.BeginInvoke(this, eventArgs, null, null);
                }
            }
        }


        public EncoreClientGatewayList GetGatewayList()
        {
            this.RestoreConnection();
            return new EncoreClientGatewayList(mUserDataDAOClient.GetGatewayList());
        }

        public UserDataList UserList
        {
            get
            {
                // Not cached: each read is a fresh service call, unlike GatewayList and
                // PolicyList.
                return this.GetUserList();
            }
        }

        public EncoreClientGatewayList GatewayList
        {
            get
            {
                if (m_GatewayList == null)
                {
                    // Loaded once on first read and kept current by OnGateway afterwards; a failed
                    // load throws and leaves the field null, so the next read tries again.
                    m_GatewayList = this.GetGatewayList();
                }
                return m_GatewayList;
            }
        }

        public EmailDataList GetEmailList()
        {
            this.RestoreConnection();
            return new EmailDataList(mUserDataDAOClient.GetEmailList());
        }

        public bool GatewayHasUsers(EncoreClientGateway gateway)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GatewayHasUsers(gateway);
        }

        #endregion

        #region IPolicyDAO Members

        public PolicyList PolicyList
        {
            get
            {
                if (m_PolicyList == null)
                {
                    // Same lazy load as GatewayList; OnPolicy keeps it current.
                    m_PolicyList = this.GetPolicyList();
                }
                return m_PolicyList;
            }
        }

        public void SavePolicy(Policy policy)
        {
            this.RestoreConnection();
            mUserDataDAOClient.SavePolicy(policy);
        }

        public void DeletePolicy(Policy policy)
        {
            this.RestoreConnection();
            mUserDataDAOClient.DeletePolicy(policy);
        }

        public Policy GetPolicy(int iIDPolicy)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetPolicy(iIDPolicy);
        }

        public Policy GetPolicyByName(string strPolicyName)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetPolicyByName(strPolicyName);
        }

        public PolicyList GetPolicyList()
        {
            this.RestoreConnection();
            return new PolicyList(mUserDataDAOClient.GetPolicyList());
        }

        public bool PolicyHasUsers(Policy policy)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.PolicyHasUsers(policy);
        }

        public void OnPolicy(EventTypeEnum eventType, Policy policy)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreUserDataClient::OnPolicy()"))
            {
                // Update In Memory Representation Of Policies
                if (m_PolicyList != null)
                {
                    // Only a loaded list is updated; an unloaded one is fetched fresh on first
                    // read.
                    m_PolicyList.UpdateCollection(eventType, policy);
                }
                // Shout
                if (OnPolicyEvent != null)
                {
                    var eventArgs = new PolicyEventArgs(eventType, policy);
                    foreach (Delegate evMissedRegistrationsEvent in OnPolicyEvent.GetInvocationList())
                    {
                        PolicyEventHandler handler = (PolicyEventHandler)evMissedRegistrationsEvent;
                        handler.BeginInvoke(this, eventArgs, null, null);
                    }
                }
            }

        }

        #endregion

        #region IOutboundFilterDAO Members

        public void SaveOutboundFilter(OutboundFilter outboundFilter)
        {
            this.RestoreConnection();
            mUserDataDAOClient.SaveOutboundFilter(outboundFilter);
        }

        public void DeleteOutboundFilter(OutboundFilter outboundFilter)
        {
            this.RestoreConnection();
            mUserDataDAOClient.DeleteOutboundFilter(outboundFilter);
        }

        public OutboundFilter GetOutboundFilter(int iIDOutboundFilter)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetOutboundFilter(iIDOutboundFilter);
        }

        public OutboundFilterList GetOutboundFilterList()
        {
            this.RestoreConnection();
            return new OutboundFilterList(mUserDataDAOClient.GetOutboundFilterList());
        }

        public OutboundFilter GetOutboundFilterByUniqueID(string strUniqueID)
        {
            Guid uniqueID;
            // A string that is not a Guid returns null with no service call.
            if (!Guid.TryParse(strUniqueID, out uniqueID))
            {
                return null;
            }
            // Searches the cached OutboundFilterList, loading it from the service on first use,
            // rather than asking the service for this ID.
            return this.OutboundFilterList.Find(outboundFilter => outboundFilter.UniqueID == uniqueID);
        }

        public void OnOutboundFilter(EventTypeEnum eventType, OutboundFilter outboundFilter)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreUserDataClient::OnOutboundFilter()"))
            {
                // Update In Memory Representation Of OutboundFilters
                if (m_OutboundFilterList != null)
                {
                    // Only a loaded list is updated, as for gateways and policies.
                    m_OutboundFilterList.UpdateCollection(eventType, outboundFilter);
                }
                // Shout
                if (OnOutboundFilterEvent != null)
                {
                    OutboundFilterEventArgs eventArgs = new OutboundFilterEventArgs(eventType, outboundFilter);

                    foreach (Delegate evMissedRegistrationsEvent in OnOutboundFilterEvent.GetInvocationList())
                    {
                        OutboundFilterEventHandler handler = (OutboundFilterEventHandler)evMissedRegistrationsEvent;
                        handler.BeginInvoke(this, eventArgs, null, null);
                    }
                }
            }

        }

        public bool OutboundFilterAddressAvailable(string strAddress)
        {
            using (TraceLogger.LogEntryExit(5, "EncoreUserDataClient::OutboundFilterAddressAvailable()", "{0}", strAddress))
            {
                this.RestoreConnection();
                return mUserDataDAOClient.OutboundFilterAddressAvailable(strAddress);
            }
        }

        public ClientDeliveryInstructions AreRecipientsAllowed(string strRecipients, int iSize)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.AreRecipientsAllowed(strRecipients, iSize);
        }

        public OutboundFilterList OutboundFilterList
        {
            get
            {
                if (m_OutboundFilterList == null)
                {
                    // Same lazy load as the other lists; OnOutboundFilter keeps it current.
                    m_OutboundFilterList = this.GetOutboundFilterList();
                }
                return m_OutboundFilterList;
            }
        }

        public Policy GetPolicyForSender(string strSender)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetPolicyForSender(strSender);
        }

        public bool IsEmailInUse(string strEmail)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.IsEmailInUse(strEmail);
        }

        public Policy GetPolicyByUniqueID(string uniqueID)
        {
            this.RestoreConnection();
            return mUserDataDAOClient.GetPolicyByUniqueID(uniqueID);
        }

        #endregion

        /// <summary>
        /// Entries never expire; they change only through OnUserData. An unknown user is not
        /// cached.
        /// </summary>
        public UserData DetermineUser(string user)
        {
            UserData usrData;
            // RestoreConnection runs only on a miss, so cached users are returned even while the
            // service is unreachable.
            if (_userDataCache.ContainsKey(user))
            {
                usrData = _userDataCache[user];
            }
            else
            {
                Ixmeren.TraceLib.Logger.LogEssential($"Caching {user}");
                this.RestoreConnection();
                usrData = mUserDataDAOClient.DetermineUser(user);
                // The service returns null for an unknown user; that is returned without caching,
                // so each lookup of that name reaches the service.
                if (usrData != null)
                {
                    _userDataCache[user] = usrData;
                }
            }
            return usrData;
        }
        public UserDataList GetUnEncryptedUserPasswordList()
        {
            this.RestoreConnection();
            // Each call goes to the service; the result is wrapped in a new UserDataList and not
            // cached.
            return new UserDataList(this.mUserDataDAOClient.GetUnEncryptedUserPasswordList());
        }
    }
}
