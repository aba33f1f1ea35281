/*
 * Delegate for client alert events that carry ClientAlertEventArgs.
 */
namespace EncoreClientLibrary.Types;

public delegate void ClientAlertEventHandler(object sender, ClientAlertEventArgs e);
