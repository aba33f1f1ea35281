// Stands in for the LumiSoft.Net library: an SMTP server (RFC 5321) that raises its callers' events for each mail.
using System;
using System.Collections.Generic;
using System.IO;
using LumiSoft.Net.Log;
using LumiSoft.Net.TCP;

namespace LumiSoft.Net.SMTP.Server
{
    public class SMTP_Server : TCP_Server<SMTP_Session>
    {
        /// <summary>Largest message size in bytes; the session takes larger ones whole and leaves them to the handler.</summary>
        public int MaxMessageSize { get; set; }
        /// <summary>Mails one session may send; 0 allows any number.</summary>
        public int MaxTransactions { get; set; }
    }

    public class SMTP_Reply
    {
        /// <summary>
        /// This stub takes any reply code. LumiSoft.Net's SMTP_Reply refuses codes outside 200 to
        /// 599.
        /// </summary>
        public SMTP_Reply(int replyCode, string replyText)
        {
            ReplyCode = replyCode;
            ReplyText = replyText;
        }

        internal int ReplyCode { get; }
        internal string ReplyText { get; }

        public override string ToString()
        {
            return ReplyCode + " " + ReplyText;
        }
    }

    public class SMTP_MailFrom
    {
        internal SMTP_MailFrom(string mailbox)
        {
            Mailbox = mailbox;
        }

        public string Mailbox { get; }
    }

    public class SMTP_RcptTo
    {
        internal SMTP_RcptTo(string mailbox)
        {
            Mailbox = mailbox;
        }

        public string Mailbox { get; }
    }

    public class SMTP_e_Started : EventArgs
    {
    }

    public class SMTP_e_Ehlo : EventArgs
    {
    }

    public class SMTP_e_MailFrom : EventArgs
    {
        internal SMTP_e_MailFrom(SMTP_Session session, SMTP_MailFrom mailFrom, SMTP_Reply reply)
        {
            Session = session;
            MailFrom = mailFrom;
            Reply = reply;
        }

        public SMTP_Session Session { get; }
        public SMTP_MailFrom MailFrom { get; }
        public SMTP_Reply Reply { get; set; }
    }

    public class SMTP_e_RcptTo : EventArgs
    {
        internal SMTP_e_RcptTo(SMTP_Session session, SMTP_RcptTo rcptTo, SMTP_Reply reply)
        {
            Session = session;
            RcptTo = rcptTo;
            Reply = reply;
        }

        public SMTP_Session Session { get; }
        public SMTP_RcptTo RcptTo { get; }
        public SMTP_Reply Reply { get; set; }
    }

    /// <summary>Asks for the stream the message data is written to.</summary>
    public class SMTP_e_Message : EventArgs
    {
        internal SMTP_e_Message(SMTP_Session session)
        {
            Session = session;
        }

        public SMTP_Session Session { get; }
        public Stream Stream { get; set; }
    }

    public class SMTP_e_MessageStored : EventArgs
    {
        internal SMTP_e_MessageStored(SMTP_Session session, Stream stream, SMTP_Reply reply)
        {
            Session = session;
            Stream = stream;
            Reply = reply;
        }

        public SMTP_Session Session { get; }
        public Stream Stream { get; }
        public SMTP_Reply Reply { get; set; }
    }

    public class SMTP_Session : TCP_ServerSession
    {
        private readonly List<SMTP_RcptTo> m_To = new List<SMTP_RcptTo>();
        private bool m_Greeted;
        private int m_Transactions;

        public SMTP_MailFrom From { get; private set; }
        public SMTP_RcptTo[] To => m_To.ToArray();

        public event EventHandler<SMTP_e_Started> Started;
        public event EventHandler<SMTP_e_MailFrom> MailFrom;
        public event EventHandler<SMTP_e_RcptTo> RcptTo;
        public event EventHandler<SMTP_e_Message> GetMessageStream;
        public event EventHandler MessageStoringCanceled;
        public event EventHandler<SMTP_e_MessageStored> MessageStoringCompleted;

