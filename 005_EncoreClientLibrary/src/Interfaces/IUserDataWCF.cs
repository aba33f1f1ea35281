/*
 * Defines the duplex WCF contract for user accounts, gateways, policies and outbound filters, with
 * IUserDataWCFCallback receiving change notifications after a client subscribes. Each of these
 * four entities has save, delete, get and list operations, and gateways and policies can also be
 * asked whether they have users. Further operations authenticate users, check recipients and
 * message size for delivery, find a sender's policy and test whether an email is in use. All
 * operations except Subscribe and Unsubscribe declare WCFExceptionMsg faults.
 */
using System.ServiceModel;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

[ServiceContract(CallbackContract = typeof(IUserDataWCFCallback))]
public interface IUserDataWCF
{
    /// <summary>
    /// Registers the calling client for IUserDataWCFCallback notifications; Unsubscribe reverses
    /// it.
    /// </summary>
    [OperationContract]
    bool Subscribe();

    [OperationContract]
    bool Unsubscribe();

    /// <summary>
    /// Returns the error text through the out parameter next to the bool result.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool AuthenticateUser(string userName, string password, out string error);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void SaveUser(UserData udUser);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void SaveUserQuiet(UserData udUser);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeleteUser(UserData udUser);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    UserData GetUser(string strUsername);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    UserData DetermineUser(string user);

    /// <summary>
    /// Returns a bool with the user as an out parameter, both carried back in one reply.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool GetUserFromEmailAddress(string emailAddress, out UserData userData);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    UserDataList GetUserList();

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    EmailDataList GetEmailList();

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void SaveGateway(EncoreClientGateway gateway);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeleteGateway(EncoreClientGateway gateway);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    EncoreClientGateway GetGateway(string strGatewayName);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    EncoreClientGateway GetGatewayByID(int IDEncoreClientGateway);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    EncoreClientGatewayList GetGatewayList();

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool GatewayHasUsers(EncoreClientGateway gateway);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void SavePolicy(Policy policy);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeletePolicy(Policy policy);

    /// <summary>
    /// Policies can be fetched here by integer id, or below by unique id string or by name.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    Policy GetPolicy(int iIDPolicy);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    Policy GetPolicyByUniqueID(string uniqueID);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    Policy GetPolicyByName(string strPolicyName);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    PolicyList GetPolicyList();

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool PolicyHasUsers(Policy policy);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void SaveOutboundFilter(OutboundFilter outboundFilter);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeleteOutboundFilter(OutboundFilter outboundFilter);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    OutboundFilter GetOutboundFilter(int iIDOutboundFilter);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    OutboundFilterList GetOutboundFilterList();

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool OutboundFilterAddressAvailable(string strAddress);

    /// <summary>
    /// Takes all recipients as one string plus a message size, and answers with
    /// ClientDeliveryInstructions.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    ClientDeliveryInstructions AreRecipientsAllowed(string strRecipients, int iSize);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    Policy GetPolicyForSender(string strSender);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool IsEmailInUse(string strEmail);

    /// <summary>
    /// Looks a user up by integer id, alongside GetUser, which takes a username.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    UserData GetUserByID(int IDUserData);

    /// <summary>
    /// IUserDataDAO declares this same signature again, so one implementation satisfies both.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    UserDataList GetUnEncryptedUserPasswordList();
}
