/*
 * Keeps the in-memory list of packet entries plus app settings, serializes itself to JSON for the
 * packet header, and derives the zip password from its first entry. Packet reads and edits it only
 * through the IPacketManifest members.
 */
using Ixmeren.PacketLib.Conversion;
using Ixmeren.PacketLib.Exceptions;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixmeren.PacketLib.Manifests
{
  public class ManifestSettingNames
  {
    public const string STREAM = "Stream";
    public const string DESTINATION = "Destination";
    public const string SENDER = "Sender";
    public const string SUBJECT = "Subject";
    public const string EXTERNAL_RAFT_EMAIL = "ExternalRaftEmail";
  }

  public class StandardManifest : IPacketManifest
  {
    private List<PacketEntry> _entries;
    private PacketSettings _packetSettings;
    public StandardManifest()
    {
      _entries = new List<PacketEntry>();
    }
    public IEnumerable<PacketEntry> Entries { get { return _entries.AsEnumerable(); } }
    public PacketSettings Settings
    {
      get
      {
        // Settings are created lazily, on first access.
        if (_packetSettings == null)
        {
          _packetSettings = new PacketSettings();
        }
        return _packetSettings;
      }
    }

    public void AddEntry(PacketEntry entry)
    {
      _entries.Add(entry);
    }
    public void ClearEntries()
    {
      _entries.Clear();
    }
    public void RemoveEntry(PacketEntry entry)
    {
      _entries.Remove(entry);
    }

    public override string ToString()
    {
      return JsonConvert.SerializeObject(this);
    }
    public string GetPassword()
    {
      // With no entries a fixed fallback is used; otherwise the password is the first entry's Id
      // and Filename joined by a dash. Both values are written to the JSON while FullPath is not,
      // so the saved manifest keeps everything the password needs.
      string password = "DEFAULT_PACKET_PASSWORD";
      if (_entries.FirstOrDefault() != null)
      {
        password = $"{_entries.First().Id}-{_entries.First().Filename}";
      }
      return password;
    }
    public bool ContainsFile(string searchPattern)
    {
      bool found = false;
      foreach (PacketEntry entry in _entries)
      {
        // The pattern is a regex matched anywhere in the name, e.g. \.pdf$ matches report.pdf; an
        // empty entry list gives false.
        var match = Regex.Match(entry.Filename, searchPattern);
        if (match.Success)
        {
          found = true;
          break;
        }
      }
      return found;
    }
  }
}
