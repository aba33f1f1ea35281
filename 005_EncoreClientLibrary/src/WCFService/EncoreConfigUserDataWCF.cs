/*
 * Exposes the client user, gateway, policy and outbound-filter store as a single-instance WCF
 * service, and relays that store's change events to subscribed duplex clients. The constructor
 * takes the shared ClientUserDataDAO instance and hooks its four events. Each handler passes the
 * event type and object to the matching On... method, which calls the same method on the
 * subscribers' open callback channels. Clients join mUserDataCallBackClients through Subscribe and
 * leave through Unsubscribe; that list is the only state shared between request calls and event
 * broadcasts. Request methods call straight into the DAO, and the single-item save, delete and get
 * methods for users and gateways turn DAO exceptions into typed faults.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientLibrary.WCFService
{
    /// <summary>
    /// InstanceContextMode.Single makes WCF use one object of this class for every client and call.
    /// The DAO event hookup in the constructor therefore happens once, and the callback list is
    /// shared by all sessions, which is why Subscribe and Unsubscribe lock on the list itself.
    /// </summary>
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public class EncoreConfigUserDataWCF : IUserDataWCF, IUserDataWCFCallback
    {
        /// <summary>
        /// Shared DAO from ClientUserDataDAO.GetInstance. It stays null if that call throws or
        /// returns null, and no events are hooked in that case.
        /// </summary>
        private ClientUserDataDAO mUserDataDAO;
        /// <summary>
        /// Callback channels of subscribed clients. Subscribe adds to it, Unsubscribe removes from
        /// it, and OnOutboundFilter drops entries whose channel is not open or whose call throws.
        /// </summary>
        private List<IUserDataWCFCallback> mUserDataCallBackClients;

        public EncoreConfigUserDataWCF()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreConfigUserDataWCF::EncoreConfigUserDataWCF()"))
            {
                try
                {
                    mUserDataDAO = ClientUserDataDAO.GetInstance();
                    // Handlers are attached only when an instance came back. Each one forwards one
                    // kind of DAO change to the broadcast method for that kind of object.
                    if (mUserDataDAO != null)
                    {
                        mUserDataDAO.OnGatewayEvent += new EncoreClientGatewayEventHandler(mUserDataDAO_OnGatewayEvent);
                        mUserDataDAO.OnUserDataEvent += new EncoreUserDataEventHandler(mUserDataDAO_OnUserDataEvent);
                        mUserDataDAO.OnPolicyEvent += new PolicyEventHandler(mUserDataDAO_OnPolicyEvent);
                        mUserDataDAO.OnOutboundFilterEvent += new OutboundFilterEventHandler(mUserDataDAO_OnOutboundFilterEvent);
                    }
                }
                catch (Exception e)
                {
                    // A failure here is only logged, so the service object is still created and
                    // the subscriber list below is still set up.
                    TraceLogger.WriteException("EncoreConfigUserDataWCF::EncoreConfigUserDataWCF", e);
                }
                // Created after the try block, so the subscriber list exists even when obtaining
                // the DAO or hooking its events throws.
                mUserDataCallBackClients = new List<IUserDataWCFCallback>();
            }
        }

        /// <summary>
        /// Unpacks the event arguments and fans the outbound-filter change out to subscribers; the
        /// three handlers below do the same for user data, gateways and policies.
        /// </summary>
        private void mUserDataDAO_OnOutboundFilterEvent(object sender, OutboundFilterEventArgs e)
        {
            OnOutboundFilter(e.EventType, e.EventObject);
        }

        private void mUserDataDAO_OnUserDataEvent(object sender, EncoreUserDataEventArgs e)
        {
            OnUserData(e.EventType, e.EventObject);
        }

        private void mUserDataDAO_OnGatewayEvent(object sender, EncoreClientGatewayEventArgs e)
        {
            OnGateway(e.EventType, e.EventObject);
        }

        private void mUserDataDAO_OnPolicyEvent(object sender, PolicyEventArgs e)
        {
            OnPolicy(e.EventType, e.EventObject);
        }

        #region IUserDataWCF Members

        /// <summary>
        /// Returns the DAO's result with the error text in the out parameter. Exceptions here are
        /// not converted to WCFExceptionMsg faults, unlike in the user and gateway methods that
        /// follow.
        /// </summary>
        public bool AuthenticateUser(string userName, string password, out string error)
        {
            return mUserDataDAO.AuthenticateUser(userName, password, out error);
        }

        /// <summary>
        /// Any DAO exception is rethrown as a FaultException&lt;WCFExceptionMsg&gt; whose reason
        /// repeats the exception message and whose fault code is Sender. A WCF client can therefore
        /// catch it as a typed fault. Only the message text travels; the original exception type
        /// and stack trace are not put into the fault. The save and get methods below repeat this
        /// wrapping.
        /// </summary>
        public void DeleteUser(UserData udUser)
        {
            try
            {
                mUserDataDAO.DeleteUser(udUser);
            }
            catch (Exception e)
            {
                WCFExceptionMsg msg = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
            }
        }

        public void SaveUser(UserData udUser)
        {
            try
            {
                mUserDataDAO.SaveUser(udUser);
            }
            catch (Exception e)
            {
                WCFExceptionMsg msg = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
            }
        }

        public void SaveUserQuiet(UserData udUser)
        {
            try
            {
                mUserDataDAO.SaveUserQuiet(udUser);
            }
            catch (Exception e)
            {
                WCFExceptionMsg msg = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// The DAO's result is returned unchanged; only a thrown exception becomes a fault.
        /// </summary>
        public UserData GetUser(string strUsername)
        {
            UserData udUser = null;
            try
            {
                udUser = mUserDataDAO.GetUser(strUsername);
            }
            catch (Exception e)
            {
                WCFExceptionMsg msg = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
            }
            return udUser;
        }

        public void DeleteGateway(EncoreClientGateway gateway)
        {
            try
            {
                mUserDataDAO.DeleteGateway(gateway);
            }
            catch (Exception e)
            {
                WCFExceptionMsg msg = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
            }
        }

        public void SaveGateway(EncoreClientGateway gateway)
        {
            try
            {
                mUserDataDAO.SaveGateway(gateway);
            }
            catch (Exception e)
            {
                WCFExceptionMsg msg = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
            }
        }

        public EncoreClientGateway GetGateway(string strGatewayName)
        {
            EncoreClientGateway gateway = null;
            try
            {
                gateway = mUserDataDAO.GetGateway(strGatewayName);
            }
            catch (Exception e)
            {
                WCFExceptionMsg msg = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
            }
            return gateway;
        }

        /// <summary>
        /// Same fault wrapping as GetGateway, but the lookup uses the numeric gateway ID rather
        /// than the name.
        /// </summary>
        public EncoreClientGateway GetGatewayByID(int IDEncoreClientGateway)
        {
            EncoreClientGateway gateway = null;
            try
            {
                gateway = mUserDataDAO.GetGatewayByID(IDEncoreClientGateway);
            }
            catch (Exception e)
            {
                WCFExceptionMsg msg = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(msg, new FaultReason(msg.ErrorMsg), new FaultCode("Sender"));
            }
            return gateway;
        }

        /// <summary>
        /// Must run as a service operation in a duplex session, because OperationContext.Current
        /// supplies the caller's callback channel; outside a call, Current is null. Returns true
        /// both when the channel is newly added and when it was already present. Any exception,
        /// including that null case, is swallowed without logging and gives false.
        /// </summary>
        public bool Subscribe()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreConfigUserDataWCF::Subscribe()"))
            {
                try
                {
                    lock (mUserDataCallBackClients)
                    {
                        // Runs inside the same lock as the duplicate check and the add, so pruning
                        // and adding act on one consistent list.
                        WCFHelpers.CleanupDeadSubscribers<IUserDataWCFCallback>(mUserDataCallBackClients);
                        IUserDataWCFCallback callBack = OperationContext.Current.GetCallbackChannel<IUserDataWCFCallback>();
                        // Contains relies on the channel's equality, so a client that subscribes
                        // twice on the same channel is stored once.
                        if (!mUserDataCallBackClients.Contains(callBack))
                        {
                            mUserDataCallBackClients.Add(callBack);
                        }
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns true even when the caller was not subscribed; only an exception, which is
        /// swallowed, yields false.
        /// </summary>
        public bool Unsubscribe()
        {
            using (TraceLogger.LogEntryExit(5, "EncoreConfigUserDataWCF::Unsubscribe()"))
            {
                try
                {
                    lock (mUserDataCallBackClients)
                    {
                        WCFHelpers.CleanupDeadSubscribers<IUserDataWCFCallback>(mUserDataCallBackClients);
                        IUserDataWCFCallback callBack = OperationContext.Current.GetCallbackChannel<IUserDataWCFCallback>();
                        if (mUserDataCallBackClients.Contains(callBack))
                        {
                            mUserDataCallBackClients.Remove(callBack);
                        }
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Broadcasts a gateway change to the list that LiveSubscribers returns, calling only
        /// channels whose state is Opened. An exception from one callback is logged and the loop
        /// moves on, so one failing client does not stop delivery to the rest. Unlike
        /// OnOutboundFilter, this method itself does not remove closed or failing channels from the
        /// field.
        /// </summary>
        public void OnGateway(EventTypeEnum eventType, EncoreClientGateway gateway)
        {
            // clean up dead subscribers
            List<IUserDataWCFCallback> subscribers = mUserDataCallBackClients.LiveSubscribers();

            foreach (IUserDataWCFCallback callBack in subscribers)
            {
                try
                {
                    if (((ICommunicationObject)callBack).State == CommunicationState.Opened)
                    {
                        callBack.OnGateway(eventType, gateway);
                    }
                }
                catch (Exception e)
                {
                    Ixmeren.TraceLib.Logger.LogException("EncoreConfigUserDataWCF::OnGateway", e);
                }
            }	// foreach callBack client
        }

        /// <summary>
        /// Same fan-out as OnGateway, for user records: channels that are not Opened are passed
        /// over, and callback exceptions are logged rather than rethrown.
        /// </summary>
        public void OnUserData(EventTypeEnum eventType, UserData userData)
        {
            // clean up dead subscribers
            List<IUserDataWCFCallback> subscribers = mUserDataCallBackClients.LiveSubscribers();

            foreach (IUserDataWCFCallback callBack in subscribers)
            {
                try
                {
                    if (((ICommunicationObject)callBack).State == CommunicationState.Opened)
                    {
                        callBack.OnUserData(eventType, userData);
                    }
                }
                catch (Exception e)
                {
                    Ixmeren.TraceLib.Logger.LogException("EncoreConfigUserDataWCF::OnUserData", e);
                }
            }	// foreach callBack client
        }

        /// <summary>
        /// This getter and the pass-throughs that follow add no fault wrapping, so an exception
        /// from the DAO is not turned into a WCFExceptionMsg fault.
        /// </summary>
        public UserDataList GetUserList()
        {
            return mUserDataDAO.GetUserList();
        }

        public EncoreClientGatewayList GetGatewayList()
        {
            return mUserDataDAO.GetGatewayList();
        }

        public EmailDataList GetEmailList()
        {
            return mUserDataDAO.GetEmailList();
        }

        public bool GatewayHasUsers(EncoreClientGateway gateway)
        {
            return mUserDataDAO.GatewayHasUsers(gateway);
        }

        public void SavePolicy(Policy policy)
        {
            mUserDataDAO.SavePolicy(policy);
        }

        public void DeletePolicy(Policy policy)
        {
            mUserDataDAO.DeletePolicy(policy);
        }

        public Policy GetPolicy(int iIDPolicy)
        {
            return mUserDataDAO.GetPolicy(iIDPolicy);
        }

        public Policy GetPolicyByUniqueID(string uniqueID)
        {
            return mUserDataDAO.GetPolicyByUniqueID(uniqueID);
        }

        public Policy GetPolicyByName(string strPolicyName)
        {
            return mUserDataDAO.GetPolicyByName(strPolicyName);
        }

        public PolicyList GetPolicyList()
        {
            return mUserDataDAO.GetPolicyList();
        }

        public bool PolicyHasUsers(Policy policy)
        {
            return mUserDataDAO.PolicyHasUsers(policy);
        }

        /// <summary>
        /// Policy counterpart of OnGateway, with the same handling: channels that are not Opened
        /// are skipped, and each callback error is logged before the loop continues.
        /// </summary>
        public void OnPolicy(EventTypeEnum eventType, Policy policy)
        {
            // clean up dead subscribers
            List<IUserDataWCFCallback> subscribers = mUserDataCallBackClients.LiveSubscribers();

            foreach (IUserDataWCFCallback callBack in subscribers)
            {
                try
                {
                    if (((ICommunicationObject)callBack).State == CommunicationState.Opened)
                    {
                        callBack.OnPolicy(eventType, policy);
                    }
                }
                catch (Exception e)
                {
                    Ixmeren.TraceLib.Logger.LogException("EncoreConfigUserDataWCF::OnPolicy", e);
                }
            }	// foreach callBack client
        }

        public void SaveOutboundFilter(OutboundFilter outboundFilter)
        {
            mUserDataDAO.SaveOutboundFilter(outboundFilter);
        }

        public void DeleteOutboundFilter(OutboundFilter outboundFilter)
        {
            mUserDataDAO.DeleteOutboundFilter(outboundFilter);
        }

        public OutboundFilter GetOutboundFilter(int iIDOutboundFilter)
        {
            return mUserDataDAO.GetOutboundFilter(iIDOutboundFilter);
        }

        public OutboundFilterList GetOutboundFilterList()
        {
            return mUserDataDAO.GetOutboundFilterList();
        }

        /// <summary>
        /// Walks the shared field by index rather than a subscriber list from LiveSubscribers, so
        /// it can drop entries in place. The index advances only after a successful call, and after
        /// RemoveAt the next entry slides into the same slot. Example with [A, B, C] where B is
        /// closed: A is notified and index becomes 1; B is removed, so C is now at 1; C is
        /// notified, index becomes 2, and the loop ends because Count is 2.
        /// </summary>
        public void OnOutboundFilter(EventTypeEnum eventType, OutboundFilter outboundFilter)
        {
            int index = 0;
            while (index < mUserDataCallBackClients.Count)
            {
                IUserDataWCFCallback callBack = mUserDataCallBackClients[index];
                try
                {
                    if (((ICommunicationObject)callBack).State == CommunicationState.Opened)
                    {
                        callBack.OnOutboundFilter(eventType, outboundFilter);
                        index++;
                    }
                    else
                    {
                        // By index: under Mono a callback proxy never equals itself, so Remove(callBack) finds nothing.
                        mUserDataCallBackClients.RemoveAt(index);
                        TraceLogger.WriteLine(5, "Removing dead subscriber");
                    }
                }
                catch (Exception e)
                {
                    // A callback that throws is logged and then removed. Not incrementing the
                    // index keeps the loop from skipping the entry that moves into this slot.
                    TraceLogger.WriteException("EncoreConfigUserDataWCF::OnOutboundFilter", e);
                    mUserDataCallBackClients.RemoveAt(index);
                }
            }
        }

        public bool OutboundFilterAddressAvailable(string strEmail)
        {
            return mUserDataDAO.OutboundFilterAddressAvailable(strEmail);
        }

        public ClientDeliveryInstructions AreRecipientsAllowed(string strRecipients, int iSize)
        {
            return mUserDataDAO.AreRecipientsAllowed(strRecipients, iSize);
        }

        public Policy GetPolicyForSender(string strSender)
        {
            return mUserDataDAO.GetPolicyForSender(strSender);
        }

        public bool IsEmailInUse(string strEmail)
        {
            return mUserDataDAO.IsEmailInUse(strEmail);
        }

        public UserDataList GetUnEncryptedUserPasswordList()
        {
            return mUserDataDAO.GetUnEncryptedUserPasswordList();
        }

        /// <summary>
        /// The DAO fills userData through its own out parameter, and its boolean result is returned
        /// unchanged.
        /// </summary>
        public bool GetUserFromEmailAddress(string emailAddress, out UserData userData)
        {
            userData = null;
            return mUserDataDAO.GetUserFromEmailAddress(emailAddress, out userData);
        }

        public UserData DetermineUser(string user)
        {
            return mUserDataDAO.DetermineUser(user);
        }

        public UserData GetUserByID(int IDUserData)
        {
            return mUserDataDAO.GetUserByID(IDUserData);
        }

        #endregion
    }
}
