/*
 * Defines one exception type for packet stream and file errors, with static factories that build
 * it from fixed or formatted messages. Every factory passes its message and optional inner
 * exception to one private helper, which picks the matching constructor.
 */
using System;

namespace Ixmeren.PacketLib.Exceptions
{
    public class PacketException : Exception
    {
        /// <summary>
        /// Factories only build the exception and return it, so the caller must throw it.
        /// </summary>
        public static PacketException CreateReadOnlyException(Exception innerException = null)
        {
            return CreatePacketException("Cannot write to readonly stream/file", innerException);
        }
        public static PacketException CreateNotAtStart(Exception innerException = null)
        {
            return CreatePacketException("Stream/file not seeked to the start", innerException);
        }
        public static PacketException CreateMissingFileCompression(string file, Exception innerException = null)
        {
            // string.Format turns a null file name into an empty string, so the message then reads
            // "File  not found during compression".
            return CreatePacketException(string.Format("File {0} not found during compression", file), innerException);
        }
        public static PacketException CreateMissingPacket(string path, Exception innerException = null)
        {
            return CreatePacketException(string.Format("Packet {0} not found", path), innerException);
        }
        public static PacketException CreateInvalidPacket(Exception innerException = null)
        {
            return CreatePacketException("Invalid packet", innerException);
        }
        public static PacketException CreateInvalidHash(Exception innerException = null)
        {
            return CreatePacketException("Invalid hash", innerException);
        }
        public static PacketException CreateInvalidVersion( Exception innerException = null)
        {
            return CreatePacketException("Invalid version", innerException);
        }
        public static PacketException CreateEntryNoSuchFile(string path, Exception innerException = null)
        {
            // Gives the same message text as CreateMissingPacket, so the message alone does not
            // tell the two cases apart.
            return CreatePacketException(string.Format("Packet {0} not found", path), innerException);
        }
        /// <summary>
        /// A null inner exception picks the message-only constructor, so InnerException stays null;
        /// otherwise it is wrapped as the cause.
        /// </summary>
        private static PacketException CreatePacketException(string message, Exception innerException)
        {
            if (innerException == null)
            {
                return new PacketException(message);
            }
            else
            {
                return new PacketException(message, innerException);
            }
        }
        public PacketException()
            : base()
        { }
        public PacketException(string message) : base(message)
        { }
        public PacketException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
