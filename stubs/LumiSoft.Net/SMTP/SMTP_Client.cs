// Stands in for the LumiSoft.Net library: the SMTP client, handing on to MailKit's SmtpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LumiSoft.Net.AUTH;
using MailKit.Security;
using MimeKit;

namespace LumiSoft.Net.AUTH
{
    /// <summary>A client SASL mechanism, as chosen by SMTP_Client.AuthGetStrongestMethod.</summary>
    public class AUTH_SASL_Client
    {
        internal AUTH_SASL_Client(SaslMechanism mechanism)
        {
            Mechanism = mechanism;
        }

        internal SaslMechanism Mechanism { get; }
    }
}

namespace LumiSoft.Net.SMTP.Client
{
    /// <summary>
    /// Connect opens the connection; EhloHelo greets the server with the caller's name (MailKit reads the greeting and
    /// sends EHLO); MailFrom and RcptTo gather the envelope that SendMessage sends with the message.
    /// </summary>
    public class SMTP_Client : IDisposable
    {
        private readonly MailKit.Net.Smtp.SmtpClient m_Client = new MailKit.Net.Smtp.SmtpClient();
        private readonly List<MailboxAddress> m_Recipients = new List<MailboxAddress>();
        private Socket m_Socket;
        private string m_Host;
        private int m_Port;
        private bool m_IsSsl;
        private MailboxAddress m_Sender;

        public void Connect(string host, int port, bool ssl)
        {
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(host, port);
            }
            catch
            {
                socket.Close();
                throw;
            }
            m_Socket = socket;
            m_Host = host;
            m_Port = port;
            m_IsSsl = ssl;
        }

        public void EhloHelo(string hostName)
        {
            m_Client.LocalDomain = hostName;
            m_Client.Connect(m_Socket, m_Host, m_Port, m_IsSsl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
        }

        /// <summary>The strongest mechanism the server offers of DIGEST-MD5, CRAM-MD5, LOGIN and PLAIN.</summary>
        public AUTH_SASL_Client AuthGetStrongestMethod(string userName, string password)
        {
            NetworkCredential credential = new NetworkCredential(userName, password);
            if (m_Client.AuthenticationMechanisms.Contains("DIGEST-MD5"))
            {
                return new AUTH_SASL_Client(new SaslMechanismDigestMd5(credential));
            }
            if (m_Client.AuthenticationMechanisms.Contains("CRAM-MD5"))
            {
                return new AUTH_SASL_Client(new SaslMechanismCramMd5(credential));
            }
            if (m_Client.AuthenticationMechanisms.Contains("LOGIN"))
            {
                return new AUTH_SASL_Client(new SaslMechanismLogin(credential));
            }
            if (m_Client.AuthenticationMechanisms.Contains("PLAIN"))
            {
                return new AUTH_SASL_Client(new SaslMechanismPlain(credential));
            }
            throw new NotSupportedException("The SMTP server offers no authentication mechanism this client supports.");
        }

        public void Auth(AUTH_SASL_Client sasl)
        {
            m_Client.Authenticate(sasl.Mechanism);
        }

        /// <summary>An empty sender sends the null reverse-path "&lt;&gt;"; messageSize -1 means unknown.</summary>
        public void MailFrom(string from, long messageSize)
        {
            m_Sender = new MailboxAddress(string.Empty, from ?? string.Empty);
        }

        public void RcptTo(string to)
        {
            m_Recipients.Add(new MailboxAddress(string.Empty, to));
        }

        public void SendMessage(Stream message)
        {
            m_Client.Send(MimeMessage.Load(message), m_Sender, m_Recipients);
            m_Sender = null;
            m_Recipients.Clear();
        }

        public void Dispose()
        {
            try
            {
                if (m_Client.IsConnected)
                {
                    m_Client.Disconnect(true);
                }
            }
            catch (Exception)
            {
            }
            m_Client.Dispose();
            m_Socket?.Close();
        }
    }
}