        private SMTP_Server SmtpServer => (SMTP_Server)Server;

        internal override void RefuseConnection()
        {
            WriteLine("421 Too many connections, try again later.");
        }

        internal override void Run()
        {
            Started?.Invoke(this, new SMTP_e_Started());
            WriteLine("220 " + (string.IsNullOrEmpty(Server.GreetingText) ? LocalHostName + " ESMTP service ready" : Server.GreetingText));
            int badCommands = 0;
            while (true)
            {
                string line = ReadLine();
                if (line == null)
                {
                    return;
                }
                string[] parts = line.Split(new[] { ' ' }, 2);
                string arguments = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                bool isGood;
                try
                {
                    switch (parts[0].ToUpperInvariant())
                    {
                        case "EHLO": isGood = Ehlo(arguments, true); break;
                        case "HELO": isGood = Ehlo(arguments, false); break;
                        case "STARTTLS": isGood = StartTls(); break;
                        case "AUTH": isGood = Auth(arguments); break;
                        case "MAIL": isGood = Mail(arguments); break;
                        case "RCPT": isGood = Rcpt(arguments); break;
                        case "DATA": isGood = Data(); break;
                        case "RSET": ResetTransaction(); WriteLine("250 OK"); isGood = true; break;
                        case "NOOP": WriteLine("250 OK"); isGood = true; break;
                        case "QUIT": WriteLine("221 " + LocalHostName + " closing connection"); return;
                        default: WriteLine("500 Command not recognized"); isGood = false; break;
                    }
                }
                catch (FormatException)
                {
                    WriteLine("501 Syntax error in parameters or arguments");
                    isGood = false;
                }
                catch (Exception x) when (!(x is IOException) && !(x is ObjectDisposedException))
                {
                    LogException(x);
                    WriteLine("451 Requested action aborted: local error in processing");
                    isGood = true;
                }
                if (!isGood && Server.MaxBadCommands > 0 && ++badCommands > Server.MaxBadCommands)
                {
                    WriteLine("421 Too many bad commands, closing transmission channel");
                    return;
                }
            }
        }

        private void ResetTransaction()
        {
            From = null;
            m_To.Clear();
        }

        private bool Ehlo(string domain, bool extended)
        {
            if (domain.Length == 0)
            {
                WriteLine("501 Syntax: " + (extended ? "EHLO" : "HELO") + " domain");
                return false;
            }
            ResetTransaction();
            m_Greeted = true;
            List<string> lines = new List<string> { LocalHostName + " Hello " + domain };
            if (extended)
            {
                // Only these extensions are offered here. LumiSoft.Net's server offers more, such
                // as SIZE and PIPELINING, and it has BDAT, which this stub does not.
                lines.Add("8BITMIME");
                if (CanStartTls)
                {
                    lines.Add("STARTTLS");
                }
                string mechanisms = OfferedMechanisms();
                if (mechanisms.Length > 0)
                {
                    lines.Add("AUTH " + mechanisms);
                }
            }
            for (int i = 0; i < lines.Count; i++)
            {
                WriteLine("250" + (i < lines.Count - 1 ? "-" : " ") + lines[i]);
            }
            return true;
        }

        private bool StartTls()
        {
            if (!CanStartTls)
            {
                WriteLine("454 TLS not available");
                return false;
            }
            WriteLine("220 Ready to start TLS");
            SwitchToSecure();
            // RFC 3207: the client starts over with EHLO.
            m_Greeted = false;
            ResetTransaction();
            AuthenticatedUserIdentity = null;
            return true;
        }

        private bool Auth(string arguments)
        {
            if (IsAuthenticated || From != null)
            {
                WriteLine("503 Bad sequence of commands");
                return false;
            }
            bool? authenticated = SaslAuthenticate(arguments, "334 ");
            if (authenticated == null)
            {
                WriteLine("504 Unrecognized authentication type");
                return false;
            }
            WriteLine(authenticated.Value ? "235 Authentication successful" : "535 Authentication credentials invalid");
            return true;
        }

