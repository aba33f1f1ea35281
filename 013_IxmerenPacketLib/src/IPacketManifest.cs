using Ixmeren.PacketLib.Conversion;
using System.Collections.Generic;

namespace Ixmeren.PacketLib
{
  /// <summary>
  /// The entry list and settings are serialized into the packet header. GetPassword must give the
  /// same result from a deserialized manifest, or the body cannot be read.
  /// </summary>
  public interface IPacketManifest
  {
    IEnumerable<PacketEntry> Entries { get; }
    /// <summary>
    /// key-value pairs reserved for app use
    /// </summary>
    PacketSettings Settings { get; }
    void AddEntry(PacketEntry entry);
    void RemoveEntry(PacketEntry entry);
    void ClearEntries();
    string ToString();
    string GetPassword();
    /// <summary>
    /// returns true if any file in the manifest matches the searchPattern
    /// </summary>
    /// <param name="searchPattern"></param>
    /// <returns></returns>
    bool ContainsFile(string searchPattern);
  }
}
