/*
 * Collects the entities that Speaker beacons announce on the local network. It listens for a fixed
 * window and deduplicates the raw beacon strings. It then strips the type prefix from each one,
 * unpacks the payload and records the sender address without its port. Payloads that fail to
 * decode are dropped, so the result may be empty.
 */
using MsgPack;
using MsgPack.Serialization;
using NetMQ;
using NetMQ.Sockets;
using System;
using System.Collections.Generic;

namespace Ixmeren.Discovery
{
    public sealed class Listener
    {
        public static IEnumerable<Entity> DiscoverEntities(BeaconType beaconType, int beaconPort = Helpers.BEACON_PORT, int waitTime = Helpers.DEFAULT_WAIT)
        {
            var entities = new List<Entity>();
            using (var listener = new NetMQBeacon())
            {
                var hashListener = new HashSet<ListenerResults>();
                listener.ConfigureAllInterfaces(beaconPort);
                // The window is DEFAULT_WAIT seconds (5) from here, while waitTime only caps each
                // single receive, so the loop can run up to waitTime longer than the window.
                DateTime stop = DateTime.UtcNow;
                while (stop.AddSeconds(Helpers.DEFAULT_WAIT) > DateTime.UtcNow)
                {
                    listener.Subscribe(beaconType.ToString());
                    BeaconMessage message;
                    if (listener.TryReceive(new TimeSpan(0, 0, waitTime), out message))
                    {
                        //this also allows for multiple beacons served by the same machine to be returned
                        hashListener.Add(new ListenerResults(message.PeerAddress, message.String));
                    }
                }
                foreach (ListenerResults results in hashListener)
                {
                    Entity entity;
                    try
                    {
                        // Removes the "PacketStore," prefix that the speaker adds, e.g.
                        // "PacketStore,<data>" becomes "<data>"; Base64 has no comma, so only the
                        // prefix matches.
                        entity = Helpers.UnpackEntity(results.Beacon.Replace($"{beaconType.ToString()},", string.Empty));
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (entity == null)
                    {
                        continue;
                    }
                    // Drops the ":port" suffix, e.g. "host:50138" becomes "host".
                    entity.Peer = results.Peer.Replace($":{beaconPort}", string.Empty);
                    entities.Add(entity);
                }
            }
            return entities;
        }
        sealed class ListenerResults
        {
            public string Peer { get; private set; }
            public string Beacon { get; private set; }
            public ListenerResults(string peer, string beacon)
            {
                Peer = peer;
                Beacon = beacon;
            }
            /// <summary>
            /// Equality uses only the beacon text, so identical payloads from two peers collapse
            /// into whichever arrived first.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as ListenerResults;
                return other != null && this.Beacon.Equals(other.Beacon);
            }
            public override int GetHashCode()
            {
                return this.Beacon.GetHashCode();
            }
        }
    }
}