        /// <summary>The address of "FROM:&lt;address&gt; [parameters]" (or "TO:..."); the parameters are not used.</summary>
        private static string ParsePath(string arguments, string prefix)
        {
            if (!arguments.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException();
            }
            string path = arguments.Substring(prefix.Length).Trim();
            int end = path.StartsWith("<") ? path.IndexOf('>') : path.IndexOf(' ');
            return path.Substring(0, end < 0 ? path.Length : end).Trim('<', '>', ' ');
        }

        private bool Mail(string arguments)
        {
            if (!m_Greeted || From != null)
            {
                WriteLine("503 Bad sequence of commands");
                return false;
            }
            string mailbox = ParsePath(arguments, "FROM:");
            if (SmtpServer.MaxTransactions > 0 && m_Transactions >= SmtpServer.MaxTransactions)
            {
                WriteLine("452 Too many mail transactions in this session");
                return true;
            }
            SMTP_e_MailFrom e = new SMTP_e_MailFrom(this, new SMTP_MailFrom(mailbox), new SMTP_Reply(250, "OK"));
            MailFrom?.Invoke(this, e);
            WriteLine(e.Reply.ToString());
            if (e.Reply.ReplyCode < 300)
            {
                From = e.MailFrom;
            }
            return true;
        }

        private bool Rcpt(string arguments)
        {
            if (From == null)
            {
                WriteLine("503 Bad sequence of commands");
                return false;
            }
            SMTP_e_RcptTo e = new SMTP_e_RcptTo(this, new SMTP_RcptTo(ParsePath(arguments, "TO:")), new SMTP_Reply(250, "OK"));
            RcptTo?.Invoke(this, e);
            WriteLine(e.Reply.ToString());
            if (e.Reply.ReplyCode < 300)
            {
                m_To.Add(e.RcptTo);
            }
            return true;
        }

        private bool Data()
        {
            if (From == null || m_To.Count == 0)
            {
                WriteLine("503 Bad sequence of commands");
                return false;
            }
            bool isStreamGiven = false;
            bool isStored = false;
            try
            {
                SMTP_e_Message e = new SMTP_e_Message(this);
                GetMessageStream?.Invoke(this, e);
                Stream stream = e.Stream ?? new MemoryStream();
                isStreamGiven = true;
                WriteLine("354 Start mail input; end with <CRLF>.<CRLF>");
                long size = 0;
                while (true)
                {
                    byte[] line = ReadLineBytes();
                    if (line == null)
                    {
                        throw new IOException("The client closed the connection during DATA.");
                    }
                    if (line.Length == 1 && line[0] == '.')
                    {
                        break;
                    }
                    // A leading dot was doubled by the client (RFC 5321 4.5.2).
                    int start = line.Length > 0 && line[0] == '.' ? 1 : 0;
                    // The size is only logged and never checked against MaxMessageSize.
                    // LumiSoft.Net's session refuses a message larger than MaxMessageSize.
                    size += line.Length - start + 2;
                    stream.Write(line, start, line.Length - start);
                    stream.Write(new byte[] { (byte)'\r', (byte)'\n' }, 0, 2);
                }
                Log(LogEntryType.Read, "Received " + size + " bytes", null);
                m_Transactions++;
                stream.Flush();
                isStored = true;
                SMTP_e_MessageStored stored = new SMTP_e_MessageStored(this, stream, new SMTP_Reply(250, "OK message accepted"));
                MessageStoringCompleted?.Invoke(this, stored);
                WriteLine(stored.Reply.ToString());
                return true;
            }
            finally
            {
                if (isStreamGiven && !isStored)
                {
                    MessageStoringCanceled?.Invoke(this, EventArgs.Empty);
                }
                ResetTransaction();
            }
        }
    }
}
