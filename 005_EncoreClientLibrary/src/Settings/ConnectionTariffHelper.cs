/*
 * Pairs each connection with the tariff it uses and the cost, at that tariff, of sending a given
 * mailbox size. The list builds one entry per connection, in the connections' order, and finds an
 * entry by its connection name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Settings
{
    /// <summary>
    /// A connection as the data transfer panel offers it: its name with the cost of sending the
    /// waiting mailbox over it, at the connection's tariff.
    /// </summary>
    public class ConnectionTariffHelper
    {
        public BaseSettings Connection { get; private set; }
        public Tariff Tariff { get; private set; }
        public decimal Cost { get; private set; }

        public ConnectionTariffHelper(BaseSettings connection, Tariff tariff, ulong mailboxSize)
        {
            Connection = connection;
            Tariff = tariff;
            // Without a tariff the cost is 0, and ToString then shows the name alone.
            Cost = tariff != null ? tariff.CalculateCost(mailboxSize) : 0;
        }

        public override string ToString()
        {
            // With a tariff the cost follows the name to two places, e.g. "Sat (1.50)" for a cost
            // of 1.5.
            return Tariff == null ? Connection.ConnectionName : string.Format("{0} ({1:0.00})", Connection.ConnectionName, Cost);
        }
    }

    public class ConnectionTariffHelperList : List<ConnectionTariffHelper>
    {
        public ConnectionTariffHelperList(BaseSettingsList connections, TariffList tariffs, ulong mailboxSize)
        {
            foreach (BaseSettings connection in connections)
            {
                // A connection marked DefaultTariff takes the first tariff flagged as default, and
                // FirstOrDefault gives null when none is flagged. Any other connection looks up
                // its tariff by unique ID.
                Tariff tariff = connection.DefaultTariff ? tariffs.FirstOrDefault(t => t.DefaultTariff) : tariffs.FindByUniqueID(connection.Tariff);
                Add(new ConnectionTariffHelper(connection, tariff, mailboxSize));
            }
        }

        public ConnectionTariffHelper FindHelper(string connectionName)
        {
            // Matches names exactly and by case; the first match wins, or null when no connection
            // has that name.
            return this.FirstOrDefault(helper => helper.Connection.ConnectionName == connectionName);
        }
    }
}
