/*
 * Creates an empty packet wired to a standard JSON manifest and zip compression.
 */
using Ixmeren.PacketLib.Compression;
using Ixmeren.PacketLib.Manifests;

namespace Ixmeren.PacketLib
{
  public static class PacketFactory
  {
    public static IPacket Create()
    {
      return new Packet(new StandardManifest(), new ZipPacketCompressor());
    }
  }
}
