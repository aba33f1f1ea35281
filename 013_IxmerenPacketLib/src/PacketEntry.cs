/*
 * Describes one file in a packet: a generated Id, the name used inside the archive, its size, and
 * its local path. The path is left out of the JSON, so entries read back from a manifest have an
 * empty FullPath.
 */
using Ixmeren.PacketLib.Exceptions;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Ixmeren.PacketLib
{
  /// <summary>
  /// contains a link to the file (or a ref to a physical file in the filesystem)
  /// </summary>
  public class PacketEntry
  {
    public string Id { get; }
    public string Filename { get; }
    public long Length { get; }
    [JsonIgnore]
    public string FullPath { get; }
    public PacketEntry(string fullPath, long length = 0) : this(fullPath, fullPath, length)
    {
    }
    [JsonConstructor]
    public PacketEntry(string id, long length, string filename)
    {
      Id = id;
      Filename = filename;
      FullPath = string.Empty;
      Length = length;
    }
    public PacketEntry(string fullPath, string aliasedFileName, long length = 0)
    {
      Id = Guid.NewGuid().ToString();
      FullPath = fullPath;
      Filename = Path.GetFileName(aliasedFileName);
      // Zero means the size is unknown, so it is read from disk; if that fails, for a missing
      // C:\in\a.txt for example, a PacketException is thrown instead.
      if (length == 0)
      {
        try
        {
          Length = new FileInfo(fullPath).Length;
        }
        catch
        {
          throw PacketException.CreateEntryNoSuchFile(fullPath);
        }
      }
      else
      {
        Length = length;
      }
    }
  }
}
