/*
 * Declares the request-reply WCF service contract through which clients read and change the mail
 * service's settings. Each value has a Get operation and often a matching Set. The contract
 * extends IDataSync, so those inherited operations are exposed on the same endpoint. It names
 * IDataSyncCallBack as its callback contract, which makes the channel duplex: the service can call
 * the client back over the same connection. Each call here is independent, and nothing in the
 * contract orders calls or groups several values into one change, except GetSettings, which
 * returns a version and the settings in one reply.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using System.Collections.Generic;
using System.ServiceModel;

namespace EncoreClientLibrary.Interfaces
{
	/// <summary>
	/// Because CallbackContract is set, only bindings that support duplex communication, such as
	/// NetTcpBinding or WSDualHttpBinding, can host this contract, and BasicHttpBinding cannot.
	/// Clients have to open the channel with a DuplexChannelFactory, or with a proxy given an
	/// InstanceContext that wraps their IDataSyncCallBack implementation.
	/// </summary>
	[ServiceContract(CallbackContract = typeof(IDataSyncCallBack))]
	public interface IMailSettingsWCF: IDataSync
	{
		/// <summary>
		/// WCF forbids two operations with the same name in one contract, and that includes the
		/// operations inherited from IDataSync. A new Get or Set therefore cannot overload an
		/// existing one unless OperationContract is given a distinct Name. Each operation's default
		/// action is built from its name, so renaming one breaks clients compiled against the old
		/// name. Declaring WCFExceptionMsg as the fault type lets clients catch
		/// FaultException&lt;WCFExceptionMsg&gt; for errors the service reports this way.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetEncoreBaseDir();

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		ClientDetails GetAccountDetails();
		/// <summary>
		/// ValidAccountDetails takes no argument, so it can only report on details the service
		/// already holds. To check new details, a client calls SetAccountDetails first and then
		/// this method.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool ValidAccountDetails();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetAccountDetails(ClientDetails clientDetails);
		/// <summary>
		/// These directory getters, like GetEncoreBaseDir above, have no matching setters in this
		/// contract. Clients can read the paths but cannot change them through it.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetMailBoxRepositoryBaseFolder();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetEncoreClientMailMsgPickUpBaseDir();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetEncoreClientMailRouterMsgPickUpDir();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetEncoreClientMailDeliveryMsgPickUpDir();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetEncoreClientMailGatewayMsgPickUpDir();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetEncoreClientCommsMsgPickUpBaseDir();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetEncoreClientCommsMsgForCommsPickUpDir();
		/// <summary>
		/// Version and settings come back in one reply, since WCF carries out parameters in the
		/// response message. Reading them together keeps the version matched to the settings it was
		/// taken with, which two separate calls could not guarantee.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void GetSettings(out int version, out SettingsCollection settings);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetWebServerPort();
		/// <summary>
		/// Void setters such as SetWebServerPort are still request-reply because IsOneWay is not
		/// set. The client waits for the reply and receives any WCFExceptionMsg fault the service
		/// raises, so a failed write does not go unnoticed by the caller.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetWebServerPort(int port);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetWebBaseFolder();
		/// <summary>
		/// POP3, IMAP and SMTP each have a plain port and a TLS port with separate getters and
		/// setters. The contract treats them as independent values and offers no call that sets
		/// both at once.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetPop3Port();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetPop3PortTLS();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetPop3Port(int port);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetPop3PortTLS(int port);
		/// <summary>
		/// The POP3 connection limits, idle timeout and bad-command count are read-only here, with
		/// no setters. The IMAP equivalents below are shaped the same way.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetPop3MaxConnections();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetPop3MaxConnectionsPerIP();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetPop3SessionIdleTimeout();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetPop3MaxBadCommands();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetPop3GreetingText();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetPop3GreetingText(string greeting);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetImap4Port();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetImap4PortTLS();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetImap4Port(int port);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetImap4PortTLS(int port);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetImapMaxConnections();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetImapMaxConnectionsPerIP();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetImapSessionIdleTimeout();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetImapMaxBadCommands();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetImapGreetingText();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetImapGreetingText(string greeting);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetSmtpPort();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetSmtpPortTLS();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetSmtpPort(int port);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetSmtpPortTLS(int port);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetSmtpGreetingText();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetSmtpGreetingText(string greeting);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetSmtpAuthRequired();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetSmtpAuthRequired(bool setting);
		/// <summary>
		/// SMTP, unlike POP3 and IMAP, exposes a writable limit: the maximum message size can be
		/// read and set, as can the transaction count further down.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetSmtpMaxMessageSize();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetSmtpMaxMessageSize(int size);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetDefaultUserName();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetDefaultUserName(string userName);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetLocalDomainList();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetLocalDomainList(string domainList);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetPostmaster();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetPostmaster(string strPostmaster);
		/// <summary>
		/// GetAPNList has no setter, and neither do GetSupportTelephone and GetSupportFax below.
		/// The alternate support telephone and fax further down can be both read and written.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		List<string> GetAPNList();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetSupportEmail();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetSupportEmail(string supportEmail);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetSupportTelephone();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetSupportFax();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetAutoStartClientComms();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetAutoStartClientComms(bool bAutoStartClientComms);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetExportChanges();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetExportChanges(bool bExportChanges);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetEnableScheduler();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetEnableScheduler(bool bEnableScheduler);
		/// <summary>
		/// Lists are sent whole. To add one prefix or number, a client reads the list, changes it
		/// and sends it back with SetPrefixes or SetNumbers. Those are two separate requests, and
		/// nothing in the contract stops the stored list changing between them.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		List<string> GetPrefixes();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetPrefixes(List<string> lstrPrefixes);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		List<string> GetNumbers();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetNumbers(List<string> lstrNumbers);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetFixupUsers();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetFixupUsers(bool bFixupUsers);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetEnableAlerts();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetEnableAlerts(bool bEnableAlerts);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetRetentionLimit();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetRetentionLimit(int iRetentionLimit);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetBackupLimit();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetBackupLimit(int iBackupLimit);
		/// <summary>
		/// The blank line between the attribute and the method has no effect, because C# attributes
		/// attach to the next declaration. GetWaitingForConfig is therefore still an exposed
		/// operation with its fault contract.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		
		bool GetWaitingForConfig();

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		
		void SetWaitingForConfig(bool bWaitingForConfig);
		
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetAltSupportEmail();

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetAltSupportEmail(string strAltSupportEmail);

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetAltSupportTelephone();

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetAltSupportTelephone(string strAltSupportTelephone);

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetAltSupportFax();

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetAltSupportFax(string strAltSupportFax);

		/// <summary>
		/// The flag is held apart from the Alt support email, telephone and fax above. A client
		/// that fills those in changes this flag in its own call.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetUseAltSupport();

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetUseAltSupport(bool bUseAltSupport);

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetMailboxIntegrityEnabled();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetMailboxIntegrityEnabled(bool enable);
		/// <summary>
		/// The downloaded-configuration state is exchanged as a ConfigState value in both
		/// directions. That type has to stay serializable by WCF and identical on client and
		/// service.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		ConfigState GetConfigDownloaded();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetConfigDownloaded(ConfigState eConfig);

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetHashedPasswords();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetHashedPasswords(bool bHashedPasswords);

		#region Ixmeren
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetIxmerenEnabled();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetIxmerenEnabled(bool bIxmerenEnabled);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetIxmerenPOP3Sync();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetIxmerenPOP3Sync(bool bIxmerenPOP3Sync);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetIxmerenAddress();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetIxmerenAddress(string strIxmerenAddress);
		
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetIxmerenPort();
		/// <summary>
		/// Same case as above: the attribute still binds to SetIxmerenPort across the blank line.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]

		void SetIxmerenPort(int iIxmerenPort);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetSyncActiveDays();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetSyncActiveDays(int iSyncActiveDays);
		/// <summary>
		/// DiscoverIxmeren returns a list whose length the contract does not bound, so callers have
		/// to handle an empty result before offering a choice of instance.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		List<IxmerenInstance> DiscoverIxmeren();
		/// <summary>
		/// The address and port are passed in rather than read from the stored values. A caller can
		/// therefore check a candidate endpoint before saving it with SetIxmerenAddress and
		/// SetIxmerenPort.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool TestIxmeren(string address, int port);
		#endregion Ixmeren

		/// <summary>
		/// Journaling exposes a getter for its enabled state, but only the key can be set here.
		/// Temporary accounts below follow the same shape. Neither feature can be switched on
		/// directly through an enabled setter in this contract.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetJournalingEnabled();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetJournalingKey();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetJournalingKey(string journalingKey);

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]

		bool GetTemporaryAccountsEnabled();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetTemporaryAccountsKey();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetTemporaryAccountsKey(string temporaryAccountsKey);

		/// <summary>
		/// The template body and subject are stored and set through separate operations. Changing
		/// both takes two requests, and a reader calling between them can see a new subject with an
		/// old body or the reverse.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetTemporaryAccountsTemplateBody();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetTemporaryAccountsTemplateBody(string temporaryAccountsTemplateBody);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetTemporaryAccountsTemplateSubject();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetTemporaryAccountsTemplateSubject(string temporaryAccountsTemplateSubject);
		/// <summary>
		/// Regions, LDAPSettings, EncoreServicesEnum and GTLicence, like the other complex types in
		/// these signatures, are serialized by WCF. Changing their members changes the wire format,
		/// so both ends must be built against the same definitions.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		Regions GetRegions();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetRegions(Regions regions);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetServiceRestartAlert();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetServiceRestartAlert(bool serviceRestartAlert);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]

		string GetServiceRestartAlertRecipients();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]

		void SetServiceRestartAlertRecipients(string serviceRestartAlertRecipients);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetClientType();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetClientType(string clientType);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetClientVersion();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetClientVersion(string clientVersion);
		/// <summary>
		/// LDAP settings travel as one LDAPSettings object, so SetLDAPSettings replaces the whole
		/// group in a single request rather than field by field.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		LDAPSettings GetLDAPSettings();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetLDAPSettings(LDAPSettings ldapSettings);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetMailbagEncryption();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetMailbagEncryption(bool mailbagEncryption);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetEnableAutoHold();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetEnableAutoHold(bool enableAutoHold);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetEnableTLS();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetEnableTLS(bool enableTLS);
		/// <summary>
		/// Client journaling is a separate group from the journaling values above. It has its own
		/// enabled flag, account and exclusions, each with a getter and a setter. Exclusions travel
		/// as a single string whose format this contract does not fix.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetClientJournalingEnabled();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetClientJournalingEnabled(bool clientJournalingEnabled);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetClientJournalingAccount();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetClientJournalingAccount(string clientJournalingAccount);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetClientJournalingExclusions();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetClientJournalingExclusions(string clientJournalingExclusions);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		EncoreServicesEnum GetEncoreServices();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetEncoreServices(EncoreServicesEnum encoreServices);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetAddressBookExported();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetAddressBookExported(bool addressBookExportedStatus);
		/// <summary>
		/// GetLicence is read-only, because the contract has no operation that sets the licence.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		GTLicence GetLicence();

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetBackupLocationDirectory();

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetBackupLocationDirectory(string backupLocationDirectory);

		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetEnableMailbagRepair();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetEnableMailbagRepair(bool enableMailbagRepair);

		/// <summary>
		/// Like the prefixes and numbers, the allowed entities are replaced as a complete list by
		/// SetEncoreAllowedEntities, never edited entry by entry.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		List<string> GetEncoreAllowedEntities();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetEncoreAllowedEntities(List<string> encoreAllowedEntities);

		/// <summary>
		/// Credentials travel as one opaque string in both directions. The contract does not fix
		/// its format, so client and service must agree on how it is built and read.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		string GetNetworkCredentials();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetNetworkCredentials(string blob);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetSmtpMaxTransactions();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetSmtpMaxTransactions(int transactions);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetEnableInboxToINBOX();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetEnableInboxToINBOX(bool enableInboxToINBOX);
		/// <summary>
		/// The dashboard timeout value and its enabled flag are separate operations. A client
		/// changing both makes two requests, and each can fail on its own.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		int GetDashboardTimeout();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetDashboardTimeout(int timeOut);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetDashboardTimeoutEnabled();
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetDashboardTimeoutEnabled(bool timeOutEnabled);
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		bool GetShowBackupDialog();
		/// <summary>
		/// The backup dialog flag, like every setting here, is written by a call that waits for the
		/// service's reply.
		/// </summary>
		[OperationContract, FaultContract(typeof(WCFExceptionMsg))]
		void SetShowBackupDialog(bool bShowBackupDialog);
	}
}
