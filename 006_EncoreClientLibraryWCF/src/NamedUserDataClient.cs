/*
 * Exposes named-user lookups, assignment changes, authentication and mail-identity operations by
 * forwarding them to a duplex WCF named-user service. It also relays named-user changes pushed by
 * the service to OnNamedUserEvent subscribers. A single instance comes from GetInstance. Start
 * builds, opens and subscribes the proxy with this object as the callback target, and Stop closes
 * or aborts it. Each operation calls RestoreConnection before using the proxy. The lookups and
 * mail-identity calls log service errors and return a default. Assign, unassign, update and
 * authenticate have no catch, so every exception from them reaches the caller.
 */
using Ixmeren.TraceLib;
using System;
using System.ServiceModel;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using System.Collections.Generic;
using System.Linq;
using EncoreClientLibraryWCF.NamedUserWCFClient;

namespace EncoreClientLibraryWCF
{
    /// <summary>
    /// Callbacks are not marshalled to a synchronization context, and Reentrant lets a named-user
    /// callback arrive while this instance is waiting on its own outgoing call.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Reentrant)]
    public class NamedUserDataClient : EncoreBaseClient, INamedUserDAO, INamedUserOperations, NamedUserWCFClient.INamedUserWCFCallback
    {
        /// <summary>
        /// Holds the one shared client. Only the endpoint name from the first successful
        /// GetInstance call is used, unless OverrideEndPoint changes it later.
        /// </summary>
        static NamedUserDataClient s_namedUserDataClient = null;

        NamedUserWCFClient.NamedUserWCFClient _namedUserDAOClient;

        public static NamedUserDataClient GetInstance(string strEndpoint)
        {
            try
            {
                if (s_namedUserDataClient == null)
                {
                    s_namedUserDataClient = new NamedUserDataClient(strEndpoint);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("NamedUserDataClient::GetInstance", ex);
                // The exception is logged and rethrown with the field still null, so a later
                // GetInstance call attempts construction again.
                throw ex;
            }
            return s_namedUserDataClient;
        }

        private NamedUserDataClient(string clientWCFEndPointName) : base(clientWCFEndPointName)
        {
            
        }

        protected override void RestoreConnection()
        {
            // Only a Faulted proxy or a lost session is rebuilt; a proxy that was never started stays null, and the
            // methods below without a null check then throw NullReferenceException.
            if (_namedUserDAOClient?.State == CommunicationState.Faulted || SessionLost)
            {
                Logger.LogError("NamedUserDataClient: Connection is faulted, Restoring Connection...");
                // Nulling first makes Start build a new proxy instead of keeping one that still
                // reports Opened after a lost session. The old proxy is then not aborted.
                _namedUserDAOClient = null;
                Start();
            }
        }

        public override void Start()
        {
            try
            {
                // Any state other than Opened goes through Stop, which aborts the proxy and nulls
                // the field so the next block replaces it. An Opened proxy leaves Start with
                // nothing to do.
                if (_namedUserDAOClient != null && _namedUserDAOClient.State != CommunicationState.Opened)
                {
                    Stop();
                }

                if (_namedUserDAOClient == null)
                {
                    // The InstanceContext around this object makes service callbacks land in
                    // OnNamedUser. The endpoint name read here is the one OverrideEndPoint may
                    // have changed.
                    _namedUserDAOClient = new NamedUserWCFClient.NamedUserWCFClient(new InstanceContext(this), mClientWCFEndPointName);

                    // Applied before Open, because the endpoint address cannot change after the
                    // channel opens.
                    if (mIpAddressOverride != string.Empty)
                    {
                        EncoreClientUtils.OverrideAddress(_namedUserDAOClient.Endpoint, mIpAddressOverride);
                    }

                    _namedUserDAOClient.Open();

                    // Subscribe is sent after Open succeeds, and ClientChannel is set only when
                    // both have worked.
                    _namedUserDAOClient.Subscribe();

                    ClientChannel = _namedUserDAOClient.InnerChannel;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("NamedUserDataClient::Start", ex);

                // AutoRecovery keeps the exception away from the caller and hands it to the
                // recovery routine. Otherwise Stop clears the half-built proxy and the exception
                // is rethrown.
                if (AutoRecovery)
                {
                    AttemptRecoveryAfterException();
                }
                else
                {
                    Stop();

                    throw ex;
                }
            }
        }

        public override void Stop()
        {
            try
            {
                if (_namedUserDAOClient != null)
                {
                    // Only an Opened proxy can unsubscribe and close gracefully. Other states are
                    // aborted without contacting the service.
                    if (_namedUserDAOClient.State == CommunicationState.Opened)
                    {
                        _namedUserDAOClient.Unsubscribe();

                        CloseProxy(_namedUserDAOClient);
                    }
                    else
                    {
                        _namedUserDAOClient.Abort();
                    }
                }
            }
            catch (FaultException ex)
            {
                // Both catches only log, so Stop never throws from closing, and the fields below
                // are reset in every case.
                Logger.LogException("NamedUserDataClient::Stop", ex);
            }
            catch (Exception ex)
            {
                Logger.LogException("NamedUserDataClient::Stop", ex);
            }

            _namedUserDAOClient = null;

            ClientChannel = null;
        }

        public event ClientNamedUser.EncoreClientNamedUserEventHandler OnNamedUserEvent;

        public void OnNamedUser(EventTypeEnum eventType, ClientNamedUser namedUser)
        {
            // One args object is shared by every handler, and each handler runs asynchronously on
            // the thread pool. With no try block here, a failure to start an invocation propagates
            // into the callback dispatch.
            if (OnNamedUserEvent != null)
            {
                ClientNamedUser.EncoreClientNamedUserEventArgs args = new ClientNamedUser.EncoreClientNamedUserEventArgs(eventType, namedUser);
                foreach (ClientNamedUser.EncoreClientNamedUserEventHandler handler in OnNamedUserEvent.GetInvocationList())
                    handler.BeginInvoke(this,  args, null, null);
            }
        }

        public void OverrideEndPoint(string endPoint)
        {
            // Only the stored name changes. An open proxy keeps its current endpoint until Stop
            // and Start, or a rebuild, create a new one.
            mClientWCFEndPointName = endPoint;
        }

        public bool AssignNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUsers)
        {
            RestoreConnection();

            // Each list is converted with ToArray before the call, so a null list throws before
            // anything is sent. Service errors are not caught and reach the caller.
            return _namedUserDAOClient.AssignNamedUser(namedUser, namedUserEmails.ToArray(), namedUserAssignments.ToArray(), assignedOnboardUsers.ToArray());
        }

        public bool UnassignNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments)
        {
            RestoreConnection();

            return _namedUserDAOClient.UnassignNamedUser(namedUser, namedUserEmails.ToArray(), namedUserAssignments.ToArray());
        }

