// Stands in for the LumiSoft.Net library: a POP3 server (RFC 1939, 2449, 2595, 5034) that serves the messages its
// callers' events give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LumiSoft.Net.TCP;

namespace LumiSoft.Net.POP3.Server
{
    public class POP3_Server : TCP_Server<POP3_Session>
    {
    }

    public class POP3_ServerMessage
    {
        /// <summary>
        /// This stub does not check its arguments. LumiSoft.Net's POP3_ServerMessage refuses a null
        /// or empty UID and a negative size.
        /// </summary>
        public POP3_ServerMessage(string uid, int size, object tag)
        {
            UID = uid;
            Size = size;
            Tag = tag;
        }

        public string UID { get; }
        public int Size { get; }
        public object Tag { get; }
        internal bool IsMarkedForDeletion { get; set; }
    }

    public class POP3_e_Started : EventArgs
    {
    }

    public class POP3_e_Authenticate : EventArgs
    {
        internal POP3_e_Authenticate(string user, string password)
        {
            User = user;
            Password = password;
        }

        public string User { get; }
        public string Password { get; }
        public bool IsAuthenticated { get; set; }
    }

    public class POP3_e_GetMessagesInfo : EventArgs
    {
        public List<POP3_ServerMessage> Messages { get; } = new List<POP3_ServerMessage>();
    }

    public class POP3_e_GetTopOfMessage : EventArgs
    {
        internal POP3_e_GetTopOfMessage(POP3_ServerMessage message, int lineCount)
        {
            Message = message;
            LineCount = lineCount;
        }

        public POP3_ServerMessage Message { get; }
        public int LineCount { get; }
        /// <summary>The message header and the first LineCount lines of its body.</summary>
        public byte[] Data { get; set; }
    }

    public class POP3_e_GetMessageStream : EventArgs
    {
        internal POP3_e_GetMessageStream(POP3_ServerMessage message)
        {
            Message = message;
        }

        public POP3_ServerMessage Message { get; }
        /// <summary>The whole message; the session closes it once sent.</summary>
        public Stream MessageStream { get; set; }
    }

    public class POP3_e_DeleteMessage : EventArgs
    {
        internal POP3_e_DeleteMessage(POP3_ServerMessage message)
        {
            Message = message;
        }

        public POP3_ServerMessage Message { get; }
    }

    public class POP3_Session : TCP_ServerSession
    {
        private List<POP3_ServerMessage> m_Messages = new List<POP3_ServerMessage>();
        private string m_UserName;

        public event EventHandler<POP3_e_Started> Started;
        public event EventHandler<POP3_e_Authenticate> Authenticate;
        public event EventHandler<POP3_e_GetMessagesInfo> GetMessagesInfo;
        public event EventHandler<POP3_e_GetTopOfMessage> GetTopOfMessage;
        public event EventHandler<POP3_e_GetMessageStream> GetMessageStream;
        public event EventHandler<POP3_e_DeleteMessage> DeleteMessage;

        internal override void RefuseConnection()
        {
            WriteLine("-ERR Too many connections, try again later.");
        }

        internal override void Run()
        {
            Started?.Invoke(this, new POP3_e_Started());
            WriteLine("+OK " + (string.IsNullOrEmpty(Server.GreetingText) ? LocalHostName + " POP3 server ready" : Server.GreetingText));
            int badCommands = 0;
            while (true)
            {
                string line = ReadLine();
                if (line == null)
                {
                    return;
                }
                string[] parts = line.Split(new[] { ' ' }, 2);
                string command = parts[0].ToUpperInvariant();
                string arguments = parts.Length > 1 ? parts[1].Trim() : string.Empty;
                bool isGood;
                try
                {
                    if (command == "QUIT")
                    {
                        Quit();
                        return;
                    }
                    isGood = IsAuthenticated ? Transaction(command, arguments) : Authorization(command, arguments);
                }
                catch (FormatException)
                {
                    WriteLine("-ERR Syntax error");
                    isGood = false;
                }
                catch (Exception x) when (!(x is IOException) && !(x is ObjectDisposedException))
                {
                    LogException(x);
                    WriteLine("-ERR Internal server error");
                    isGood = true;
                }
                if (!isGood && Server.MaxBadCommands > 0 && ++badCommands > Server.MaxBadCommands)
                {
                    WriteLine("-ERR Too many bad commands, closing connection");
                    return;
                }
            }
        }

        private bool Authorization(string command, string arguments)
        {
            switch (command)
            {
                case "CAPA":
                    List<string> capabilities = new List<string> { "+OK Capability list follows", "USER", "TOP", "UIDL" };
                    string mechanisms = OfferedMechanisms();
                    if (mechanisms.Length > 0)
                    {
                        capabilities.Add("SASL " + mechanisms);
                    }
                    if (CanStartTls)
                    {
                        capabilities.Add("STLS");
                    }
                    capabilities.Add(".");
                    capabilities.ForEach(WriteLine);
                    return true;
                case "STLS":
                    if (!CanStartTls)
                    {
                        WriteLine("-ERR TLS not available");
                        return false;
                    }
                    WriteLine("+OK Begin TLS negotiation");
                    SwitchToSecure();
                    m_UserName = null;
                    return true;
                case "USER":
                    if (arguments.Length == 0)
                    {
                        throw new FormatException();
                    }
                    m_UserName = arguments;
                    WriteLine("+OK Send password");
                    return true;
                case "PASS":
                    if (string.IsNullOrEmpty(m_UserName))
                    {
                        WriteLine("-ERR Send USER first");
                        return false;
                    }
                    POP3_e_Authenticate e = new POP3_e_Authenticate(m_UserName, arguments);
                    Authenticate?.Invoke(this, e);
                    if (e.IsAuthenticated)
                    {
                        AuthenticatedUserIdentity = new System.Security.Principal.GenericIdentity(m_UserName, "USER/PASS");
                    }
                    m_UserName = null;
                    return SignedIn(e.IsAuthenticated);
                case "AUTH":
                    bool? authenticated = SaslAuthenticate(arguments, "+ ");
                    if (authenticated == null)
                    {
                        WriteLine("-ERR Unrecognized authentication type");
                        return false;
                    }
                    return SignedIn(authenticated.Value);
                case "NOOP":
                    WriteLine("+OK");
                    return true;
                default:
                    WriteLine("-ERR Command not recognized or not allowed before sign-in");
                    return false;
            }
        }

