/*
 * Broadcasts one entity on all interfaces as "type,base64" text every interval seconds until
 * stopped; each Speaker holds at most one beacon at a time.
 */
using System;
using NetMQ;
using NetMQ.Sockets;

namespace Ixmeren.Discovery
{
    public sealed class Speaker
    {
        NetMQBeacon _speaker;
        /// <summary>
        /// Calling Start again silences and disposes the previous beacon before replacing it.
        /// </summary>
        public void Start(BeaconType beaconType, Entity entity, int beaconPort = Helpers.BEACON_PORT, int interval = Helpers.DEFAULT_INTERVAL)
        {
            Stop();
            _speaker = new NetMQBeacon();
            _speaker.ConfigureAllInterfaces(beaconPort);
            _speaker.Publish($"{beaconType.ToString()},{Helpers.PackEntity(entity)}", new TimeSpan(0, 0, interval));
        }
        /// <summary>
        /// Does nothing when no beacon is running; clearing the field lets Start and Stop be called
        /// again in any order.
        /// </summary>
        public void Stop()
        {
            if (_speaker != null)
            {
                _speaker.Silence();
                _speaker.Dispose();
                _speaker = null;
            }
        }
    }
}
