/*
 * A list of ClientAlert that can be created from an array.
 */
using System.Collections.Generic;

namespace EncoreClientLibrary.Types
{
	public class ClientAlerts : List<ClientAlert>
	{
		public ClientAlerts(ClientAlert[] clientAlertArray) : base(clientAlertArray) { }
		public ClientAlerts() { }
	}
}
