/*
 * Describes an announced service: the publishing machine and account, its port, and the peer
 * address that a listener fills in after receiving it.
 */
using System;

namespace Ixmeren.Discovery
{
    public sealed class Entity
    {
        public string Machine { get; set; }
        public string Peer { get; set; }
        public int Port { get; set; }
        public string Account { get; set; }
        public Entity()
        {

        }
        public Entity(int port, string account)
        {
            Machine = Environment.MachineName;
            Port = port;
            Account = account;
        }
    }
}
