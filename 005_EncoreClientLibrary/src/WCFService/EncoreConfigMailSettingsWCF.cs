using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace EncoreClientLibrary.WCFService
{
    /// <summary>
    /// Handles WCF connection to the encore client osuite dashboard
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EncoreConfigMailSettingsWCF : IMailSettingsWCF, IDataSync, IDataSyncCallBack
    {
        #region Instance Methods
        /// <summary>
        /// A single shared instance because of InstanceContextMode.Single, so this DAO and the
        /// subscriber list below are shared by every connected dashboard client.
        /// </summary>
        private MailSettingsDAO mMailSettingsDAO;
        /// <summary>
        /// Callback channels of subscribed clients. The list is shared across all sessions, and
        /// DataUpdated sends change notices to every entry in it.
        /// </summary>
        private List<IDataSyncCallBack> mDataSyncCallBack;

        /// <summary>
        /// Constructor, creates the DAOs for talking to the back end and wires up callbacks
        /// </summary>
        public EncoreConfigMailSettingsWCF()
        {
            // Entry and exit are traced at level 5. The returned object is disposed when the block
            // ends, which closes the trace scope.
            using (TraceLogger.LogEntryExit(5, "EncoreConfigMailSettingsWCF::EncoreConfigMailSettingsWCF()"))
            {
                // Errors while getting the DAO are logged and swallowed, so the service host still
                // starts. Every later call that uses mMailSettingsDAO then fails, and the wrapped
                // methods report that failure as a fault.
                try
                {
                    // GetInstance is expected to hand back the shared settings store. Any other
                    // component that changes settings through the same instance triggers
                    // OnSettingsUpdated here.
                    mMailSettingsDAO = MailSettingsDAO.GetInstance();
                    // When the DAO is null, no handler is attached and no change notices reach
                    // subscribers.
                    if (mMailSettingsDAO != null)
                    {
                        // This wiring is the only path by which a settings change reaches
                        // DataUpdated and, through it, the subscribed clients. Removing it leaves
                        // dashboards showing stale values.
                        mMailSettingsDAO.OnSettingsUpdated += new EventHandler(mMailSettingsDAO_OnSettingsUpdated);
                    }
                }
                catch (System.Exception ex)
                {
                    TraceLogger.WriteException("EncoreConfigMailSettingsWCF::EncoreConfigMailSettingsWCF", ex);
                }
                // The list is created outside the try, so Subscribe, Unsubscribe and DataUpdated
                // have a list to work on even when the DAO could not be obtained.
                mDataSyncCallBack = new List<IDataSyncCallBack>();
            }
        }

        /// <summary>
        /// Event handler which call DataUpdated, causes changes to all connected listeners
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMailSettingsDAO_OnSettingsUpdated(object sender, EventArgs e)
        {
            // Runs on whatever thread raised the DAO event, not on a WCF operation thread.
            DataUpdated();
        }
        #endregion

        #region IMailSettingsWCF Members

        /// <summary>
        /// Returns the base directory for encore
        /// </summary>
        /// <returns></returns>
        public string GetEncoreBaseDir()
        {
            // The wrapped getters and setters all follow the same pattern. A DAO exception becomes
            // a typed FaultException<WCFExceptionMsg> with code "Sender", and only the exception
            // message crosses to the client, not its type or stack.
            try
            {
                return mMailSettingsDAO.GetEncoreBaseDir();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                // Clients that catch FaultException<WCFExceptionMsg> read the text from ErrorMsg.
                // The same text is also used as the FaultReason.
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns client account details
        /// </summary>
        /// <returns></returns>
        public ClientDetails GetAccountDetails()
        {
            try
            {
                return mMailSettingsDAO.GetAccountDetails();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns whether the client account details are valid
        /// </summary>
        /// <returns></returns>
        public bool ValidAccountDetails()
        {
            try
            {
                return mMailSettingsDAO.ValidAccountDetails();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets client account details
        /// </summary>
        /// <param name="clientDetails"></param>
        public void SetAccountDetails(ClientDetails clientDetails)
        {
            try
            {
                mMailSettingsDAO.SetAccountDetails(clientDetails);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns the mail repository base folder
        /// </summary>
        /// <returns></returns>
        public string GetMailBoxRepositoryBaseFolder()
        {
            try
            {
                return mMailSettingsDAO.GetMailBoxRepositoryBaseFolder();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Retreives the client to server packet store directory
        /// </summary>
        /// <returns></returns>
        public string GetEncoreClientMailMsgPickUpBaseDir()
        {
            try
            {
                return mMailSettingsDAO.GetEncoreClientMailMsgPickUpBaseDir();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Retrieves client comms packet store directory
        /// </summary>
        /// <returns></returns>
        public string GetEncoreClientCommsMsgPickUpBaseDir()
        {
            try
            {
                return mMailSettingsDAO.GetEncoreClientCommsMsgPickUpBaseDir();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message); 
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Retreives client to router packet store directory
        /// </summary>
        /// <returns></returns>
        public string GetEncoreClientMailRouterMsgPickUpDir()
        {
            try
            {
                return mMailSettingsDAO.GetEncoreClientMailRouterMsgPickUpDir();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Retrieves client to delivery packet store directory
        /// </summary>
        /// <returns></returns>
        public string GetEncoreClientMailDeliveryMsgPickUpDir()
        {
            try
            {
                return mMailSettingsDAO.GetEncoreClientMailDeliveryMsgPickUpDir();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Retrieve client to gateway packet store
        /// </summary>
        /// <returns></returns>
        public string GetEncoreClientMailGatewayMsgPickUpDir()
        {
            try
            {
                return mMailSettingsDAO.GetEncoreClientMailGatewayMsgPickUpDir();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Retrievesclient to comms packet store directory
        /// </summary>
        /// <returns></returns>
        public string GetEncoreClientCommsMsgForCommsPickUpDir()
        {
            try
            {
                return mMailSettingsDAO.GetEncoreClientCommsMsgForCommsPickUpDir();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// WCF function to retreive general settings
        /// </summary>
        /// <param name="version"></param>
        /// <param name="settings"></param>
        public void GetSettings(out int version, out SettingsCollection settings)
        {
            // Not wrapped in a try block, so a DAO exception here does not reach the client as a
            // WCFExceptionMsg fault. Version and settings are both out values that are filled by
            // the DAO.
            mMailSettingsDAO.GetSettings(out version, out settings);
        }

        /// <summary>
        /// Returns the port for web services
        /// </summary>
        /// <returns></returns>
        public int GetWebServerPort()
        {
            // Not wrapped, unlike most members. Clients cannot rely on a typed fault from this
            // call.
            return mMailSettingsDAO.GetWebServerPort();
        }

        /// <summary>
        /// Gets the base folder for reference in Gateway
        /// </summary>
        /// <returns></returns>
        public string GetWebBaseFolder()
        {
            // Not wrapped. A DAO exception reaches the client without conversion to
            // WCFExceptionMsg.
            return mMailSettingsDAO.GetWebBaseFolder();
        }

        /// <summary>
        /// Sets a new port for web services
        /// </summary>
        /// <param name="port"></param>
        public void SetWebServerPort(int port)
        {
            // Not wrapped. A DAO exception reaches the client without conversion to
            // WCFExceptionMsg.
            mMailSettingsDAO.SetWebServerPort(port);
        }

        /// <summary>
        /// Gets the POP3 port
        /// </summary>
        /// <returns></returns>
        public int GetPop3Port()
        {
            try
            {
                return mMailSettingsDAO.GetPop3Port();
            }
            catch (System.Exception ex)
            {
                // Conversion is left to WCFHelpers, and its result is thrown. The fault shape
                // depends on that helper rather than on the inline WCFExceptionMsg pattern used
                // elsewhere in this class.
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the POP3 port
        /// </summary>
        /// <param name="port"></param>
        public void SetPop3Port(int port)
        {
            try
            {
                mMailSettingsDAO.SetPop3Port(port);
            }
            catch (System.Exception ex)
            {
                // The exception is converted by the same helper as the getter, so a client handles
                // get and set failures alike.
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Gets the POP3 port for TLS
        /// </summary>
        /// <returns></returns>
        public int GetPop3PortTLS()
        {
            try
            {
                return mMailSettingsDAO.GetPop3PortTLS();
            }
            catch (Exception ex)
            {
                // This method catches Exception, which resolves to System.Exception through the
                // using directive. It is the same type caught by the other members.
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the POP3 port for TLS
        /// </summary>
        /// <param name="port"></param>
        public void SetPop3PortTLS(int port)
        {
            try
            {
                mMailSettingsDAO.SetPop3PortTLS(port);
            }
            catch (Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Returns max number of active POP3 connections
        /// </summary>
        /// <returns></returns>
        public int GetPop3MaxConnections()
        {
            try
            {
                return mMailSettingsDAO.GetPop3MaxConnections();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns POP3 connections per IP address
        /// </summary>
        /// <returns></returns>
        public int GetPop3MaxConnectionsPerIP()
        {
            try
            {
                return mMailSettingsDAO.GetPop3MaxConnectionsPerIP();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Return POP3 Idle timeout
        /// </summary>
        /// <returns></returns>
        public int GetPop3SessionIdleTimeout()
        {
            try
            {
                return mMailSettingsDAO.GetPop3SessionIdleTimeout();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns POP3 max bad commands
        /// </summary>
        /// <returns></returns>
        public int GetPop3MaxBadCommands()
        {
            try
            {
                return mMailSettingsDAO.GetPop3MaxBadCommands();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns POP3 greeting
        /// </summary>
        /// <returns></returns>
        public string GetPop3GreetingText()
        {
            try
            {
                return mMailSettingsDAO.GetPop3GreetingText();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets POP3 greeting text
        /// </summary>
        /// <param name="greeting"></param>
        public void SetPop3GreetingText(string greeting)
        {
            try
            {
                mMailSettingsDAO.SetPop3GreetingText(greeting);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Retreives the IMAP4 port
        /// </summary>
        /// <returns></returns>
        public int GetImap4Port()
        {
            try
            {
                return mMailSettingsDAO.GetImap4Port();
            }
            catch (System.Exception ex)
            {
                // Port getters and setters for IMAP4 use the helper conversion, like POP3 and
                // SMTP.
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the IMAP4 port
        /// </summary>
        /// <param name="port"></param>
        public void SetImap4Port(int port)
        {
            try
            {
                mMailSettingsDAO.SetImap4Port(port);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Gets the IMAP4 port for TLS
        /// </summary>
        /// <returns></returns>
        public int GetImap4PortTLS()
        {
            try
            {
                return mMailSettingsDAO.GetImap4PortTLS();
            }
            catch (Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the IMAP4 port for TLS
        /// </summary>
        /// <param name="port"></param>
        public void SetImap4PortTLS(int port)
        {
            try
            {
                mMailSettingsDAO.SetImap4PortTLS(port);
            }
            catch (Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Returns max IMAP connections
        /// </summary>
        /// <returns></returns>
        public int GetImapMaxConnections()
        {
            try
            {
                return mMailSettingsDAO.GetImapMaxConnections();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns max connections per IP
        /// </summary>
        /// <returns></returns>
        public int GetImapMaxConnectionsPerIP()
        {
            try
            {
                return mMailSettingsDAO.GetImapMaxConnectionsPerIP();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns idle timeout
        /// </summary>
        /// <returns></returns>
        public int GetImapSessionIdleTimeout()
        {
            try
            {
                return mMailSettingsDAO.GetImapSessionIdleTimeout();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns the IMAP max bad commands
        /// </summary>
        /// <returns></returns>
        public int GetImapMaxBadCommands()
        {
            try
            {
                return mMailSettingsDAO.GetImapMaxBadCommands();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the IMAP greeting text
        /// </summary>
        /// <returns></returns>
        public string GetImapGreetingText()
        {
            try
            {
                return mMailSettingsDAO.GetImapGreetingText();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the IMAP greeting text
        /// </summary>
        /// <param name="greeting"></param>
        public void SetImapGreetingText(string greeting)
        {
            try
            {
                mMailSettingsDAO.SetImapGreetingText(greeting);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the SMTP port
        /// </summary>
        /// <returns></returns>
        public int GetSmtpPort()
        {
            try
            {
                return mMailSettingsDAO.GetSmtpPort();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the SMTP port
        /// </summary>
        /// <param name="port"></param>
        public void SetSmtpPort(int port)
        {
            try
            {
                mMailSettingsDAO.SetSmtpPort(port);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Returns the SMTP port for TLS
        /// </summary>
        /// <returns></returns>
        public int GetSmtpPortTLS()
        {
            try
            {
                return mMailSettingsDAO.GetSmtpPortTLS();
            }
            catch (Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the SMTP port for TLS
        /// </summary>
        /// <param name="port"></param>
        public void SetSmtpPortTLS(int port)
        {
            try
            {
                mMailSettingsDAO.SetSmtpPortTLS(port);
            }
            catch (Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Gets the SMTP greeting text
        /// </summary>
        /// <returns></returns>
        public string GetSmtpGreetingText()
        {
            try
            {
                return mMailSettingsDAO.GetSmtpGreetingText();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the SMTP greeting text
        /// </summary>
        /// <param name="greeting"></param>
        public void SetSmtpGreetingText(string greeting)
        {
            try
            {
                mMailSettingsDAO.SetSmtpGreetingText(greeting);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the SMTP auth required
        /// </summary>
        /// <returns></returns>
        public bool GetSmtpAuthRequired()
        {
            try
            {
                return mMailSettingsDAO.GetSmtpAuthRequired();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the SMTP auth on or off
        /// </summary>
        /// <param name="setting"></param>
        public void SetSmtpAuthRequired(bool setting)
        {
            try
            {
                mMailSettingsDAO.SetSmtpAuthRequired(setting);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the SMTP max message size
        /// </summary>
        /// <returns></returns>
        public int GetSmtpMaxMessageSize()
        {
            try
            {
                return mMailSettingsDAO.GetSmtpMaxMessageSize();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the SMTP max message size
        /// </summary>
        /// <param name="size"></param>
        public void SetSmtpMaxMessageSize(int size)
        {
            try
            {
                mMailSettingsDAO.SetSmtpMaxMessageSize(size);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the SMTP default user name
        /// </summary>
        /// <returns></returns>
        public string GetDefaultUserName()
        {
            try
            {
                return mMailSettingsDAO.GetDefaultUserName();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets default user name
        /// </summary>
        /// <param name="userName"></param>
        public void SetDefaultUserName(string userName)
        {
            try
            {
                mMailSettingsDAO.SetDefaultUserName(userName);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns domain list
        /// </summary>
        /// <returns></returns>
        public string GetLocalDomainList()
        {
            try
            {
                return mMailSettingsDAO.GetLocalDomainList();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets domain list
        /// </summary>
        /// <param name="domainList"></param>
        public void SetLocalDomainList(string domainList)
        {
            try
            {
                mMailSettingsDAO.SetLocalDomainList(domainList);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Retreives the Encore license
        /// </summary>
        /// <returns></returns>
        public GTLicence GetLicence()
        {
            try
            {
                return mMailSettingsDAO.GetLicence();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }
        #endregion

        #region IDataSync Members

        /// <summary>
        /// Settings updated event, not raised by this service
        /// </summary>
        public event EventHandler OnSettingsUpdated
        {
            // Empty accessors: handlers added to this event are never stored and never called.
            // Change notices reach clients only through the IDataSyncCallBack channels held in
            // mDataSyncCallBack.
            add { }
            remove { }
        }

        /// <summary>
        /// subscribe method
        /// </summary>
        /// <returns></returns>
        public bool Subscribe()
        {
            // Subscribe and Unsubscribe report success as a bool instead of faulting. A client
            // must check the return value.
            using(TraceLogger.LogEntryExit(5, "EncoreConfigMailSettingsWCF::Subscribe()"))
            {
                try
                {
                    lock (mDataSyncCallBack)
                    {
                        // Dead channels are removed before the duplicate check, so a closed channel
                        // that compares equal to the new one is not kept.
                        WCFHelpers.CleanupDeadSubscribers(mDataSyncCallBack);
                        // This needs a duplex call inside an operation context. Outside WCF,
                        // OperationContext.Current is null, and the resulting exception is caught
                        // below as a false return.
                        IDataSyncCallBack callback = OperationContext.Current.GetCallbackChannel<IDataSyncCallBack>();
                        // The check keeps one entry per channel, so a client that subscribes twice
                        // still gets one DataUpdated per change.
                        if (!mDataSyncCallBack.Contains(callback))
                        {
                            mDataSyncCallBack.Add(callback);
                        }
                    }
                    return true;
                }
                catch
                {
                    // Any failure, including a missing operation context or callback contract, is
                    // reported only as false and is not logged here.
                    return false;
                }
            }
        }

        /// <summary>
        /// Unsubscribe method
        /// </summary>
        /// <returns></returns>
        public bool Unsubscribe()
        {
            using(TraceLogger.LogEntryExit(5, "EncoreConfigMailSettingsWCF::Unsubscribe()"))
            {
                try
                {
                    lock (mDataSyncCallBack)
                    {
                        // Dead channels are cleared first, so the list shrinks even when the caller
                        // was not subscribed.
                        WCFHelpers.CleanupDeadSubscribers(mDataSyncCallBack);
                        IDataSyncCallBack callback = OperationContext.Current.GetCallbackChannel<IDataSyncCallBack>();
                        // Returns true even when the channel was never subscribed, so repeated
                        // Unsubscribe calls are harmless.
                        if (mDataSyncCallBack.Contains(callback))
                        {
                            mDataSyncCallBack.Remove(callback);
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
        /// Return database version
        /// </summary>
        /// <returns></returns>
        public int GetVersion()
        {
            // The initial 0 is never returned on failure, because the catch rethrows as a fault. A
            // client never sees 0 because of an error here.
            int dbVersion = 0;
            try
            {
                // Reads a DAO property rather than calling a method, so exceptions from the
                // property getter are also converted to faults.
                dbVersion = mMailSettingsDAO.DbVersion;
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
            return dbVersion;
        }

        /// <summary>
        /// Suppress DB version
        /// </summary>
        public void SuppressDBVersionChange()
        {
            // Not wrapped. This pairs with EnableDBVersionChange, and a caller that suppresses
            // version changes is expected to enable them again.
            mMailSettingsDAO.SuppressDBVersionChange();
        }

        /// <summary>
        /// Enables automatic updating of DB version
        /// </summary>
        public void EnableDBVersionChange()
        {
            // Not wrapped. A DAO exception reaches the client without conversion to
            // WCFExceptionMsg.
            mMailSettingsDAO.EnableDBVersionChange();
        }

        /// <summary>
        /// Sends updates to any listeners
        /// </summary>
        public void DataUpdated()
        {
            // Cleanup runs before the loop, so channels that have already closed are not
            // enumerated.
            List<IDataSyncCallBack> subscribers = mDataSyncCallBack.LiveSubscribers();
            // Sends to every subscriber in list order. One slow callback delays the notices to
            // those after it.
            foreach (IDataSyncCallBack callback in subscribers)
            {
                try
                {
                    // Channels that are not Opened are skipped without being removed. The next
                    // cleanup call deals with them.
                    if (((ICommunicationObject)callback).State == CommunicationState.Opened)
                    {
                        // Each client is asked to call back and refresh. No data is sent with the
                        // notice, so the client pulls the new settings itself.
                        callback.DataUpdated();
                    }
                }
                catch (System.Exception ex)
                {
                    // A failure for one client is logged and the loop goes on, so the other
                    // subscribers are still notified.
                    Ixmeren.TraceLib.Logger.LogException("EncoreConfigMailSettingsWCF::DataUpdated", ex);
                }
            }
        }

        /// <summary>
        /// Returns a summary of the data updates between two versions
        /// </summary>
        /// <param name="localVersion"></param>
        /// <param name="masterVersion"></param>
        /// <param name="dataUpdateSummaryList"></param>
        public void GetDataUpdateSummary(int localVersion, int masterVersion, out List<DataSynchSummary> dataUpdateSummaryList)
        {
            // Not wrapped. The summary covers changes between the client's localVersion and the
            // masterVersion, and the DAO fills the list as an out value.
            mMailSettingsDAO.GetDataUpdateSummary(localVersion, masterVersion, out dataUpdateSummaryList);
        }
        #endregion

        #region Instalation set up

        /// <summary>
        /// returns list of APNs
        /// </summary>
        /// <returns></returns>
        public List<string> GetAPNList()
        {
            try
            {
                // The list instance comes from the DAO and is serialised to the client as it is
                // returned.
                return mMailSettingsDAO.GetAPNList();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the support email address
        /// </summary>
        /// <returns></returns>
        public string GetSupportEmail()
        {
            try
            {
                return mMailSettingsDAO.GetSupportEmail();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the support email address
        /// </summary>
        /// <param name="supportEmail"></param>
        public void SetSupportEmail(string supportEmail)
        {
            try
            {
                mMailSettingsDAO.SetSupportEmail(supportEmail);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the support telephone number
        /// </summary>
        /// <returns></returns>
        public string GetSupportTelephone()
        {
            try
            {
                return mMailSettingsDAO.GetSupportTelephone();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the support fax
        /// </summary>
        /// <returns></returns>
        public string GetSupportFax()
        {
            try
            {
                return mMailSettingsDAO.GetSupportFax();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets postmaster
        /// </summary>
        /// <returns></returns>
        public string GetPostmaster()
        {
            try
            {
                return mMailSettingsDAO.GetPostmaster();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets postmaster
        /// </summary>
        /// <param name="strPostmaster"></param>
        public void SetPostmaster(string strPostmaster)
        {
            try
            {
                mMailSettingsDAO.SetPostmaster(strPostmaster);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not the Client Comms module should start the gateway
        /// </summary>
        /// <returns></returns>
        public bool GetAutoStartClientComms()
        {
            try
            {
                return mMailSettingsDAO.GetAutoStartClientComms();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not the Client Comms module should start the gateway
        /// </summary>
        /// <param name="bAutoStartClientComms"></param>
        public void SetAutoStartClientComms(bool bAutoStartClientComms)
        {
            try
            {
                mMailSettingsDAO.SetAutoStartClientComms(bAutoStartClientComms);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not the system is isolated and must export any changes
        /// </summary>
        /// <returns></returns>
        public bool GetExportChanges()
        {
            try
            {
                return mMailSettingsDAO.GetExportChanges();
            }

            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// sets whether or not the system is isolated and must export any changes
        /// </summary>
        /// <param name="bExportChanges"></param>
        public void SetExportChanges(bool bExportChanges)
        {
            try
            {
                mMailSettingsDAO.SetExportChanges(bExportChanges);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not to enable the scheduler
        /// </summary>
        /// <returns></returns>
        public bool GetEnableScheduler()
        {
            try
            {
                return mMailSettingsDAO.GetEnableScheduler();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not to enable the scheduler
        /// </summary>
        /// <param name="bEnableScheduler"></param>
        public void SetEnableScheduler(bool bEnableScheduler)
        {
            try
            {
                mMailSettingsDAO.SetEnableScheduler(bEnableScheduler);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the list of installation prefixes
        /// </summary>
        /// <returns></returns>
        public List<string> GetPrefixes()
        {
            try
            {
                // Prefixes travel as a List<string> in both directions. An empty list is passed to
                // the DAO unchanged, and no check is made here.
                return mMailSettingsDAO.GetPrefixes();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the list of installation prefixes
        /// </summary>
        /// <param name="lstrPrefixes"></param>
        public void SetPrefixes(List<string> lstrPrefixes)
        {
            try
            {
                // The list is passed to the DAO unchanged. Null or duplicate entries are whatever
                // the DAO accepts.
                mMailSettingsDAO.SetPrefixes(lstrPrefixes);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the list of installation numbers
        /// </summary>
        /// <returns></returns>
        public List<string> GetNumbers()
        {
            try
            {
                return mMailSettingsDAO.GetNumbers();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the list of installation numbers
        /// </summary>
        /// <param name="lstrNumbers"></param>
        public void SetNumbers(List<string> lstrNumbers)
        {
            try
            {
                // Numbers are stored as strings, not parsed, so leading zeros and formatting
                // survive the round trip.
                mMailSettingsDAO.SetNumbers(lstrNumbers);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not to fixup local user ids
        /// </summary>
        /// <returns></returns>
        public bool GetFixupUsers()
        {
            try
            {
                return mMailSettingsDAO.GetFixupUsers();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not ot fixup local users
        /// </summary>
        /// <param name="bFixupUsers"></param>
        public void SetFixupUsers(bool bFixupUsers)
        {
            try
            {
                mMailSettingsDAO.SetFixupUsers(bFixupUsers);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not emails should be sent alerting to the need to take a backup
        /// </summary>
        /// <returns></returns>
        public bool GetEnableAlerts()
        {
            try
            {
                return mMailSettingsDAO.GetEnableAlerts();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not emails should be sent alerting to the need to take a backup
        /// </summary>
        /// <param name="bEnableAlerts"></param>
        public void SetEnableAlerts(bool bEnableAlerts)
        {
            try
            {
                mMailSettingsDAO.SetEnableAlerts(bEnableAlerts);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the retention limit
        /// </summary>
        /// <returns></returns>
        public int GetRetentionLimit()
        {
            try
            {
                return mMailSettingsDAO.GetRetentionLimit();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the retention limit
        /// </summary>
        /// <param name="iRetentionLimit"></param>
        public void SetRetentionLimit(int iRetentionLimit)
        {
            try
            {
                // No range check is made here. Zero or negative limits go to the DAO as given.
                mMailSettingsDAO.SetRetentionLimit(iRetentionLimit);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the limit for when a backup should be taken
        /// </summary>
        /// <returns></returns>
        public int GetBackupLimit()
        {
            try
            {
                return mMailSettingsDAO.GetBackupLimit();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the limit for when a backup should be taken
        /// </summary>
        /// <param name="iBackupLimit"></param>
        public void SetBackupLimit(int iBackupLimit)
        {
            try
            {
                // No range check is made here. Zero or negative limits go to the DAO as given.
                mMailSettingsDAO.SetBackupLimit(iBackupLimit);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not to wait for force fetched config
        /// </summary>
        /// <returns></returns>
        public bool GetWaitingForConfig()
        {
            try
            {
                return mMailSettingsDAO.GetWaitingForConfig();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not to wait for force fetch config
        /// </summary>
        /// <param name="bWaitingForConfig"></param>
        public void SetWaitingForConfig(bool bWaitingForConfig)
        {
            try
            {
                mMailSettingsDAO.SetWaitingForConfig(bWaitingForConfig);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets alternate support email address
        /// </summary>
        public string GetAltSupportEmail()
        {
            try
            {
                return mMailSettingsDAO.GetAltSupportEmail();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets alternative support email address
        /// </summary>
        public void SetAltSupportEmail(string strAltSupportEmail)
        {
            try
            {
                mMailSettingsDAO.SetAltSupportEmail(strAltSupportEmail);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets alternate support telephone
        /// </summary>
        public string GetAltSupportTelephone()
        {
            try
            {
                return mMailSettingsDAO.GetAltSupportTelephone();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets alternative support telephone
        /// </summary>
        public void SetAltSupportTelephone(string strAltSupportTelephone)
        {
            try
            {
                mMailSettingsDAO.SetAltSupportTelephone(strAltSupportTelephone);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets alternate support fax
        /// </summary>
        public string GetAltSupportFax()
        {
            try
            {
                return mMailSettingsDAO.GetAltSupportFax();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets alternative support fax
        /// </summary>
        public void SetAltSupportFax(string strAltSupportFax)
        {
            try
            {
                mMailSettingsDAO.SetAltSupportFax(strAltSupportFax);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not to use alternate support details
        /// </summary>
        public bool GetUseAltSupport()
        {
            try
            {
                return mMailSettingsDAO.GetUseAltSupport();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not to use alternate support details
        /// </summary>
        public void SetUseAltSupport(bool bUseAltSupport)
        {
            try
            {
                mMailSettingsDAO.SetUseAltSupport(bUseAltSupport);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not to check mailbox integrity when the service starts
        /// </summary>
        public bool GetMailboxIntegrityEnabled()
        {
            try
            {
                return mMailSettingsDAO.GetMailboxIntegrityEnabled();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not to check mailbox integrity when the service starts
        /// </summary>
        public void SetMailboxIntegrityEnabled(bool enabled)
        {
            try
            {
                mMailSettingsDAO.SetMailboxIntegrityEnabled(enabled);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the config downloaded state
        /// </summary>
        public ConfigState GetConfigDownloaded()
        {
            try
            {
                return mMailSettingsDAO.GetConfigDownloaded();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the config download state
        /// </summary>
        public void SetConfigDownloaded(ConfigState eConfig)
        {
            try
            {
                mMailSettingsDAO.SetConfigDownloaded(eConfig);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets if local passwords are cached in hashed form, default is cached in reversable form
        /// </summary>
        public bool GetHashedPasswords()
        {
            try
            {
                return mMailSettingsDAO.GetHashedPasswords();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets if local passwords are to be cached in hashed form, default is cached in reversable form
        /// </summary>
        /// <param name="bHashedPasswords"></param>
        public void SetHashedPasswords(bool bHashedPasswords)
        {
            try
            {
                mMailSettingsDAO.SetHashedPasswords(bHashedPasswords);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not encore is to use remote backup facility
        /// </summary>
        /// <returns></returns>

        public bool GetIxmerenEnabled()
        {
            try
            {
                return mMailSettingsDAO.GetIxmerenEnabled();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not encore is to use remote backup facility
        /// </summary>
        /// <param name="bIxmerenEnabled"></param>
        public void SetIxmerenEnabled(bool bIxmerenEnabled)
        {
            try
            {
                mMailSettingsDAO.SetIxmerenEnabled(bIxmerenEnabled);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets whether or not remote facility sends mail taken via POP3 to remote store
        /// </summary>
        /// <returns></returns>
        public bool GetIxmerenPOP3Sync()
        {
            try
            {
                return mMailSettingsDAO.GetIxmerenPOP3Sync();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not remote facility sends mail taken via POP3 to remote store
        /// </summary>
        /// <param name="bIxmerenPOP3Sync"></param>
        public void SetIxmerenPOP3Sync(bool bIxmerenPOP3Sync)
        {
            try
            {
                mMailSettingsDAO.SetIxmerenPOP3Sync(bIxmerenPOP3Sync);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the remote backup store address
        /// </summary>
        /// <returns></returns>
        public string GetIxmerenAddress()
        {
            try
            {
                return mMailSettingsDAO.GetIxmerenAddress();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the address of the remote backup store host
        /// </summary>
        /// <param name="strIxmerenAddress"></param>
        public void SetIxmerenAddress(string strIxmerenAddress)
        {
            try
            {
                mMailSettingsDAO.SetIxmerenAddress(strIxmerenAddress);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the port used by the remote backup store
        /// </summary>
        /// <returns></returns>
        public int GetIxmerenPort()
        {
            try
            {
                return mMailSettingsDAO.GetIxmerenPort();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the port used by the backup store
        /// </summary>
        /// <param name="iIxmerenPort"></param>
        public void SetIxmerenPort(int iIxmerenPort)
        {
            try
            {
                // The port is not validated at this layer. Values outside 0 to 65535 reach the DAO
                // unchanged.
                mMailSettingsDAO.SetIxmerenPort(iIxmerenPort);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the number of days of the backup period
        /// </summary>
        /// <returns></returns>
        public int GetSyncActiveDays()
        {
            try
            {
                return mMailSettingsDAO.GetSyncActiveDays();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the number of days of the backup period
        /// </summary>
        /// <param name="iSyncActiveDays"></param>
        public void SetSyncActiveDays(int iSyncActiveDays)
        {
            try
            {
                // The day count is passed through without a range check.
                mMailSettingsDAO.SetSyncActiveDays(iSyncActiveDays);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns the remote backup store instances found by the DAO. Discovery errors reach the
        /// client as a WCFExceptionMsg fault.
        /// </summary>
        public List<IxmerenInstance> DiscoverIxmeren()
        {
            try
            {
                return mMailSettingsDAO.DiscoverIxmeren();
            }
            catch(Exception e)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(e.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Tests an address and port before they are saved. The result comes from the DAO, and an
        /// exception becomes a fault rather than false.
        /// </summary>
        public bool TestIxmeren(string address, int port)
        {
            try
            {
                return mMailSettingsDAO.TestIxmeren(address, port);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns whether or not journaling is enabled
        /// </summary>
        /// <returns></returns>
        public bool GetJournalingEnabled()
        {
            try
            {
                return mMailSettingsDAO.GetJournalingEnabled();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns the journaling key
        /// </summary>
        /// <returns></returns>
        public string GetJournalingKey()
        {
            try
            {
                return mMailSettingsDAO.GetJournalingKey();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the journaling key
        /// </summary>
        /// <param name="journalingKey"></param>
        public void SetJournalingKey(string journalingKey)
        {
            try
            {
                mMailSettingsDAO.SetJournalingKey(journalingKey);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns whether or not to allow temporary accounts
        /// </summary>
        /// <returns></returns>
        public bool GetTemporaryAccountsEnabled()
        {
            try
            {
                return mMailSettingsDAO.GetTemporaryAccountsEnabled();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns the temporary accounts key
        /// </summary>
        /// <returns></returns>
        public string GetTemporaryAccountsKey()
        {
            try
            {
                return mMailSettingsDAO.GetTemporaryAccountsKey();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the temporary accounts key
        /// </summary>
        /// <param name="termporaryAccountsKey"></param>
        public void SetTemporaryAccountsKey(string termporaryAccountsKey)
        {
            try
            {
                mMailSettingsDAO.SetTemporaryAccountsKey(termporaryAccountsKey);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns the temporary accounts template body
        /// </summary>
        /// <returns></returns>
        public string GetTemporaryAccountsTemplateBody()
        {
            try
            {
                return mMailSettingsDAO.GetTemporaryAccountsTemplateBody();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the temporary account template body
        /// </summary>
        /// <param name="temporaryAccountsTemplateBody"></param>
        public void SetTemporaryAccountsTemplateBody(string temporaryAccountsTemplateBody)
        {
            try
            {
                mMailSettingsDAO.SetTemporaryAccountsTemplateBody(temporaryAccountsTemplateBody);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns the temporary accounts template subject
        /// </summary>
        /// <returns></returns>
        public string GetTemporaryAccountsTemplateSubject()
        {
            try
            {
                return mMailSettingsDAO.GetTemporaryAccountsTemplateSubject();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the temporary accounts template subject
        /// </summary>
        /// <param name="temporaryAccountsTemplateSubject"></param>
        public void SetTemporaryAccountsTemplateSubject(string temporaryAccountsTemplateSubject)
        {
            try
            {
                mMailSettingsDAO.SetTemporaryAccountsTemplateSubject(temporaryAccountsTemplateSubject);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the regions used in the gateway
        /// </summary>
        /// <returns></returns>
        public Regions GetRegions()
        {
            try
            {
                return mMailSettingsDAO.GetRegions();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the regions used by the gateway
        /// </summary>
        /// <param name="regions"></param>
        public void SetRegions(Regions regions)
        {
            try
            {
                mMailSettingsDAO.SetRegions(regions);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns whether or not to email the network manager if the service restarts
        /// </summary>
        /// <returns></returns>
        public bool GetServiceRestartAlert()
        {
            try
            {
                return mMailSettingsDAO.GetServiceRestartAlert();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not to email the network manager if the service restarts
        /// </summary>
        /// <param name="serviceFailAlert"></param>
        public void SetServiceRestartAlert(bool serviceFailAlert)
        {
            try
            {
                mMailSettingsDAO.SetServiceRestartAlert(serviceFailAlert);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the email recipient to be pinged if the service restarts
        /// </summary>
        /// <returns></returns>
        public string GetServiceRestartAlertRecipients()
        {
            try
            {
                return mMailSettingsDAO.GetServiceRestartAlertRecipients();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the email recipient to be pinged if the service restarts
        /// </summary>
        /// <param name="serviceFailAlertRecipients"></param>
        public void SetServiceRestartAlertRecipients(string serviceFailAlertRecipients)
        {
            try
            {
                mMailSettingsDAO.SetServiceRestartAlertRecipients(serviceFailAlertRecipients);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Gets the client type of this instance
        /// </summary>
        /// <returns></returns>
        public string GetClientType()
        {
            try
            {
                return mMailSettingsDAO.GetClientType();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the client type of this instance
        /// </summary>
        /// <param name="clientType"></param>
        public void SetClientType(string clientType)
        {
            try
            {
                mMailSettingsDAO.SetClientType(clientType);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns the version of the undelying client application
        /// </summary>
        /// <returns></returns>
        public string GetClientVersion()
        {
            try
            {
                return mMailSettingsDAO.GetClientVersion();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets the underlying client application version
        /// </summary>
        /// <param name="clientVersion"></param>
        public void SetClientVersion(string clientVersion)
        {
            try
            {
                mMailSettingsDAO.SetClientVersion(clientVersion);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// returns the LDAP settings
        /// </summary>
        public LDAPSettings GetLDAPSettings()
        {
            // The call goes through the IMailSettingsWCF interface, so a member the DAO implements
            // explicitly is reached. If the DAO does not implement the interface, the cast throws,
            // and this method is not wrapped.
            return ((IMailSettingsWCF)mMailSettingsDAO).GetLDAPSettings();
        }

        /// <summary>
        /// Sets the LDAP settings
        /// </summary>
        public void SetLDAPSettings(LDAPSettings ldapSettings)
        {
            ((IMailSettingsWCF)mMailSettingsDAO).SetLDAPSettings(ldapSettings);
        }

        /// <summary>
        /// Gets whether or not to encrypt mailbags between components
        /// </summary>
        /// <returns></returns>
        public bool GetMailbagEncryption()
        {
            try
            {
                return mMailSettingsDAO.GetMailbagEncryption();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not to encrypt mailbags between components
        /// </summary>
        /// <param name="mailbagEncryption"></param>
        public void SetMailbagEncryption(bool mailbagEncryption)
        {
            try
            {
                mMailSettingsDAO.SetMailbagEncryption(mailbagEncryption);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Returns whether or not to auto hold messages with no configured recipients
        /// </summary>
        /// <returns></returns>
        public bool GetEnableAutoHold()
        {
            try
            {
                return mMailSettingsDAO.GetEnableAutoHold();
            }
            catch (System.Exception ex)
            {
                // From here on the helper conversion is used instead of the inline fault pattern.
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets whether or not to auto hold messages with no configured recipients
        /// </summary>
        /// <param name="enableAutoHold"></param>
        public void SetEnableAutoHold(bool enableAutoHold)
        {
            try
            {
                mMailSettingsDAO.SetEnableAutoHold(enableAutoHold);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Returns whether or not to enable TLS
        /// </summary>
        /// <returns></returns>
        public bool GetEnableTLS()
        {
            try
            {
                return mMailSettingsDAO.GetEnableTLS();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets whether or not to enable TLS
        /// </summary>
        /// <param name="enableTLS"></param>
        public void SetEnableTLS(bool enableTLS)
        {
            try
            {
                mMailSettingsDAO.SetEnableTLS(enableTLS);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Returns whether or not to enable client journaling
        /// </summary>
        /// <returns></returns>
        public bool GetClientJournalingEnabled()
        {
            try
            {
                return mMailSettingsDAO.GetClientJournalingEnabled();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Returns the encore modules that will be running
        /// </summary>
        /// <returns></returns>
        public EncoreServicesEnum GetEncoreServices()
        {
            try
            {
                return mMailSettingsDAO.GetEncoreServices();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets whether or not to enable client journaling
        /// </summary>
        /// <param name="clientJournalingEnabled"></param>
        public void SetClientJournalingEnabled(bool clientJournalingEnabled)
        {
            try
            {
                mMailSettingsDAO.SetClientJournalingEnabled(clientJournalingEnabled);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Gets the client journaling account
        /// </summary>
        /// <returns></returns>
        public string GetClientJournalingAccount()
        {
            try
            {
                return mMailSettingsDAO.GetClientJournalingAccount();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the client journaling account
        /// </summary>
        /// <param name="clientJournalingAccount"></param>
        public void SetClientJournalingAccount(string clientJournalingAccount)
        {
            try
            {
                mMailSettingsDAO.SetClientJournalingAccount(clientJournalingAccount);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Returns the client journaling exclusions
        /// </summary>
        /// <returns></returns>
        public string GetClientJournalingExclusions()
        {
            try
            {
                return mMailSettingsDAO.GetClientJournalingExclusions();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the client journaling exclusions
        /// </summary>
        /// <param name="clientJournalingExclusions"></param>
        public void SetClientJournalingExclusions(string clientJournalingExclusions)
        {
            try
            {
                mMailSettingsDAO.SetClientJournalingExclusions(clientJournalingExclusions);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the encore services to run
        /// </summary>
        /// <param name="encoreServices"></param>
        public void SetEncoreServices(EncoreServicesEnum encoreServices)
        {
            try
            {
                mMailSettingsDAO.SetEncoreServices(encoreServices);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }

        }

        /// <summary>
        /// Returns whether or not the address book has been exported to the hub database
        /// </summary>
        /// <returns></returns>
        public bool GetAddressBookExported()
        {
            try
            {
                return mMailSettingsDAO.GetAddressBookExported();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets whether or not the system address book has been exported to the hub database
        /// </summary>
        /// <param name="addressBookExportedStatus"></param>
        public void SetAddressBookExported(bool addressBookExportedStatus)
        {
            try
            {
                mMailSettingsDAO.SetAddressBookExported(addressBookExportedStatus);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Gets the backup directory for all databases
        /// </summary>
        /// <returns></returns>
        public string GetBackupLocationDirectory()
        {
            try
            {
                return mMailSettingsDAO.GetBackupLocationDirectory();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the backup directory for all databases
        /// </summary>
        /// <param name="backupLocationDirectory"></param>
        public void SetBackupLocationDirectory(string backupLocationDirectory)
        {
            try
            {
                mMailSettingsDAO.SetBackupLocationDirectory(backupLocationDirectory);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Returns whether or not to enable mailbag repairs
        /// </summary>
        /// <returns></returns>
        public bool GetEnableMailbagRepair()
        {
            try
            {
                return mMailSettingsDAO.GetEnableMailbagRepair();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets the enable mailbag repair flag
        /// </summary>
        /// <param name="enableMailbagRepair"></param>
        public void SetEnableMailbagRepair(bool enableMailbagRepair)
        {
            try
            {
                mMailSettingsDAO.SetEnableMailbagRepair(enableMailbagRepair);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        // Encore white listing for IP address ranges
        public List<string> GetEncoreAllowedEntities()
        {
            try
            {
                return mMailSettingsDAO.GetEncoreAllowedEntities();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// The list replaces the allowed entries held by the DAO. Its entries are passed through
        /// unparsed.
        /// </summary>
        public void SetEncoreAllowedEntities(List<string> encoreAllowedEntities)
        {
            try
            {
                mMailSettingsDAO.SetEncoreAllowedEntities(encoreAllowedEntities);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Not wrapped. The string is returned exactly as the DAO holds it.
        /// </summary>
        public string GetNetworkCredentials()
        {
            return mMailSettingsDAO.GetNetworkCredentials();
        }

        /// <summary>
        /// Not wrapped. The blob is passed to the DAO unchanged, with no parsing or validation
        /// here.
        /// </summary>
        public void SetNetworkCredentials(string blob)
        {
            mMailSettingsDAO.SetNetworkCredentials(blob);
        }

        /// <summary>
        /// Not wrapped. A DAO exception reaches the client without conversion to WCFExceptionMsg.
        /// </summary>
        public int GetSmtpMaxTransactions()
        {
            return mMailSettingsDAO.GetSmtpMaxTransactions();
        }

        /// <summary>
        /// Not wrapped. The value is passed to the DAO without a range check.
        /// </summary>
        public void SetSmtpMaxTransactions(int transactions)
        {
            mMailSettingsDAO.SetSmtpMaxTransactions(transactions);
        }

        /// <summary>
        /// Returns whether or not to merge the Inbox to the INBOX IMAP folder
        /// </summary>
        /// <returns></returns>
        public bool GetEnableInboxToINBOX()
        {
            try
            {
                return mMailSettingsDAO.GetEnableInboxToINBOX();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Sets whether or not to merge the Inbox to the INBOX IMAP folder
        /// </summary>
        /// <param name="enableInboxToINBOX"></param>
        public void SetEnableInboxToINBOX(bool enableInboxToINBOX)
        {
            try
            {
                mMailSettingsDAO.SetEnableInboxToINBOX(enableInboxToINBOX);
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Gets the dashboard timeout in seconds
        /// </summary>
        /// <returns></returns>
        public int GetDashboardTimeout()
        {
            try
            {
                // The value is in seconds, according to this member's summary. Whether it applies
                // depends on GetDashboardTimeoutEnabled.
                return mMailSettingsDAO.GetDashboardTimeout();
            }
            catch (Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }

        }

        /// <summary>
        /// Sets the dashboard timeout in seconds
        /// </summary>
        /// <param name="timeOut"></param>
        public void SetDashboardTimeout(int timeOut)
        {
            try
            {
                // The value is in seconds and is not range-checked here.
                // GetDashboardTimeoutEnabled controls separately whether it is used.
                mMailSettingsDAO.SetDashboardTimeout(timeOut);
            }
            catch (Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Gets whether or not the dashboard timeout is enabled
        /// </summary>
        /// <returns></returns>
        public bool GetDashboardTimeoutEnabled()
        {
            try
            {
                return mMailSettingsDAO.GetDashboardTimeoutEnabled();
            }
            catch (System.Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }

        }

        /// <summary>
        /// Sets whether or not the dashboard timeout is enabled
        /// </summary>
        /// <param name="timeOutEnabled"></param>
        public void SetDashboardTimeoutEnabled(bool timeOutEnabled)
        {
            try
            {
                mMailSettingsDAO.SetDashboardTimeoutEnabled(timeOutEnabled);
            }
            catch (Exception ex)
            {
                throw WCFHelpers.ConvertToFaultException(ex);
            }
        }

        /// <summary>
        /// Gets whether or not the dashboard should show the backup reminder window
        /// </summary>
        /// <returns></returns>
        public bool GetShowBackupDialog()
        {
            try
            {
                return mMailSettingsDAO.GetShowBackupDialog();
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }

        /// <summary>
        /// Sets whether or not the dashboard should show the backup reminder window
        /// </summary>
        /// <param name="bShowBackupDialog"></param>
        public void SetShowBackupDialog(bool bShowBackupDialog)
        {
            try
            {
                mMailSettingsDAO.SetShowBackupDialog(bShowBackupDialog);
            }
            catch (System.Exception ex)
            {
                WCFExceptionMsg ewcf = new WCFExceptionMsg(ex.Message);
                throw new FaultException<WCFExceptionMsg>(ewcf, new FaultReason(ewcf.ErrorMsg), new FaultCode("Sender"));
            }
        }
        #endregion
    }
}
