/*
 * Defines the WCF contract for listing, finding, assigning, updating and authenticating named
 * users, and for managing their RoundCube email identities. Lookups either return the user
 * directly or return a bool with the user in an out parameter, which WCF carries back in the same
 * reply. Assign, unassign and update take the user together with its email and assignment lists.
 * Assign and update also take the assigned onboard user data.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

[ServiceContract]
public interface INamedUserOperations
{
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    List<ClientNamedUser> GetNamedUsersList();

    /// <summary>
    /// The bool result and the out user arrive together, so callers read both from one call.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool GetNamedUserFromEmailAddress(string email, out ClientNamedUser namedUser);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool GetNamedUser(string username, out ClientNamedUser namedUser);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    ClientNamedUser GetNamedUserByID(int IDNamedUser);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    ClientNamedUser GetNamedUserByUniqueID(string uniqueID);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool AssignNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUserData);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool UnassignNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool UpdateNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUserData);

    /// <summary>
    /// The out error string travels back alongside the bool result.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    bool AuthenticateNamedUser(string email, string password, out string error);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    List<string> GetNamedUserEmails(string uniqueID);

    /// <summary>
    /// Takes the email to set up, the user, its onboard user data and the full list of the user's
    /// emails.
    /// </summary>
    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void CreateNamedUserEmailRoundCubeIdentity(string email, ClientNamedUser namedUser, List<UserData> assignedOnboardUserData, List<string> namedUserEmails);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    void DeleteNamedUserEmailFromRoundCube(string email);

    [OperationContract]
    [FaultContract(typeof(WCFExceptionMsg))]
    List<ClientNamedUserAssignment> GetNamedUserAssignments(string uniqueID);

}
