using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Ixmeren.PacketLib.Compression
{
  /// <summary>
  /// Writes and reads the compressed body of a packet. Packet passes the manifest password on both
  /// sides, so Decompress needs the same value that Compress used.
  /// </summary>
  public interface IPacketCompressor
  {
    /// <summary>
    /// compress entries supplied by a IPacket object
    /// note that a 'PacketEntry' object is not a physical file but a reference to a physical file
    /// </summary>
    /// <param name="entries"></param>
    /// <param name="destStream"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    Task Compress(IEnumerable<PacketEntry> entries, Stream destStream, string password);
    /// <summary>
    /// decompress a packet
    /// </summary>
    /// <param name="source"></param>
    /// <param name="destPath"></param>
    /// <param name="password"></param>
    /// <returns></returns>
    Task<List<string>> Decompress(Stream source, string destPath, string password);
  }
}
