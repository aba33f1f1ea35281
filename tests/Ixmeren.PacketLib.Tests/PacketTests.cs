/*
 * Builds packets from temporary files, saves them, and reads them back through Packet.Extract and
 * Packet.GetManifest. Each test instance gets its own folder under the temp path, with in and out
 * subfolders. The constructor creates that folder, and Dispose removes it with everything in it.
 * Test files are written to in and extracted to out.
 */
using System;
using System.IO;
using System.Linq;
using Ixmeren.PacketLib;
using Ixmeren.PacketLib.Compression;
using Ixmeren.PacketLib.Exceptions;
using Xunit;

namespace Ixmeren.PacketLib.Tests
{
    public class PacketTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public PacketTests()
        {
            Directory.CreateDirectory(Path.Combine(_folder, "in"));
            Directory.CreateDirectory(Path.Combine(_folder, "out"));
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(_folder, "in", name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SavedPacketExtractsToItsFilesAndManifest()
        {
            IPacket packet = PacketFactory.Create();
            packet.Add(WriteFile("message.eml", "Subject: test\r\n\r\nbody"));
            // The file is stored under its alias, so extraction must produce renamed.bin, not
            // data.bin.
            packet.AddWithAlias(WriteFile("data.bin", new string('x', 50000)), "renamed.bin");
            string packetFile = Path.Combine(_folder, "packet.pkt");
            packet.Save(packetFile);

            IPacket extracted = Packet.Extract(packetFile, Path.Combine(_folder, "out"), new ZipPacketCompressor());

            // Each entry's Id, Filename and Length are joined and compared in order, so the
            // manifest read back must match the one written.
            Assert.Equal(packet.Contents().Select(e => e.Id + e.Filename + e.Length), extracted.Contents().Select(e => e.Id + e.Filename + e.Length));
            Assert.Equal("Subject: test\r\n\r\nbody", File.ReadAllText(Path.Combine(_folder, "out", "message.eml")));
            // The 50000-character body must come back unchanged after compression and extraction.
            Assert.Equal(new string('x', 50000), File.ReadAllText(Path.Combine(_folder, "out", "renamed.bin")));
        }

        [Fact]
        public void AlteredManifestIsRefused()
        {
            IPacket packet = PacketFactory.Create();
            packet.Add(WriteFile("message.eml", "body"));
            var stream = new MemoryStream();
            packet.Save(stream);
            byte[] bytes = stream.ToArray();
            // byte 22 is inside the manifest text, after header, version, length and hash
            bytes[22] ^= 1;

            // The refusal is expected from GetManifest alone, before anything is extracted.
            Assert.Throws<PacketException>(() => Packet.GetManifest(new MemoryStream(bytes)));
        }
    }
}
