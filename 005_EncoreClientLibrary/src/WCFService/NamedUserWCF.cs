using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;
using System.Drawing.Imaging;
using EncoreUtils;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.DAO;

namespace EncoreClientLibrary.WCFService
{
    /// <summary>
    /// This is a WCF object - its methods are called from the Client side to interact with the device
    /// The object must be created in every process that talks to the device.  The event delegates also
    /// take place in the normal process so if events are to be processed then the process holding
    /// the object must be the main process - not a service.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class NamedUserWCF : INamedUserWCF, INamedUserOperations, INamedUserWCFCallback
    {
        /// <summary>
        /// Stays null if GetInstance returns null or throws; every operation then returns its
        /// default instead of failing.
        /// </summary>
        ClientNamedUserDAO namedUserDAO;
        /// <summary>
        /// Shared by every client because the service is a single instance; access is locked on the
        /// list itself, so concurrent Subscribe, Unsubscribe and event dispatch do not race on it.
        /// </summary>
        private List<INamedUserWCFCallback> namedUserClients = new List<INamedUserWCFCallback>();
        /// <summary>
        /// constructor
        /// </summary>
        public NamedUserWCF()
        {
            try
            {
                this.namedUserDAO = ClientNamedUserDAO.GetInstance();
                if (this.namedUserDAO != null)
                {
                    // The handler stays attached for the lifetime of the DAO, so this service
                    // instance is never released while the DAO lives.
                    this.namedUserDAO.OnNamedUserEvent += new ClientNamedUser.EncoreClientNamedUserEventHandler(namedUserDAO_OnNamedUserEvent);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("NamedUserWCF::NamedUserWCF", ex);
            }
        }


        // This is called when the Named User event is raised by the DAO object 
        // 
        void namedUserDAO_OnNamedUserEvent(object sender, EncoreClientLibrary.Types.ClientNamedUser.EncoreClientNamedUserEventArgs e)
        {
            OnNamedUser(e.EventType, e.EventObject);
        }

        /*
         * IFNamedUserWCFCallback INTERFACE
         */
        #region INamedUserWCFCallback


        // Used to make sure the subscriber is still in the open state, if it
        // isn't then forwarding the event would fail
        public void OnNamedUser(EventTypeEnum eventType, ClientNamedUser namedUser)
        {
            // Dead channels are pruned before iterating so the loop does not try to call closed
            // clients; the state check below still guards channels that close meanwhile.
            List<INamedUserWCFCallback> subscribers = namedUserClients.LiveSubscribers();
            foreach (INamedUserWCFCallback subscriber in subscribers)
            {
                try
                {
                    // Each subscriber has its own try block so one faulted client cannot stop
                    // delivery to the others.
                    if (((ICommunicationObject)subscriber).State == CommunicationState.Opened)
                    {
                        subscriber.OnNamedUser(eventType, namedUser);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException("NamedUserWCF::OnNamedUser", ex);
                }
            }
        }

        #endregion //INamedUserWCFCallback


        /*
         * INamedUserWCF INTERFACE
         */
        #region INamedUserWCF

        // Set up a client so that it is able to receive the events
        public bool Subscribe()
        {
            bool bRet = true;
            try
            {
                lock (namedUserClients)
                {
                    WCFHelpers.CleanupDeadSubscribers(namedUserClients);
                    // Create a callback channel so that this instance can be called when the
                    // state and the raised event conditions are met.
                    INamedUserWCFCallback callback = OperationContext.Current.GetCallbackChannel<INamedUserWCFCallback>();
                    // Subscribing twice from the same channel leaves a single entry, so the client
                    // gets each event only once.
                    if (!namedUserClients.Contains(callback))
                    {
                        namedUserClients.Add(callback);
                    }
                }
            }
            catch
            {
                // Any failure, including a missing operation context, is swallowed and reported
                // only as false, without logging.
                bRet = false;
            }
            return bRet;
        }

        // Remove the client so that it no longer receives events
        public bool Unsubscribe()
        {
            bool bRet = true;
            try
            {
                lock (namedUserClients)
                {
                    WCFHelpers.CleanupDeadSubscribers(namedUserClients);
                    INamedUserWCFCallback callback = OperationContext.Current.GetCallbackChannel<INamedUserWCFCallback>();
                    // Unsubscribing a channel that never subscribed is not an error and still returns
                    // true.
                    if (namedUserClients.Contains(callback))
                    {
                        namedUserClients.Remove(callback);
                    }
                }
            }
            catch
            {
                bRet = false;
            }
            return bRet;
        }

        // 'Get' function to get the whole namedUser list from the datastore.
        public List<ClientNamedUser> GetNamedUsersList()
        {
            List<ClientNamedUser> namedUserList = new List<ClientNamedUser>();
            if (this.namedUserDAO != null)
            {
                // Copies the DAO result into a new list, so a missing DAO yields an empty list
                // rather than null.
                namedUserList.AddRange(this.namedUserDAO.GetNamedUsersList());
            }
            return namedUserList;
        }

        // 'Assign' function to assign a namedUser with its email addresses,
        // assignments and the onboard users assigned to it
        public bool AssignNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUsers)
        {
            bool bRet = false;
            if (this.namedUserDAO != null)
            {
                bRet = this.namedUserDAO.AssignNamedUser(namedUser, namedUserEmails, namedUserAssignments, assignedOnboardUsers);
            }
            // Returns false both when the DAO is missing and when the DAO reports failure, so
            // callers cannot tell the two apart.
            return bRet;
        }

        // Unassign a namedUser
        public bool UnassignNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments)
        {
            bool bRet = false;
            if (this.namedUserDAO != null)
            {
                bRet = this.namedUserDAO.UnassignNamedUser(namedUser, namedUserEmails, namedUserAssignments);
            }
            return bRet;
        }

        // Update an existing namedUser
        public bool UpdateNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUsers)
        {
            bool bRet = false;
            if (this.namedUserDAO != null)
            {
                bRet = this.namedUserDAO.UpdateNamedUser(namedUser, namedUserEmails, namedUserAssignments, assignedOnboardUsers);
            }
            return bRet;
        }

