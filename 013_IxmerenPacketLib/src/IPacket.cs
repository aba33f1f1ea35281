using Ixmeren.PacketLib.Conversion;
using System.Collections.Generic;
using System.IO;

namespace Ixmeren.PacketLib
{
  /// <summary>
  /// A set of file references plus a manifest, saved together as one packet stream.
  /// </summary>
  public interface IPacket
  {
    /// <summary>
    /// add an item from the local file system
    /// </summary>
    /// <param name="fullPath"></param>
    /// <param name="length"></param>
    void Add(string fullPath, long length = 0);
    /// <summary>
    /// The file is stored under the name part of aliasedName. A length of 0 means the file is
    /// measured on disk.
    /// </summary>
    void AddWithAlias(string fullPath, string aliasedName, long length = 0);
    /// <summary>
    /// returns a list of packet items (as file entries)
    /// </summary>
    /// <returns></returns>
    IEnumerable<PacketEntry> Contents();
    /// <summary>
    /// find a packet item by Id (usually in order to remove it prior to Save())
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    PacketEntry Get(string id);
    IPacketManifest Manifest { get; }
    /// <summary>
    /// remove an addded item (usually prior to Save())
    /// </summary>
    /// <param name="id"></param>
    void Remove(string id);
    /// <summary>
    /// Writes to a new file only and fails if the path already exists.
    /// </summary>
    void Save(string path);
    void Save(Stream stream);
  }
}
