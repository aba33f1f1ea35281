/*
 * Checks that the UDP listener picks a PacketStore beacon off loopback and ignores malformed ones.
 * A background task keeps sending three beacons to a fixed port while Listener.DiscoverEntities
 * listens there on the main thread. Once discovery returns, the sender is cancelled and awaited.
 * The one entity found is then compared field by field with the one sent.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixmeren.Discovery;
using MsgPack.Serialization;
using Xunit;

namespace Ixmeren.Discovery.Tests
{
    public class ListenerTests
    {
        // The Speaker can only broadcast on all interfaces, so the beacon is sent here to 127.0.0.1 alone,
        // packed as Helpers.PackEntity packs it.
        private static string Beacon(Entity entity)
        {
            using (var stream = new MemoryStream())
            {
                MessagePackSerializer.Get<Entity>().Pack(stream, entity);
                return $"{BeaconType.PacketStore},{Convert.ToBase64String(stream.ToArray())}";
            }
        }

        [Fact]
        public async Task ListenerHearsABeaconOnLoopbackAndSkipsBadOnes()
        {
            int port = 50238;
            var sent = new Entity(8080, "store") { Machine = "ship" };
            // Only the first beacon is valid. The second has the right type but a payload that is
            // not base64, and the third has another type.
            var beacons = new[] { Beacon(sent), $"{BeaconType.PacketStore},not base64!", "Other,beacon" };
            var stopSending = new CancellationTokenSource();
            Task sender = Task.Run(() =>
            {
                using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    // Up to 40 rounds sent 200 ms apart, about eight seconds, keep beacons
                    // arriving whenever the listener opens the port. The token ends the loop
                    // early.
                    for (int i = 0; i < 40 && !stopSending.IsCancellationRequested; i++)
                    {
                        foreach (string beacon in beacons)
                        {
                            byte[] bytes = Encoding.UTF8.GetBytes(beacon);
                            udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, port));
                        }
                        Thread.Sleep(200);
                    }
                }
            });

            var found = Listener.DiscoverEntities(BeaconType.PacketStore, port, 1).ToList();
            stopSending.Cancel();
            await sender;

            // The good beacon is sent up to 40 times, yet exactly one entity must come back.
            Entity entity = Assert.Single(found);
            Assert.Equal("ship", entity.Machine);
            Assert.Equal(8080, entity.Port);
            Assert.Equal("store", entity.Account);
            // The peer is the sender's loopback address.
            Assert.StartsWith("127.0.0.1", entity.Peer);
        }
    }
}