        public bool UpdateNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUsers)
        {
            RestoreConnection();

            return _namedUserDAOClient.UpdateNamedUser(namedUser, namedUserEmails.ToArray(), namedUserAssignments.ToArray(), assignedOnboardUsers.ToArray());
        }

        /// <summary>
        /// No catch here: connection and service errors reach the caller, and error is set only
        /// when the call returns.
        /// </summary>
        public bool AuthenticateNamedUser(string email, string password, out string error)
        {
            RestoreConnection();

            return _namedUserDAOClient.AuthenticateNamedUser(email, password, out error);
        }

        public List<ClientNamedUser> GetNamedUsersList()
        {
            List<ClientNamedUser> namedUsers = new List<ClientNamedUser>();
            // RestoreConnection sits outside the try, so an exception rethrown by Start reaches
            // the caller. Only the service call itself is logged and turned into an empty list.
            RestoreConnection();
            try
            {
                namedUsers.AddRange(_namedUserDAOClient.GetNamedUsersList());
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::GetNamedUsersList()", ex);
            }

            return namedUsers;
        }

        public bool GetNamedUserFromEmailAddress(string email, out ClientNamedUser namedUser)
        {
            // The out parameter is set to null first, so a failed call returns false with
            // namedUser null.
            namedUser = null;
            bool namedUserFound = false;
            RestoreConnection();
            try
            {
                namedUserFound = _namedUserDAOClient.GetNamedUserFromEmailAddress(email, out namedUser);
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::GetNamedUserFromEmailAddress()", ex);
            }

            return namedUserFound;
        }

        public bool GetNamedUser(string username, out ClientNamedUser namedUser)
        {
            namedUser = null;
            bool namedUserFound = false;
            RestoreConnection();
            try
            {
                namedUserFound = _namedUserDAOClient.GetNamedUser(username, out namedUser);
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::GetNamedUser()", ex);
            }

            return namedUserFound;
        }

        public ClientNamedUser GetNamedUserByID(int IDNamedUser)
        {
            // The placeholder is returned only when the call throws. On success the service's
            // result replaces it, whatever that result is.
            ClientNamedUser namedUser = new ClientNamedUser();
            RestoreConnection();
            try
            {
                namedUser = _namedUserDAOClient.GetNamedUserByID(IDNamedUser);
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::GetNamedUserByID()", ex);
            }

            return namedUser;
        }

        public ClientNamedUser GetNamedUserByUniqueID(string uniqueID)
        {
            ClientNamedUser namedUser = new ClientNamedUser();
            RestoreConnection();
            try
            {
                namedUser = _namedUserDAOClient.GetNamedUserByUniqueID(uniqueID);
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::GetNamedUserByUniqueID()", ex);
            }

            return namedUser;
        }

        public List<string> GetNamedUserEmails(string uniqueID)
        {
            List<string> emails = new List<string>();
            RestoreConnection();
            try
            {
                // A failed call, including a null array that makes ToList throw, leaves the empty
                // list created above as the result.
                emails = _namedUserDAOClient.GetNamedUserEmails(uniqueID).ToList();
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::GetNamedUserEmails()", ex);
            }

            return emails;
        }

        public void CreateNamedUserEmailRoundCubeIdentity(string email, ClientNamedUser namedUser, List<UserData> assignedOnboardUsers, List<string> namedUserEmails)
        {
            RestoreConnection();
            try
            {
                // The two lists are copied to arrays inside the try, so a null list is logged like
                // a service error, and the caller gets no sign of either.
                _namedUserDAOClient.CreateNamedUserEmailRoundCubeIdentity(email, namedUser, assignedOnboardUsers.ToArray(), namedUserEmails.ToArray());
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::CreateNamedUserEmailRoundCubeIdentity()", ex);
            }
        }

        public void DeleteNamedUserEmailFromRoundCube(string email)
        {
            RestoreConnection();
            try
            {
                // Errors are only logged, so the caller cannot tell whether the removal happened.
                _namedUserDAOClient.DeleteNamedUserEmailFromRoundCube(email);
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::DeleteNamedUserEmailFromRoundCube()", ex);
            }        
        }

        public List<ClientNamedUserAssignment> GetNamedUserAssignments(string uniqueID)
        {
            List<ClientNamedUserAssignment> lAssignments = new List<ClientNamedUserAssignment>();

            RestoreConnection();
            try
            {
                // On any exception the pre-built empty list is returned, so an empty result may
                // also mean the call failed.
                lAssignments = _namedUserDAOClient.GetNamedUserAssignments(uniqueID).ToList();
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreNamedUserDataClient::GetNamedUserAssignments()", ex);
            }

            return lAssignments;
        }
    }
}
