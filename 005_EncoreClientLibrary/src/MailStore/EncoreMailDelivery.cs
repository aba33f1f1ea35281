/*
 * Polls two pickup folders on timers and runs the start-up and shutdown of the local mail and
 * webmail services. Both timers fire every 5 seconds and reschedule themselves. The gateway timer
 * hands each per-gateway subfolder to an SmtpClient, and the mail store timer delivers .EML files
 * into user mailboxes through the shared MailStore. Start-up does several things in order: it
 * checks the licence, opens firewall ports, rewrites the Apache, Roundcube and PHP config and
 * ensures the Apache service is installed and restarted. It then starts background tasks that copy
 * contacts and named-user identities into the Roundcube SQLite database. The flag mRunning and two
 * lock objects keep start, stop and timer passes from overlapping, and a settings change triggers
 * a full stop then start.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Classes;
using EncoreLibrary.SQLDBs;
using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.MailStore
{
    /// <summary>
    /// Each instance owns its own timers and locks but works through MailStore.GetInstance, so the
    /// mailbox storage it starts and stops can be shared with other code.
    /// </summary>
    public class EncoreMailDelivery
    {
        private IMailSettingsDAO mMailStoreSettingsDAO;
        private IUserDataDAO mUserDataDAO;
        private INamedUserDAO _namedUserDAO;
        private MailStore mMailStore;
        private System.Timers.Timer mMailStoreMsgCheckTimer;
        private System.Timers.Timer mGatewayMsgCheckTimer;
        /// <summary>
        /// True between a successful StartMailDelivery and the next StopMailDelivery. Timer
        /// handlers read it to decide whether to re-arm themselves.
        /// </summary>
        private bool mRunning;
        /// <summary>
        /// Serialises mail store timer passes with start and stop. Start and stop always take
        /// mGatewayLockObj first and this one second, and each timer handler takes only one, so the
        /// fixed order keeps them from deadlocking.
        /// </summary>
        private object mMailStoreLockObj;
        private object mGatewayLockObj;
        /// <summary>
        /// Default until Start assigns it. Only WebMailNamedUserIdentitySync observes it.
        /// </summary>
        private CancellationToken _cancellationToken;
        /// <summary>
        /// Starts equal to the wait, so the very first gateway pass is already a retry pass.
        /// </summary>
        private int m_iSMTPGatewayRetry = SMTPGatewayRetryWait;
        private const int SMTPGatewayRetryWait = 120;
        /// <summary>
        /// MinValue means "refresh inbox counts on the next pass". It is the start value and is
        /// reset after each delivered message.
        /// </summary>
        private DateTime _lastInboxCountUpdate = DateTime.MinValue;

        public EncoreMailDelivery(IMailSettingsDAO mailStoreSettingsDAO, 
            IUserDataDAO userDataDAO,
            IMailDeliveryFolderDAO mailDeliveryFolderDAO,
            INamedUserDAO namedUserDAO)
        {
            mMailStoreSettingsDAO = mailStoreSettingsDAO;
            mUserDataDAO = userDataDAO;
            mMailStore = MailStore.GetInstance(mailStoreSettingsDAO, userDataDAO, mailDeliveryFolderDAO, namedUserDAO);
            // Both timers keep AutoReset at its default. Each handler stops its timer while it
            // works, so a slow pass is never overlapped by the next tick.
            mMailStoreMsgCheckTimer = new System.Timers.Timer(5000);
            mMailStoreMsgCheckTimer.Enabled = false;
            mMailStoreMsgCheckTimer.Elapsed += new ElapsedEventHandler(mMailStoreMsgCheckTimer_Elapsed);

            mGatewayMsgCheckTimer = new System.Timers.Timer(5000);
            mGatewayMsgCheckTimer.Enabled = false;
            mGatewayMsgCheckTimer.Elapsed += new ElapsedEventHandler(mGatewayMsgCheckTimer_Elapsed);

            mRunning = false;

            mMailStoreLockObj = new object();
            mGatewayLockObj = new object();

            // Any settings change restarts delivery synchronously on the thread that raises the
            // event, so new ports and folders are picked up by the firewall rules, the web config
            // and the timers.
            mMailStoreSettingsDAO.OnSettingsUpdated += new EventHandler(mMailStoreSettingsDAO_OnSettingsUpdated);

            _namedUserDAO = namedUserDAO;
        }

        private void mMailStoreSettingsDAO_OnSettingsUpdated(object sender, EventArgs e)
        {
            // StartMailDelivery skips all work while mRunning is true, so stopping first is what
            // makes the restart happen. The null argument fills the unused thread-pool state
            // parameter.
            StopMailDelivery();
            StartMailDelivery(null);
        }

        /// <summary>
        /// Gets its gateway from the folder name and passes each pickup subfolder to a new
        /// SmtpClient. Failures in listing folders or in one gateway are logged and end the pass
        /// early, and the next timer tick tries again.
        /// </summary>
        private void ProcessIncomingGatewayMessages()
        {
            try
            {
                string pickUpDir = mMailStoreSettingsDAO.GetEncoreClientMailGatewayMsgPickUpDir();
                bool isRetry = false;

                // Counts passes: with a start of 120, pass 1 gives 121 and is a retry, then passes
                // 2 to 120 count 1 to 119, and the next pass hits 120 and is a retry again. So
                // every 120th pass, at least 10 minutes at the 5 second interval, asks SmtpClient
                // to retry earlier failures.
                this.m_iSMTPGatewayRetry++;

                if (this.m_iSMTPGatewayRetry >= SMTPGatewayRetryWait)
                {
                    Logger.LogEssential("Retrying previously failed messages (if any)");
                    this.m_iSMTPGatewayRetry = 0;
                    isRetry = true;
                }

                // Each direct subfolder of the pickup folder is treated as one gateway, and its
                // folder name is the lookup key for GetGateway.
                string[] gatewayDirList = Directory.GetDirectories(pickUpDir);
                foreach (string directory in gatewayDirList)
                {
                    string gatewayName = Path.GetFileName(directory);
					
					//Get the gateway based on the GatewayName(ClientCode)
					EncoreClientGateway foundGateway = mUserDataDAO.GetGateway(gatewayName);
					
                    Classes.SmtpClient smtpClient = new Classes.SmtpClient();
                    // The gateway from GetGateway is passed on as returned, even when no match was
                    // found.
                    smtpClient.ProcessPickUpDir(directory, foundGateway, isRetry);
                }
            }
                    catch (Exception e)
            {
                Logger.LogException("EncoreMailDelivery::ProcessIncomingGatewayMessages", e);
            }
        }

        /// <summary>
        /// Delivers each waiting mail file to the mailbox named by its file name, then refreshes
        /// inbox counts. An error on one file is logged and the loop moves to the next file. An
        /// error listing the folder or updating counts ends the pass.
        /// </summary>
        private void ProcessIncomingMailStoreMessages()
        {
            try
            {
                // The ? wildcards let the extension run a little past EML. Files still being
                // written are told apart by the .$$$ ending checked below.
                string[] mailFileNames = Directory.GetFiles(mMailStoreSettingsDAO.GetEncoreClientMailDeliveryMsgPickUpDir(), "*.EML??");
                foreach (string mailFileName in mailFileNames)
                {
                    if (!mailFileName.EndsWith(".$$$"))
                    {
                        string userName = Path.GetFileName(mailFileName).Split('@')[0];

						try
						{                   
                            // Creates the mailbox folder on first delivery. StoreMsg is still
                            // called when the user cannot be found, and its failure is caught
                            // below.
                            CheckUserFolder(userName);

                            //deliver to local mail store						
                            mMailStore.StoreMsg(userName, mailFileName);

                            //update last inbox count update time, if last mail was delivered
                            if (_lastInboxCountUpdate != DateTime.MinValue)
                            {
                                //not updating immediately, because mutliple mails can be received in quick succession
                                //we use min, to mark the fact that atleast one mail was received since last inbox count update
                                _lastInboxCountUpdate = DateTime.MinValue;
                            }
						}
						catch (Exception ex)
						{
                            Logger.LogException("ProcessIncomingMailStoreMessages1", ex);
						}
                    }
                }

                //update only once a minute
                if(_lastInboxCountUpdate.AddMinutes(1) < DateTime.UtcNow)
                {
                    mMailStore.UpdateInboxCounts();
                    _lastInboxCountUpdate = DateTime.UtcNow;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("ProcessIncomingMailStoreMessages2", ex);                
            }
        }

        /// <summary>
        /// Only acts when the user's folder under the repository base is missing. A mailbox is
        /// added only for users known to mUserDataDAO, and unknown names are just logged.
        /// </summary>
        private void CheckUserFolder(string userName)
        {           
            string userFolder = Path.Combine(mMailStoreSettingsDAO.GetMailBoxRepositoryBaseFolder(), userName);
            if (!Directory.Exists(userFolder))
            {                
                UserData user = mUserDataDAO.GetUser(userName);
                if (user != null)
                {
                    Logger.LogEssential("Creating user repositry " + userName);
                    mMailStore.AddMailBox(user);
                }
                else
                {
                    Logger.LogEssential("Error Creating user repositry " + userName + ", not found");
                }                
            }
        }

        /// <summary>
        /// The lock stops this handler from running alongside start or stop. A tick already
        /// dispatched when stop ran still does one pass but finds mRunning false and leaves the
        /// timer off.
        /// </summary>
        private void mGatewayMsgCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock(mGatewayLockObj)
            {
                mGatewayMsgCheckTimer.Stop();                    
                ProcessIncomingGatewayMessages();                    
                // Re-arming only while running is what lets StopMailDelivery end the cycle even if
                // it runs while a pass is in progress.
                if (mRunning)
                {
                    mGatewayMsgCheckTimer.Start();
                }
            }
        }

        /// <summary>
        /// Same stop, process, re-arm pattern as the gateway handler, under its own lock, so the
        /// two folders are polled independently.
        /// </summary>
        private void mMailStoreMsgCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (mMailStoreLockObj)
            {
                mMailStoreMsgCheckTimer.Stop();                
                ProcessIncomingMailStoreMessages();                
                if (mRunning)
                {
                    mMailStoreMsgCheckTimer.Start();
                }
            }
        }

        /// <summary>
        /// Opens inbound TCP rules for the configured SMTP, POP3 and IMAP ports. The TLS ports are
        /// added only when TLS is enabled. Because the prefix ends in '_', rule names come out as
        /// "EncoreClientHost__SMTP" and so on.
        /// </summary>
        private void SetupFirewall()
        {
            string name = "EncoreClientHost_";

            FirewallHelper.AddTCPInbound(name + "_SMTP", mMailStoreSettingsDAO.GetSmtpPort());
            FirewallHelper.AddTCPInbound(name + "_POP3", mMailStoreSettingsDAO.GetPop3Port());
            FirewallHelper.AddTCPInbound(name + "_IMAP", mMailStoreSettingsDAO.GetImap4Port());

            if (mMailStoreSettingsDAO.GetEnableTLS())
            {
                FirewallHelper.AddTCPInbound(name + "_SMTP_TLS", mMailStoreSettingsDAO.GetSmtpPortTLS());
                FirewallHelper.AddTCPInbound(name + "_POP3_TLS", mMailStoreSettingsDAO.GetPop3PortTLS());
                FirewallHelper.AddTCPInbound(name + "_IMAP_TLS", mMailStoreSettingsDAO.GetImap4PortTLS());
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread from Start, or synchronously from a settings change. An
        /// invalid licence only logs and leaves everything stopped. Any exception during start-up
        /// is logged, and mRunning may then already be true with only part of the services up.
        /// </summary>
        private void StartMailDelivery(object stateInfo)
        {
            try
            {
                // Runs before any config text is built, so string handling does not depend on a
                // Turkish culture on the host machine.
                HelperUtils.OverrideTurkishCultureToEnglish("StartMailDelivery");

                ClientDetails details = mMailStoreSettingsDAO.GetAccountDetails();

                if (!details.ValidLicenseKey )
                {
                    Logger.LogError("*** StartMailDelivery::Start() ***, Invalid License Key Detected. AccountID[" + details.AccountID + "] LicenseKey[" + details.LicenseKey + "]");
                }
                else
                {
                    if (!mRunning)
                    {
                        // Taking both locks in the same order as StopMailDelivery waits out any
                        // timer pass in progress before the state changes.
                        lock (mGatewayLockObj)
                        {
                            lock (mMailStoreLockObj)
                            {
                                // Set before the slow set-up steps. A second start arriving
                                // meanwhile waits on the locks and then sees true, so it does
                                // nothing.
                                mRunning = true;

                                //update windows firewall for mail services
                                SetupFirewall();

                                // Blocks while the Apache service is installed and restarted. The
                                // timers only start after it returns.
                                WebMailConfigSync();

                                // The contacts copy runs on its own task and is skipped once the
                                // settings record that the address book was exported.
                                if (!mMailStoreSettingsDAO.GetAddressBookExported())
                                {
                                    Task.Factory.StartNew(() => WebMailContactsExport());
                                }

                                // Runs on every start, in the background, so a missing Roundcube
                                // database does not hold up mail delivery.
                                Task.Factory.StartNew(() => WebMailNamedUserIdentitySync());

                                // The mailbox service starts before the timers so the first poll
                                // has a running store to deliver into.
                                mMailStore.Start();
                                mMailStoreMsgCheckTimer.Start();
                                mGatewayMsgCheckTimer.Start();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreMailDelivery::StartMailDelivery", ex);
            }
        }

        private void StopMailDelivery()
        {
            // mRunning is read before locking, so a stop while already stopped does nothing and
            // never waits on a timer pass.
            if (mRunning)
            {
                lock (mGatewayLockObj)
                {
                    lock (mMailStoreLockObj)
                    {
                        mRunning = false;
                        // Inside both locks, so no timer pass is running. Stopping the timers here
                        // also covers a tick that re-armed just before the locks were taken.
                        mMailStore.Stop();
                        mMailStoreMsgCheckTimer.Stop();
                        mGatewayMsgCheckTimer.Stop();
                    }
                }
            }
        }

        
        /// <summary>
        /// Copies contacts from the older webmail database into Roundcube's database once. The loop
        /// waits in 30 second steps until the Roundcube database file exists, then makes one
        /// attempt. The finally block ends the loop whether or not that attempt worked. Unlike the
        /// identity sync, the wait does not observe the cancellation token.
        /// </summary>
        private void WebMailContactsExport()
        {
            bool exportDone = false;
            do
            {
                //roundcube data base path
                if (File.Exists(HelperUtils.RoundCubeDataBasePath))
                {
                    Logger.LogEssential("WebMailContactsExport:Attempting to export contacts");

                    string connStrAllavo =
                    string.Format("Data Source={0};",
                        Path.Combine(HelperUtils.HostDataPath, "Webmail", "system.db"));

                    string connStrRoundCube =
                      string.Format("Data Source={0};",
                        HelperUtils.RoundCubeDataBasePath);

                    // Loaded once and then filtered per user below, so each user's contacts are
                    // read from the source database only one time.
                    List<AllavoContact> allavoContacts = new List<AllavoContact>();
                    try
                    {
                        SQLiteDatabase allavoDataBase = new SQLiteDatabase(connStrAllavo);
                        SQLiteDatabase roundCubeDataBase = new SQLiteDatabase(connStrRoundCube);

                        SqlParameterList parameters = new SqlParameterList();

                        // Only live contacts that were entered by hand are copied. Deleted rows
                        // and auto-created addresses are left out.
                        string scriptContacts = "SELECT * FROM awm_addr_book WHERE deleted = 0 and auto_create = 0";
                        DataTable contactsDataSet = allavoDataBase.ExecuteQuery(scriptContacts, parameters);

                        Logger.LogEssential("WebMailContactsExport:Looking for allavo contacts");
                        foreach (DataRow dataRow in contactsDataSet.Rows)
                        {                            
                            AllavoContact contact = new AllavoContact(dataRow);
                            allavoContacts.Add(contact);
                        }
                        Logger.LogEssential(string.Format("WebMailContactsExport:Found {0} contacts", allavoContacts.Count()));

                        //get webmail users
                        string scriptUsers = "SELECT * FROM awm_accounts WHERE (deleted=0) AND id_user in (SELECT id_user FROM awm_addr_book WHERE deleted=0)";
                        DataTable usersDataSet = allavoDataBase.ExecuteQuery(scriptUsers, parameters);

                        Logger.LogEssential(string.Format("WebMailContactsExport:Found {0} users", usersDataSet.Rows.Count));
                        foreach (DataRow dataRow in usersDataSet.Rows)
                        {                            
                            int originalUserId = Convert.ToInt32(dataRow["id_user"]);
                            string originalUserName = dataRow["mail_inc_login"].ToString();

                            long roundCubeUserId = 0;

                            // Each user has its own try. If one user fails, that user's contacts
                            // are written to a vcf file and the export goes on with the next user.
                            try
                            {                                                                                                                
                                SqlParameterList sqlParams = new SqlParameterList();
                                // The email is lower-cased so it matches Roundcube user names
                                // created here, and the same list is bound to the lookup, insert
                                // and identity statements.
                                sqlParams.Add("@email", dataRow["email"].ToString().ToLower());
                                sqlParams.Add("@mailHost", "127.0.0.1");
                                sqlParams.Add("@friendlyName", dataRow["friendly_nm"].ToString());
                                sqlParams.Add("@signature", dataRow["signature"].ToString());
                                
                                //does usetr already exist
                                string checkUserScript = "SELECT user_id FROM users WHERE username = @email";
                                DataTable checkUserTable = roundCubeDataBase.ExecuteQuery(checkUserScript, sqlParams);
                                if (checkUserTable.Rows.Count == 0)
                                {
                                    //not found, create new user
                                    string insertUserScript = "INSERT INTO users VALUES (NULL,@email,@mailHost,DATETIME(),NULL,NULL,NULL,NULL,NULL)";
                                    // The new row's id becomes the owner of the identity and
                                    // contacts inserted below.
                                    roundCubeUserId = roundCubeDataBase.ExecuteNonQueryGetLastInsertID(insertUserScript, sqlParams);
                                }
                                else
                                {
                                    //found user. get user id
                                    roundCubeUserId = Convert.ToInt32(checkUserTable.Rows[0]["user_id"]);
                                }

                                sqlParams.Add("@rcUserId", roundCubeUserId);
                               
                                string checkIdentityScript = "SELECT EXISTS(SELECT 1 FROM identities WHERE email = @email)";
                                roundCubeDataBase.ExecuteQuery(checkIdentityScript, sqlParams);
                                // An identity is inserted only when no identity with this email
                                // exists for any user.
                                if (Convert.ToInt32(roundCubeDataBase.ExecuteQuery(checkIdentityScript, sqlParams).Rows[0][0]) == 0)
                                {
                                    //insert identity if not there
                                    string insertIdentityScript = "INSERT INTO identities VALUES (NULL,@rcUserId,DATETIME(),0,1,@friendlyName,'',@email,'','',@signature,0)";                                   
                                    roundCubeDataBase.ExecuteNonQuery(insertIdentityScript, sqlParams);
                                }
                                                                
                                // Contacts are matched to the account by the source user id, not
                                // by email.
                                foreach (AllavoContact contact in allavoContacts.Where(c => c.userId == originalUserId))
                                {                                    
                                    SqlParameterList sqlContactParams = new SqlParameterList();

                                    string vCard;
                                    string words;
                                    vCard = VCardHelper.CreateVCard(contact, out words);

			                        string scriptInsertContact = "INSERT INTO contacts VALUES (NULL,@rcUserId,DATETIME(),0,@name,@allEmails,@firstName,@lastName,@vcard,@words)";

                                    sqlContactParams.Add("@rcUserId", roundCubeUserId);
                                    sqlContactParams.Add("@name", contact.name);

                                    //construct emailsCSV                                    
                                    string emailsCSV = contact.homeEmail +
                                        (!string.IsNullOrEmpty(contact.businessEmail) ? "," + contact.businessEmail : "") +
                                        (!string.IsNullOrEmpty(contact.otherEmail) ? "," + contact.otherEmail : "");

                                    sqlContactParams.Add("@allEmails", emailsCSV);
                                    sqlContactParams.Add("@firstName", contact.firstName);
                                    sqlContactParams.Add("@lastName", contact.lastName);
                                    sqlContactParams.Add("@vcard", vCard);
                                    sqlContactParams.Add("@words", words);
                                    
                                    roundCubeDataBase.ExecuteNonQuery(scriptInsertContact, sqlContactParams);
                                }
                            }
                            catch (Exception ex)
                            {                                
                                SaveContactsToDisk(allavoContacts.Where(c => c.userId == originalUserId), originalUserName);
                                Logger.LogException("WebMailContactsExport::1", ex);                                
                            }
                        }

                        // Reached only when the whole user loop finishes. Failures of single users
                        // are already caught above, so the flag is still set after them, and the
                        // export never runs again on later starts.
                        mMailStoreSettingsDAO.SetAddressBookExported(true);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("WebMailContactsExport::2", ex);                        
                    }
                    finally
                    {
                        // Set in finally, so an error reading the source database also ends the
                        // loop without setting the exported flag. The next start then tries again.
                        exportDone = true;
                    }
                }
                else
                {
                    Logger.LogEssential("WebMailContactsExport: Roundcube databse not present.  Waiting 30 seconds");
                    Thread.Sleep(30000);
                }
            } while (!exportDone);
        }

        /// <summary>
        /// Builds Roundcube identities for each named user once the Roundcube database exists. It
        /// waits on the token's handle, so a cancelled token both cuts the 30 second wait short and
        /// stops the loop. One try wraps all named users, so the first error ends the whole sync,
        /// and the finally block still marks it done.
        /// </summary>
        private void WebMailNamedUserIdentitySync()
        {
            bool exportDone = false;
            while (!exportDone && !_cancellationToken.IsCancellationRequested)
            {
                if (File.Exists(HelperUtils.RoundCubeDataBasePath))
                {
                    Logger.LogEssential("EncoreMailDelivery::WebMailNamedUserIdentitySync: Attempting to sync Named User identities");
                    try
                    {
                        //Get Client Named User list
                        foreach (ClientNamedUser namedUser in _namedUserDAO.GetNamedUsersList())
                        {
                            //get email addresses
                            List<string> namedUserEmailAddresses = _namedUserDAO.GetNamedUserEmails(namedUser.UniqueID);

                            List<UserData> namedUserAssignments = mUserDataDAO.GetNamedUserAssignedUserData(_namedUserDAO.GetNamedUserAssignments(namedUser.UniqueID));

                            // A named user with no email list or no assignment list gets no
                            // identities, and the loop moves on.
                            if(namedUserEmailAddresses != null && namedUserAssignments != null)
                            {
                                foreach(string eContact in namedUserEmailAddresses)
                                {
                                    //create Named User's Identities					
                                    _namedUserDAO.CreateNamedUserEmailRoundCubeIdentity(eContact, 
                                        namedUser, namedUserAssignments, namedUserEmailAddresses);
                                }
                            }                            
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException("EncoreMailDelivery::WebMailNamedUserIdentitySync()", ex);
                    }
                    finally
                    {
                        exportDone = true;
                    }
                }
                else
                {
                    Logger.LogEssential("EncoreMailDelivery::WebMailNamedUserIdentitySync: Roundcube database not present.  Waiting 30 seconds");
                    _cancellationToken.WaitHandle.WaitOne(30000);
                }
            }
        }

        /// <summary>
        /// Fallback for a user whose contacts could not be inserted. It saves their vCards, one
        /// after another, to a file under the host data folder. An empty username gets a new GUID
        /// as its file name, so those files never collide. A file with the same name is
        /// overwritten.
        /// </summary>
        private void SaveContactsToDisk(IEnumerable<AllavoContact> contacts, string username)
        {            
            try
            {                
                StringBuilder sb = new StringBuilder();

                foreach (AllavoContact contact in contacts)
                {
                    string vCard;
                    string words;
                    vCard = VCardHelper.CreateVCard(contact, out words);

                    sb.AppendLine(vCard);
                }

                File.WriteAllText(Path.Combine(HelperUtils.HostDataPath,
                    (!string.IsNullOrEmpty(username) ? username : Guid.NewGuid().ToString()) + "-WebMailContacts.vcf"), sb.ToString());
            }
            catch (Exception ex)
            {
                Logger.LogException("SaveContactsToDisk", ex);
            }
        }

        /// <summary>
        /// Creates the log and data folders the web server and Roundcube write to, rewrites their
        /// config, installs the Apache service if needed and then always restarts it so the new
        /// config is loaded. The boolean from WriteWebMailConfig is not checked, so the restart
        /// happens even after a config error.
        /// </summary>
        private void WebMailConfigSync()
        {
            HelperUtils.CreateDirectory(Path.Combine(HelperUtils.ApachePath, "logs"));
            HelperUtils.CreateDirectory(Path.Combine(HelperUtils.ApachePath, "htdocs", "roundcube", "logs"));
            HelperUtils.CreateDirectory(Path.Combine(HelperUtils.HostLogsPath, "RoundCube"));
            HelperUtils.CreateDirectory(Path.Combine(HelperUtils.HostDataPath, "RoundCube"));

            //write configuration
            WriteWebMailConfig();

            try
            {
                //Check if webmail service already installed
                ServiceController sc = new ServiceController("EncoreClientApache");

                Logger.LogDiagnostic("Checking  for EncoreClientApache service");
                // Detects the service by listing installed services, so a missing service leads to
                // installing it rather than to an exception.
                ServiceController serviceInstalled = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == "EncoreClientApache");                
                if (serviceInstalled == null)
                {
                    Logger.LogEssential("EncoreClientApache service not present - attempting installation");
                    string exePath = Path.Combine(HelperUtils.ApachePath, "bin", "httpd.exe");
                    string args = "-k install -n EncoreClientApache";                   
                    // Runs the bundled httpd.exe to register itself as a service under that name,
                    // and waits for it to exit before the restart below.
                    Process p = new Process()
                    {
                        StartInfo = new ProcessStartInfo()
                        {
                            FileName = exePath,
                            Arguments = args
                        }
                    };

                    p.Start();
                    p.WaitForExit();
                    Logger.LogEssential("EncoreClientApache successfully installed");
                }
                else
                {
                    Logger.LogDiagnostic("EncoreClientApache already installed");
                }

            }
            catch(Exception ex)
            {
                Logger.LogException("EncoreMailDelivery::WebMailConfigSync::EncoreClientApacheInstall", ex);
            }

            // restart services
            Logger.LogEssential("Restarting EncoreClientApache service");
             
            // Runs outside the try above, so an error stopping or starting the service reaches
            // StartMailDelivery's handler instead of being logged here.
            SystemManager manager = new SystemManager();
            manager.StopServices(new string[] { "EncoreClientApache" });
            manager.StartServices(new string[] { "EncoreClientApache" });
        }

        /// <summary>
        /// Patches three config files in place by replacing whole lines found by their starting
        /// text. Each file has its own try, so an error in one still lets the others be written. A
        /// missing file is skipped and counts as success. The result is false if any file failed.
        /// </summary>
        private bool WriteWebMailConfig()
        {
            bool success = true;

            string hostPathAdditionalComponents = string.Empty;
            // Path.Combine ignores the empty middle part, giving
            // HostPath\EncoreClientRoundCube\Apache24.
            string roundCubeFullPath = Path.Combine(HelperUtils.HostPath, hostPathAdditionalComponents,
                "EncoreClientRoundCube", "Apache24");

            try
            {   //edit httpd.conf						
                string httpdConfPath = Path.Combine(roundCubeFullPath, "conf", "httpd.conf");
                if (File.Exists(httpdConfPath))
                {
                    string[] httpdLines = File.ReadAllLines(httpdConfPath);

                    // Each key must start exactly one line. No match makes IndexOf return -1 and
                    // indexing throw, and two matches make SingleOrDefault throw. Either way the
                    // write below is skipped and this part is logged as failed. Lines with leading
                    // spaces or a '#' in front never match.
                    int iIndexToReplace = Array.IndexOf(httpdLines,
                        httpdLines.SingleOrDefault(l => l.StartsWith("Define SRVROOT")));
                    // Apache wants forward slashes, so "C:\Host\EncoreClientRoundCube\Apache24"
                    // becomes Define SRVROOT "C:/Host/EncoreClientRoundCube/Apache24".
                    httpdLines[iIndexToReplace] = "Define SRVROOT" + " \"" + roundCubeFullPath.Replace("\\", "/") + "\"";

                    iIndexToReplace = Array.IndexOf(httpdLines,
                        httpdLines.SingleOrDefault(l => l.StartsWith("Listen")));
                    httpdLines[iIndexToReplace] = string.Format("{0} {1}", "Listen",
                        this.mMailStoreSettingsDAO.GetWebServerPort());

                    iIndexToReplace = Array.IndexOf(httpdLines,
                        httpdLines.SingleOrDefault(l => l.StartsWith("ServerName")));
                    // ServerName points at the loopback address and the same port as Listen.
                    httpdLines[iIndexToReplace] = string.Format("{0} {1}", "ServerName",
                        "127.0.0.1:" + this.mMailStoreSettingsDAO.GetWebServerPort());

                    File.WriteAllLines(httpdConfPath, httpdLines);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreMailDelivery::WriteWebMailConfig:Apache", ex);
                success = false;
            }

            try
            {   //edit config.inc.php
                string rootPath = Path.Combine(roundCubeFullPath, "htdocs", "roundcube");
                string configPath = Path.Combine(rootPath, "config", "config.inc.php");
                string configPasswordPath = Path.Combine(rootPath, "plugins", "password", "config.inc.php");

                if (File.Exists(configPath))
                {
                    // The default name and logo path are used unless CustomBrandingManager returns
                    // an instance.
                    string productName = "DORTARO Webmail";
                    string locationLogo = Path.Combine("images", "logo.ico");

                    CustomBrandingManager customBrandingManager = CustomBrandingManager.GetInstance();
                    if (customBrandingManager != null)
                    {
                        productName = customBrandingManager.WebMailProductName;
                        locationLogo = Path.Combine("images", "customlogo.ico");
                        // The custom logo is saved into the elastic skin's images folder, so the
                        // skin_logo path written below resolves to it.
                        customBrandingManager.WebmailLogo.Save(Path.Combine(rootPath, "skins", "elastic", locationLogo));
                    }

                    string[] configLines = File.ReadAllLines(configPath);

                    int iIndexToReplace = Array.IndexOf(configLines, configLines.SingleOrDefault(l => l.StartsWith("$config['imap_host']")));
                    // Webmail reaches the local IMAP and SMTP services on the loopback address
                    // with the configured plain ports, not the TLS ones.
                    configLines[iIndexToReplace] = string.Format("{0} = '{1}:{2}';", "$config['imap_host']", "127.0.0.1", this.mMailStoreSettingsDAO.GetImap4Port());

                    iIndexToReplace = Array.IndexOf(configLines, configLines.SingleOrDefault(l => l.StartsWith("$config['smtp_host']")));
                    configLines[iIndexToReplace] = string.Format("{0} = '{1}:{2}';", "$config['smtp_host']", "127.0.0.1", this.mMailStoreSettingsDAO.GetSmtpPort());

                    iIndexToReplace = Array.IndexOf(configLines, configLines.SingleOrDefault(l => l.StartsWith("$config['db_dsnw']")));
                    configLines[iIndexToReplace] = "$config['db_dsnw']" + " = 'sqlite:///" + HelperUtils.RoundCubeDataBasePath.Replace("\\", "/") + "';";

                    iIndexToReplace = Array.IndexOf(configLines, configLines.SingleOrDefault(l => l.StartsWith("$config['log_dir']")));
                    configLines[iIndexToReplace] = "$config['log_dir']" + " = '" + Path.Combine(HelperUtils.HostLogsPath, "RoundCube").Replace("\\", "/") + "';";

                    iIndexToReplace = Array.IndexOf(configLines, configLines.SingleOrDefault(l => l.StartsWith("$config['max_message_size']")));
                    // The setting is divided by 1024 and written in K. For example, 10485760
                    // becomes '10240K'.
                    configLines[iIndexToReplace] = string.Format("{0} = '{1}K';", "$config['max_message_size']",
                        this.mMailStoreSettingsDAO.GetSmtpMaxMessageSize() / 1024);

                    iIndexToReplace = Array.IndexOf(configLines, configLines.SingleOrDefault(l => l.StartsWith("$config['product_name']")));
                    configLines[iIndexToReplace] = "$config['product_name']" + " = '" + productName + "';";

                    iIndexToReplace = Array.IndexOf(configLines, configLines.SingleOrDefault(l => l.StartsWith("$config['skin_logo']")));
                    // The logo path is made root-relative with forward slashes, for example
                    // "/images/logo.ico".
                    configLines[iIndexToReplace] = "$config['skin_logo']" + " = '/" + locationLogo.Replace("\\", "/") + "';";

                    File.WriteAllLines(configPath, configLines);
                }
                if (File.Exists(configPasswordPath))
                {
                    string[] configLines = File.ReadAllLines(configPasswordPath);

                    int iIndexToReplace = Array.IndexOf(configLines, configLines.SingleOrDefault(l => l.StartsWith("$config['password_db_dsn']")));
                    // Points the password plugin at the system data database instead of the
                    // Roundcube one.
                    configLines[iIndexToReplace] = "$config['password_db_dsn']" + " = 'sqlite:///" + HelperUtils.SystemDataDataBasePath.Replace("\\", "/") + "';";

                    File.WriteAllLines(configPasswordPath, configLines);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreMailDelivery::WriteWebMailConfig:RoundCube", ex);
                success = false;
            }

            try
            {   //edit php.ini
                string phpConfPath = Path.Combine(HelperUtils.HostPath, hostPathAdditionalComponents, "EncoreClientRoundCube",
                    "php", "php.ini");
                if (File.Exists(phpConfPath))
                {
                    string[] phpLines = File.ReadAllLines(phpConfPath);

                    int iIndexToReplace = Array.IndexOf(phpLines, phpLines.SingleOrDefault(l => l.StartsWith("smtp_port")));
                    // Keeps PHP's SMTP port in step with the configured mail server port.
                    phpLines[iIndexToReplace] = string.Format("{0} = {1}",
                        "smtp_port", this.mMailStoreSettingsDAO.GetSmtpPort());

                    File.WriteAllLines(phpConfPath, phpLines);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("EncoreMailDelivery::WriteWebMailConfig:PHP", ex);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Queues start-up on the thread pool so the caller is not blocked by the licence check,
        /// firewall changes or the Apache restart. The token is kept for the identity sync only and
        /// does not stop the timers.
        /// </summary>
        public void Start(CancellationToken cancellationToken)
        {
			ThreadPool.QueueUserWorkItem(StartMailDelivery);
            _cancellationToken = cancellationToken;
        }

        /// <summary>
        /// Stops the timers and the mail store. It does not cancel background export or sync tasks
        /// already running.
        /// </summary>
        public void Stop()
        {			
            StopMailDelivery();            
        }        
    }
}
