/*
 * Checks the codec library's message file handling in a temporary folder created per test instance
 * and deleted after each test. One test copies a message with its envelope headers removed.
 * Another reads back a line longer than the reader's buffer in pieces. The others round-trip a DSN
 * request through a file, including a failed load, and check the pass or fail results of the
 * mailbag's file move, copy and delete helpers.
 */
using System;
using System.IO;
using System.Text;
using EncoreCodec;
using Xunit;

namespace EncoreCodec.Tests
{
    public class EncoreCodecTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per instance keeps tests apart; xUnit builds one instance per test, so the
        /// constructor and Dispose run around each test.
        /// </summary>
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "EncoreCodecTests-" + Guid.NewGuid().ToString("N"));

        public EncoreCodecTests()
        {
            Directory.CreateDirectory(m_strDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_strDir, true);
        }

        [Fact]
        public void MessageCopyDropsEnvelopeHeadersAndKeepsBody()
        {
            string strSource = Path.Combine(m_strDir, "in.eml");
            using (RFC822Writer writer = new RFC822Writer(File.Create(strSource), new UTF8Encoding(false)))
            {
                writer.WriteLine("x-sender: master@vessel.example.com");
                writer.WriteLine("X-Receiver: crew@example.com");
                writer.WriteLine("x-gtmailplus-route: 1");
                writer.WriteLine("Subject: Noon report \u00e9");
                writer.WriteLine("");
                writer.WriteLine("Body line");
                // Raw bytes after the body, including a zero and a lone carriage return, check
                // that the copy passes binary data through unchanged.
                writer.Write(new byte[] { 0, 255, 13 });
            }

            MemoryStream msOut = new MemoryStream();
            RFC822Writer copier = new RFC822Writer(msOut, new UTF8Encoding(false));
            // The three envelope lines must vanish from the copy while Subject, the blank
            // separator and the body remain.
            copier.AppendMessageFile(strSource);
            copier.Flush();

            byte[] abyExpected = Encoding.UTF8.GetBytes("Subject: Noon report \u00e9\r\n\r\nBody line\r\n");
            // Resize appends three zero bytes; only the last two are set, so the first keeps the 0
            // written after the body.
            Array.Resize(ref abyExpected, abyExpected.Length + 3);
            abyExpected[abyExpected.Length - 2] = 255;
            abyExpected[abyExpected.Length - 1] = 13;
            Assert.Equal(abyExpected, msOut.ToArray());
        }

        [Fact]
        public void LineLongerThanTheBufferComesBackWhole()
        {
            // 20 * 1024 = 20480 bytes, well short of the 50007-character line.
            byte[] abyBuffer = new byte[20 * 1024];
            string strLong = new string('a', 20000) + "bcdefgh" + new string('z', 30000);
            MemoryStream ms = new MemoryStream();
            RFC822Writer writer = new RFC822Writer(ms, new UTF8Encoding(false));
            writer.WriteLine(strLong);
            writer.WriteLine("next");
            writer.Flush();
            ms.Position = 0;

            RFC822Reader reader = new RFC822Reader(ms, Encoding.UTF8);
            string strPiece = "";
            StringBuilder sbLong = new StringBuilder();
            int iLen;
            // A return of exactly 20478, the buffer length less 2, marks a piece that filled the
            // buffer; the first shorter return ends the line, giving pieces of 20478, 20478 and
            // the remainder.
            while ((iLen = reader.ReadLine(ref strPiece, abyBuffer)) == abyBuffer.Length - 2)
            {
                sbLong.Append(strPiece);
            }
            sbLong.Append(strPiece);
            Assert.Equal(strLong, sbLong.ToString());
            // Six for the four-character "next", so the count includes the two line-ending bytes.
            Assert.Equal(6, reader.ReadLine(ref strPiece, abyBuffer));
            Assert.Equal("next", strPiece);
            // -1 marks the end of the stream.
            Assert.Equal(-1, reader.ReadLine(ref strPiece, abyBuffer));
        }

        [Fact]
        public void DSNRequestSavedIsLoadedBack()
        {
            string strFile = Path.Combine(m_strDir, "request.dsn");
            EncoreDSNRequest saved = new EncoreDSNRequest();
            saved.Subject = "Noon report";
            saved.Originator = "master@vessel.example.com";
            saved.Recipients = "a@example.com;b@example.com";
            saved.Reason = "Mailbox full";
            saved.StatusType = DSNType.DSN_DELAY;
            saved.DRType = DeliveryReportTypeEnum.DEFERRED;
            // Save reports success as true.
            Assert.True(saved.Save(strFile));

            EncoreDSNRequest loaded = new EncoreDSNRequest();
            Assert.True(loaded.Load(strFile));
            Assert.Equal("Noon report", loaded.Subject);
            Assert.Equal("master@vessel.example.com", loaded.Originator);
            Assert.Equal("a@example.com;b@example.com", loaded.Recipients);
            Assert.Equal("Mailbox full", loaded.Reason);
            // Status is never set here, so its default false is what comes back.
            Assert.False(loaded.Status);
            Assert.Equal(DSNType.DSN_DELAY, loaded.StatusType);
            Assert.Equal(DeliveryReportTypeEnum.DEFERRED, loaded.DRType);

            File.WriteAllText(strFile, "<not a request/>");
            // Load reports bad XML as false instead of throwing.
            Assert.False(loaded.Load(strFile));
            // The failed load keeps the values from the earlier successful load.
            Assert.Equal("Noon report", loaded.Subject);
        }

        [Fact]
        public void QueueFileOperationsReportFailure()
        {
            string strJob = Path.Combine(m_strDir, "1.EML");
            string strLock = Path.Combine(m_strDir, "1.LCK");
            File.WriteAllText(strJob, "job");
            // The move succeeds once and then fails, because the source file no longer exists.
            Assert.True(EncoreMailbag.FileMove(strJob, strLock));
            Assert.False(EncoreMailbag.FileMove(strJob, strLock));
            Assert.True(EncoreMailbag.FileCopy(strLock, strJob, false));
            // Without overwrite the copy fails when the target exists; with overwrite it succeeds.
            Assert.False(EncoreMailbag.FileCopy(strLock, strJob, false));
            Assert.True(EncoreMailbag.FileCopy(strLock, strJob, true));
            Assert.True(EncoreMailbag.FileDelete(strJob));
            Assert.False(File.Exists(strJob));
            // The lock file still holds the original text after the copies and the delete.
            Assert.Equal("job", File.ReadAllText(strLock));
        }
    }
}
