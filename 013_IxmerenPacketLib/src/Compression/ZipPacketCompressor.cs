/*
 * Writes a packet's files into one password-protected zip stream and unpacks such a stream into a
 * folder, using SharpZipLib. Packet calls Compress after writing its manifest header, and
 * Decompress once that header has been read. Both methods finish all their work before returning,
 * so the tasks they hand back are already complete.
 */
using Ixmeren.PacketLib.Exceptions;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Ixmeren.PacketLib.Compression
{
  public class ZipPacketCompressor : IPacketCompressor
  {
    public ZipPacketCompressor()
    {
    }

    public Task Compress(IEnumerable<PacketEntry> entries, Stream destStream, string password)
    {
      var zipstream = new ZipOutputStream(destStream);
      zipstream.Password = password;
      foreach (var f in entries)
      {
        string fileNameOnly = Path.GetFileName(f.Filename);
        // Each entry is named by its file name only, so folder structure is not kept inside the
        // archive.
        zipstream.PutNextEntry(new ZipEntry(fileNameOnly));
        if (File.Exists(f.FullPath))
        {
          byte[] buffer = new byte[4096 * 5];//20KB
          using (FileStream fileStream = File.OpenRead(f.FullPath))
          {
            StreamUtils.Copy(fileStream, zipstream, buffer);
          }
        }
        else
        {
          // A missing source file stops the whole run, and Finish below is not reached.
          throw PacketException.CreateMissingFileCompression(f.FullPath);
        }
      }
      zipstream.Finish();
      return Task.CompletedTask;
    }

    public Task<List<string>> Decompress(Stream source, string destPath, string password)
    {
      List<string> decompressed = new List<string>();
      var sz = new ZipInputStream(source);
      sz.Password = password;
      ZipEntry item;

      while ((item = sz.GetNextEntry()) != null)
      {
        byte[] buffer = new byte[4096 * 5]; //20KB
        // Only the last segment of the entry name is used, so every file lands directly in
        // destPath; File.Create overwrites any file already there.
        using (FileStream streamWriter = File.Create(Path.Combine(destPath, Path.GetFileName(item.Name))))
        {
          StreamUtils.Copy(sz, streamWriter, buffer);
          decompressed.Add(item.Name);
        }
      }
      return Task.FromResult(decompressed);
    }
  }
}
