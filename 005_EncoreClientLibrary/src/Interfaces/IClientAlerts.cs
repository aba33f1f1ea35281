/*
 * Adds a ClientAlertEventHandler event to the client-alert operations contract.
 */
namespace EncoreClientLibrary.Interfaces
{
    using System.ServiceModel;
    using EncoreClientLibrary.Types;

    public interface IClientAlerts : IClientAlertsOperations
    {
        event ClientAlertEventHandler OnClientAlertEvent;
    }
}
