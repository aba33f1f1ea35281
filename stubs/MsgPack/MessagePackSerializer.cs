// Stand-in for MsgPack.Cli (MsgPack.Serialization.MessagePackSerializer), which no registry serves:
// only the members Ixmeren.Discovery calls. Packing and unpacking hand on to the MessagePack package.
using System.IO;
using MessagePack.Resolvers;

namespace MsgPack.Serialization
{
    public static class MessagePackSerializer
    {
        public static MessagePackSerializer<T> Get<T>()
        {
            return new MessagePackSerializer<T>();
        }
    }

    /// <summary>
    /// Packs an object's public members by name, so any build of the same type reads it back.
    /// </summary>
    public sealed class MessagePackSerializer<T>
    {
        public void Pack(Stream stream, T objectTree)
        {
            global::MessagePack.MessagePackSerializer.Serialize(stream, objectTree, ContractlessStandardResolver.Options);
        }

        public T Unpack(Stream stream)
        {
            return global::MessagePack.MessagePackSerializer.Deserialize<T>(stream, ContractlessStandardResolver.Options);
        }
    }
}
