/*
 * Turns an Entity into Base64 text of its MessagePack bytes and back, so it can travel inside a
 * string beacon; the constants give the default beacon port and timings in seconds.
 */
using MsgPack.Serialization;
using System;
using System.IO;
using System.Linq;

namespace Ixmeren.Discovery
{
    static class Helpers
    {
        internal const int BEACON_PORT = 50138;
        internal const int DEFAULT_WAIT = 5;
        internal const int DEFAULT_INTERVAL = 1;
        /// <summary>
        /// Throws FormatException on bad Base64 and serializer exceptions on bad bytes;
        /// DiscoverEntities catches both and skips that beacon.
        /// </summary>
        internal static Entity UnpackEntity(string packedBase64String)
        {
            Entity entity = null;
            var ser = MessagePackSerializer.Get<Entity>();
            using (var ms = new MemoryStream(Convert.FromBase64String(packedBase64String)))
            {
                ms.Position = 0;
                entity = ser.Unpack(ms);
            }
            return entity;
        }
        internal static string PackEntity(Entity entity)
        {
            string packedString = string.Empty;
            var ser = MessagePackSerializer.Get<Entity>();
            using (var ms = new MemoryStream())
            {
                ser.Pack(ms, entity);
                packedString = Convert.ToBase64String(ms.ToArray());
            }
            return packedString;
        }
    }
}
