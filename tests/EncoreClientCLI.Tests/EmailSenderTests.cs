/*
 * Tests that drive the EmailSender command-line mailer through PowerArgs, as Program does, and
 * check what a netDumbster SMTP server on the loopback address receives, parsed with MimeKit.
 * xUnit builds a new instance of the class for each test, so each test gets its own server and
 * attachment path. Dispose stops the server and deletes the file. Run captures what the mailer
 * writes to the console, and always points it at the server's host and port.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using EncoreClientCLI;
using MimeKit;
using netDumbster.smtp;
using PowerArgs;
using Xunit;

namespace EncoreClientCLI.Tests
{
    /// <summary>
    /// Runs the mailer as Program does, against an SMTP server on 127.0.0.1.
    /// </summary>
    public sealed class EmailSenderTests : IDisposable
    {
        private readonly SimpleSmtpServer _server = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();
        /// <summary>
        /// A GUID name keeps runs apart. File.Delete in Dispose does not throw when the second test
        /// never writes this file.
        /// </summary>
        private readonly string _attachment = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");

        public void Dispose()
        {
            _server.Stop();
            File.Delete(_attachment);
        }

        private string Run(params string[] args)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The caller's arguments come first and -H/-P are appended, so every run targets
                // this test's server on its random port.
                Args.InvokeMain<EmailSender>(args.Concat(new[] { "-H", "127.0.0.1", "-P", _server.Configuration.Port.ToString() }).ToArray());
            }
            finally
            {
                // The console is restored in finally, because the invalid-address test expects
                // InvokeMain to throw.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void MailerSendsHtmlBodyAndAttachmentWithSenderAndReceiverHeaders()
        {
            File.WriteAllText(_attachment, "attached text");

            string output = Run("-T", "one@example.com; two@example.com", "-F", "ship@example.com", "-S", "Noon report",
                "-B", "<b>All well</b>", "-M", "-A", _attachment);

            // On success the mailer writes nothing to the console.
            Assert.Equal("", output);
            SmtpMessage received = Assert.Single(_server.ReceivedEmail);
            MimeMessage message = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(received.Data)));
            Assert.Equal(new[] { "one@example.com", "two@example.com" }, message.Headers.Where(h => h.Field == "x-receiver").Select(h => h.Value));
            Assert.Equal("ship@example.com", message.Headers["x-sender"]);
            Assert.Equal("Noon report", message.Subject);
            Assert.Equal("<b>All well</b>", message.HtmlBody);
            MimePart attachment = message.Attachments.OfType<MimePart>().Single();
            Assert.Equal(Path.GetFileName(_attachment), attachment.FileName);
            var content = new MemoryStream();
            attachment.Content.DecodeTo(content);
            Assert.Equal("attached text", Encoding.UTF8.GetString(content.ToArray()));
        }

        [Fact]
        public void InvalidToAddressStopsTheMailerWithTheErrorAndSendsNothing()
        {
            // The mailer throws it out of Main, so the runtime prints it as the program ends.
            Exception error = Assert.Throws<Exception>(() => Run("-T", "one@example.com;not an address", "-F", "ship@example.com", "-S", "Noon report", "-B", "All well"));

            Assert.Equal("Invalid email address specified", error.Message);
            // A count of zero shows the address check fails before any message is sent.
            Assert.Equal(0, _server.ReceivedEmailCount);
        }
    }
}
