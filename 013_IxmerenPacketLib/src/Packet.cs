/*
 * Builds a packet as a small binary header, a JSON manifest and then a zip of the listed files,
 * and reads one back. Save writes byte 250, version byte 1, a 4-byte manifest length, a 16-byte
 * MD5 of the manifest, the UTF-8 manifest bytes, and then the compressor's output. Extract reads
 * the header through GetManifest, which leaves the stream right at the compressed data, then
 * decompresses with the password the manifest yields. Adding and removing go through the manifest,
 * so Contents and Save reflect those edits.
 */
using Ixmeren.PacketLib.Compression;
using Ixmeren.PacketLib.Exceptions;
using Ixmeren.PacketLib.Manifests;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace Ixmeren.PacketLib
{
  /// <summary>
  /// standard packet implementation
  /// </summary>
  public class Packet : IPacket
  {
    private const byte HEADER = 250;
    private const byte VERSION01 = 1;
    public IPacketManifest Manifest { get; }
    private IPacketCompressor Compressor { get; }
    public Packet(IPacketManifest manifest, IPacketCompressor compressor)
    {
      Manifest = manifest;
      Compressor = compressor;
    }
    public void Add(string fullPath, long length = 0)
    {
      // Adding a path that is already present is a silent no-op.
      var exists = Manifest.Entries.Any(f => f.FullPath == fullPath);
      if (!exists)
      {
        Manifest.AddEntry(new PacketEntry(fullPath, length));
      }
    }
    /// <summary>
    /// allows a package to contain a file under an alternative filename
    /// </summary>
    /// <param name="fullPath"></param>
    /// <param name="aliasedName"></param>
    /// <param name="length"></param>
    public void AddWithAlias(string fullPath, string aliasedName, long length = 0)
    {
      var exists = Manifest.Entries.Any(f => f.FullPath == fullPath);
      var existsWithAlias = Manifest.Entries.Any(f => f.Filename == aliasedName);
      // The entry is skipped without error if either the source path or the alias is already in
      // use.
      if (!exists && !existsWithAlias)
      {
        Manifest.AddEntry(new PacketEntry(fullPath, aliasedName, length));
      }
    }
    public PacketEntry Get(string id)
    {
      var packetEntry = Manifest.Entries.FirstOrDefault(f => f.Id == id);
      return packetEntry;
    }

    public void Remove(string id)
    {
      var packetEntry = Manifest.Entries.FirstOrDefault(f => f.Id == id);
      // An unknown id passes null, which List.Remove in StandardManifest treats as not found.
      Manifest.RemoveEntry(packetEntry);
    }

    public IEnumerable<PacketEntry> Contents()
    {
      return Manifest.Entries.AsEnumerable();
    }
    public static IPacket Extract(string packetFile, string destPath, IPacketCompressor compressor)
    {
      IPacket packet = null;
      if (File.Exists(packetFile))
      {
        using (Stream stream = File.Open(packetFile, FileMode.Open))
        {
          packet = Extract(stream, destPath, compressor);
        }
      }
      else
      {
        throw PacketException.CreateMissingPacket(packetFile);
      }
      return packet;
    }
    public static IPacket Extract(Stream stream, string destPath, IPacketCompressor compressor)
    {
      var manifest = GetManifest(stream);
      var packet = new Packet(manifest, compressor);
      // now at start of compressed data
      compressor.Decompress(stream, destPath, manifest.GetPassword());
      return packet;
    }
    public static IPacketManifest GetManifest(string packet)
    {
      IPacketManifest manifest = null;
      using (Stream stream = File.Open(packet, FileMode.Open))
      {
        manifest = GetManifest(stream);
      }
      return manifest;
    }
    public static IPacketManifest GetManifest(Stream stream)
    {
      IPacketManifest manifest = null;
      // A seekable stream is rewound; a non-seekable one is read from its current position, so the
      // caller must already be at the packet's start.
      if (stream.CanSeek && stream.Position > 0)
      {
        stream.Seek(0, SeekOrigin.Begin);
      }
      if (stream.CanSeek && stream.Position > 0)
      {
        throw PacketException.CreateNotAtStart();
      }
      var br = new BinaryReader(stream);
      byte header = br.ReadByte();
      if (header == HEADER)
      {
        byte version = br.ReadByte();
        if (version == VERSION01)
        {
          int length = br.ReadInt32();
          // Both sides become BigInteger values built from 16 bytes, so equality means the stored
          // and recomputed MD5 digests are byte-identical.
          BigInteger hash = new BigInteger(br.ReadBytes(16));
          var bytes = br.ReadBytes(length);
          MD5 md = MD5.Create();
          if (hash == new BigInteger(md.ComputeHash(bytes)))
          {
            // deserialize now
            manifest = JsonConvert.DeserializeObject<StandardManifest>(Encoding.UTF8.GetString(bytes));
          }
          else
          {
            throw PacketException.CreateInvalidHash();
          }
        }
        else
        {
          throw PacketException.CreateInvalidVersion();
        }
      }
      else
      {
        throw PacketException.CreateInvalidPacket();
      }
      return manifest;
    }
    public void Save(string path)
    {
      // CreateNew fails if the file already exists, so an existing file is never overwritten.
      using (Stream stream = File.Open(path, FileMode.CreateNew))
      {
        Save(stream);
      }
    }
    public void Save(Stream stream)
    {
      if (stream.CanWrite == false)
      {
        throw PacketException.CreateReadOnlyException();
      }
      // The header must come first, because GetManifest expects it at offset 0.
      if (stream.Position != 0)
      {
        throw PacketException.CreateNotAtStart();
      }
      var bw = new BinaryWriter(stream);
      // First write the header and version
      bw.Write(HEADER);
      bw.Write(VERSION01);
      // now serialize the contents
      string serializedManifest = Manifest.ToString();
      var bytesFromManifest = Encoding.UTF8.GetBytes(serializedManifest);
      var md = MD5.Create();
      byte[] hash = md.ComputeHash(bytesFromManifest);

      // BinaryWriter writes the length as a 4-byte little-endian int, which ReadInt32 reads back
      // before the 16 hash bytes.
      bw.Write(bytesFromManifest.Length);
      bw.Write(hash);
      bw.Write(bytesFromManifest);
      // now deal with the contents
      Compressor.Compress(Manifest.Entries, stream, Manifest.GetPassword()).Wait();
    }
  }
}
