/*
 * Joins the user data service contract, its callback contract and a connection, so one object both
 * issues user data calls and receives change notifications. It adds events and read-only lists for
 * users, gateways, policies and outbound filters. It also adds GetUserPassword and
 * GetOutboundFilterByUniqueID, which the service contract lacks.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;
public interface IUserDataDAO : IUserDataWCF, IUserDataWCFCallback, IConnection
{
    event EncoreUserDataEventHandler OnUserDataEvent;

    event EncoreClientGatewayEventHandler OnGatewayEvent;

    event PolicyEventHandler OnPolicyEvent;

    event OutboundFilterEventHandler OnOutboundFilterEvent;

    UserDataList UserList { get; }

    EncoreClientGatewayList GatewayList { get; }

    PolicyList PolicyList { get; }

    OutboundFilterList OutboundFilterList { get; }

    bool GetUserPassword(string userName, out string password);

    Policy GetPolicyByUniqueID(string strUniqueID);

    OutboundFilter GetOutboundFilterByUniqueID(string strUniqueID);

    UserDataList GetUnEncryptedUserPasswordList();
}