        // Email & password check.  Will return true if email / password match an 
        // entry in the database
        public bool AuthenticateNamedUser(string email, string password, out string error)
        {
            bool bRet = false;
            // error is empty when the DAO is missing, so a false result with no message may mean
            // there is no DAO.
            error = string.Empty;

            if (this.namedUserDAO != null)
            {
                bRet = this.namedUserDAO.AuthenticateNamedUser(email, password, out error);
            }
            return bRet;
        }

        // Get NamedUser from email address
        public bool GetNamedUserFromEmailAddress(string email, out ClientNamedUser namedUser)
        {
            namedUser = null;
            bool bRet = false;

            if (this.namedUserDAO != null)
            {
                bRet = this.namedUserDAO.GetNamedUserFromEmailAddress(email, out namedUser);
            }
            return bRet;
        }

        // Get a namedUser based on the namedUsername
        public bool GetNamedUser(string username, out ClientNamedUser namedUser)
        {
            namedUser = null;
            bool bRet = false;

            if (this.namedUserDAO != null)
            {
                bRet = this.namedUserDAO.GetNamedUser(username, out namedUser);
            }
            return bRet;
        }

        // Get a namedUser based on its ID
        public ClientNamedUser GetNamedUserByID(int IDNamedUser)
        {
            // Without a DAO a new default ClientNamedUser is returned, not null, so callers cannot
            // use null to detect a missing user here.
            ClientNamedUser namedUser = new ClientNamedUser();
            if (this.namedUserDAO != null)
            {
                namedUser = this.namedUserDAO.GetNamedUserByID(IDNamedUser);
            }
            return namedUser;
        }

        // Get a namedUser based on its unique ID
        public ClientNamedUser GetNamedUserByUniqueID(string uniqueID)
        {
            ClientNamedUser namedUser = new ClientNamedUser();
            if (this.namedUserDAO != null)
            {
                namedUser = this.namedUserDAO.GetNamedUserByUniqueID(uniqueID);
            }
            return namedUser;
        }

        // Get the email addresses of a namedUser based on its unique ID
        public List<string> GetNamedUserEmails(string uniqueID)
        {
            List<string> namedUserEmails = new List<string>();
            if (this.namedUserDAO != null)
            {
                // Returns whatever the DAO gives, which replaces the empty default list; a null
                // from the DAO reaches the caller.
                namedUserEmails = this.namedUserDAO.GetNamedUserEmails(uniqueID);
            }
            return namedUserEmails;
        }

        // CreateNamedUserEmailRoundCubeIdentity
        public void CreateNamedUserEmailRoundCubeIdentity(string email, ClientNamedUser namedUser, List<UserData> assignedOnboardUsers, List<string> namedUserEmails)
        {
            if (this.namedUserDAO != null)
            {
                this.namedUserDAO.CreateNamedUserEmailRoundCubeIdentity(email, namedUser, assignedOnboardUsers, namedUserEmails);
            }
        }

        // Delete a NamedUserEmail from roundcube 
        public void DeleteNamedUserEmailFromRoundCube(string email)
        {
            if (this.namedUserDAO != null)
            {
                this.namedUserDAO.DeleteNamedUserEmailFromRoundCube(email);
            }
        }

        // Get the namedUser Assignments based on the unique ID
        public List<ClientNamedUserAssignment> GetNamedUserAssignments(string uniqueID)
        {
            List<ClientNamedUserAssignment> namedUserAssignments = new List<ClientNamedUserAssignment>();
            if (this.namedUserDAO != null)
            {
                // Returns the DAO's list as is, so a null from the DAO replaces the empty default.
                namedUserAssignments = this.namedUserDAO.GetNamedUserAssignments(uniqueID);
            }
            return namedUserAssignments;
        }
        #endregion //INamedUserWCF

    }
}