        /// <summary>On success loads the mailbox listing (RFC 1939 TRANSACTION state begins).</summary>
        private bool SignedIn(bool isAuthenticated)
        {
            if (!isAuthenticated)
            {
                WriteLine("-ERR Authentication failed");
                return true;
            }
            POP3_e_GetMessagesInfo e = new POP3_e_GetMessagesInfo();
            GetMessagesInfo?.Invoke(this, e);
            m_Messages = e.Messages;
            WriteLine("+OK Signed in, " + m_Messages.Count + " messages");
            return true;
        }

        private bool Transaction(string command, string arguments)
        {
            List<POP3_ServerMessage> present = m_Messages.Where(m => !m.IsMarkedForDeletion).ToList();
            string[] numbers = arguments.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            POP3_ServerMessage message = null;
            if ((command == "LIST" || command == "UIDL" || command == "TOP" || command == "RETR" || command == "DELE") && numbers.Length > 0)
            {
                int number = int.Parse(numbers[0]);
                if (number < 1 || number > m_Messages.Count || m_Messages[number - 1].IsMarkedForDeletion)
                {
                    WriteLine("-ERR No such message");
                    return true;
                }
                message = m_Messages[number - 1];
            }
            switch (command)
            {
                case "STAT":
                    WriteLine("+OK " + present.Count + " " + present.Sum(m => (long)m.Size));
                    return true;
                case "LIST":
                case "UIDL":
                    Func<POP3_ServerMessage, string> value = m => command == "LIST" ? m.Size.ToString() : m.UID;
                    if (message != null)
                    {
                        WriteLine("+OK " + (m_Messages.IndexOf(message) + 1) + " " + value(message));
                        return true;
                    }
                    WriteLine("+OK " + present.Count + " messages");
                    present.ForEach(m => WriteLine((m_Messages.IndexOf(m) + 1) + " " + value(m)));
                    WriteLine(".");
                    return true;
                case "TOP":
                    if (message == null || numbers.Length < 2)
                    {
                        throw new FormatException();
                    }
                    POP3_e_GetTopOfMessage top = new POP3_e_GetTopOfMessage(message, int.Parse(numbers[1]));
                    GetTopOfMessage?.Invoke(this, top);
                    return SendMessage(top.Data == null ? null : new MemoryStream(top.Data));
                case "RETR":
                    if (message == null)
                    {
                        throw new FormatException();
                    }
                    POP3_e_GetMessageStream retrieve = new POP3_e_GetMessageStream(message);
                    GetMessageStream?.Invoke(this, retrieve);
                    return SendMessage(retrieve.MessageStream);
                case "DELE":
                    if (message == null)
                    {
                        throw new FormatException();
                    }
                    message.IsMarkedForDeletion = true;
                    WriteLine("+OK Message marked for deletion");
                    return true;
                case "RSET":
                    m_Messages.ForEach(m => m.IsMarkedForDeletion = false);
                    WriteLine("+OK");
                    return true;
                case "NOOP":
                    WriteLine("+OK");
                    return true;
                default:
                    WriteLine("-ERR Command not recognized");
                    return false;
            }
        }

        /// <summary>Sends a multi-line reply: the message with lines starting with a dot doubled, then the closing dot.</summary>
        private bool SendMessage(Stream stream)
        {
            if (stream == null)
            {
                WriteLine("-ERR Message not available");
                return true;
            }
            MemoryStream reply = new MemoryStream();
            using (stream)
            {
                bool isLineStart = true;
                int b;
                while ((b = stream.ReadByte()) != -1)
                {
                    if (b == '\r')
                    {
                        continue;
                    }
                    if (isLineStart && b == '.')
                    {
                        reply.WriteByte((byte)'.');
                    }
                    if (b == '\n')
                    {
                        reply.WriteByte((byte)'\r');
                    }
                    reply.WriteByte((byte)b);
                    isLineStart = b == '\n';
                }
                if (!isLineStart)
                {
                    reply.Write(new byte[] { (byte)'\r', (byte)'\n' }, 0, 2);
                }
            }
            WriteLine("+OK");
            reply.Write(new byte[] { (byte)'.', (byte)'\r', (byte)'\n' }, 0, 3);
            WriteBytes(reply.ToArray());
            return true;
        }

        /// <summary>RFC 1939 UPDATE state: messages marked with DELE are removed only on QUIT.</summary>
        private void Quit()
        {
            if (IsAuthenticated)
            {
                foreach (POP3_ServerMessage message in m_Messages.Where(m => m.IsMarkedForDeletion))
                {
                    DeleteMessage?.Invoke(this, new POP3_e_DeleteMessage(message));
                }
            }
            WriteLine("+OK " + LocalHostName + " POP3 server signing off");
        }
    }
}
