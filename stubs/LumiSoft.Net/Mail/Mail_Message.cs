// Stands in for the LumiSoft.Net library: the mail message and address types, handing on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LumiSoft.Net.MIME;
using MimeKit;

namespace LumiSoft.Net.Mail
{
    public class Mail_t_Mailbox
    {
        public Mail_t_Mailbox(string displayName, string address)
        {
            Address = new MailboxAddress(displayName, address);
        }

        internal MailboxAddress Address { get; }

        public override string ToString()
        {
            return Address.ToString();
        }
    }

    /// <summary>
    /// An address header's list. A list given to a message becomes that message's header: later additions go there.
    /// </summary>
    public class Mail_t_AddressList
    {
        private InternetAddressList m_List;

        public Mail_t_AddressList() : this(new InternetAddressList())
        {
        }

        internal Mail_t_AddressList(InternetAddressList list)
        {
            m_List = list;
        }

        public void Add(Mail_t_Mailbox mailbox)
        {
            m_List.Add(mailbox.Address);
        }

        internal void BindTo(InternetAddressList header)
        {
            if (m_List != header)
            {
                header.Clear();
                header.AddRange(m_List);
                m_List = header;
            }
        }

        public override string ToString()
        {
            return m_List.ToString();
        }
    }

    public class Mail_t_MailboxList : Mail_t_AddressList
    {
        public Mail_t_MailboxList()
        {
        }

        internal Mail_t_MailboxList(InternetAddressList list) : base(list)
        {
        }
    }

    public class Mail_Message
    {
        private static readonly FormatOptions DosFormat = new FormatOptions { NewLineFormat = NewLineFormat.Dos };
        private readonly MimeMessage m_Message;
        private Mail_t_MailboxList m_From;
        private Mail_t_AddressList m_To;
        private Mail_t_AddressList m_Cc;
        private Mail_t_AddressList m_Bcc;

        public Mail_Message() : this(new MimeMessage())
        {
        }

        private Mail_Message(MimeMessage message)
        {
            m_Message = message;
        }

        public static Mail_Message ParseFromFile(string file)
        {
            return new Mail_Message(MimeMessage.Load(file));
        }

        /// <summary>Parses from the stream's current position.</summary>
        public static Mail_Message ParseFromStream(Stream stream)
        {
            return new Mail_Message(MimeMessage.Load(stream));
        }

        public static Mail_Message ParseFromByte(byte[] data)
        {
            return ParseFromStream(new MemoryStream(data));
        }

        /// <summary>The message's header fields, the top entity's Content-* fields included.</summary>
        public MIME_h_Collection Header => new MIME_h_Collection(AllHeaders);

        private IEnumerable<Header> AllHeaders => m_Message.Body == null ? m_Message.Headers : m_Message.Headers.Concat(m_Message.Body.Headers);

        public string MimeVersion
        {
            get { return m_Message.Headers[HeaderId.MimeVersion]?.Trim(); }
            set { m_Message.Headers[HeaderId.MimeVersion] = value; }
        }

        public string MessageID
        {
            get { return m_Message.Headers[HeaderId.MessageId]?.Trim(); }
            set { m_Message.Headers[HeaderId.MessageId] = value; }
        }

        /// <summary>Local time; DateTime.MinValue when the message has no (readable) Date field.</summary>
        public DateTime Date
        {
            get { return m_Message.Headers.Contains(HeaderId.Date) && m_Message.Date != DateTimeOffset.MinValue ? m_Message.Date.LocalDateTime : DateTime.MinValue; }
            set { m_Message.Date = new DateTimeOffset(value); }
        }

        public string Subject
        {
            get { return m_Message.Subject; }
            set { m_Message.Subject = value; }
        }

        /// <summary>Null when the message has no such addresses and none were given; likewise To, Cc and Bcc.</summary>
        public Mail_t_MailboxList From
        {
            get { return m_From ?? (m_Message.From.Count == 0 ? null : new Mail_t_MailboxList(m_Message.From)); }
            set { m_From = value; value.BindTo(m_Message.From); }
        }

        public Mail_t_AddressList To
        {
            get { return m_To ?? (m_Message.To.Count == 0 ? null : new Mail_t_AddressList(m_Message.To)); }
            set { m_To = value; value.BindTo(m_Message.To); }
        }

        public Mail_t_AddressList Cc
        {
            get { return m_Cc ?? (m_Message.Cc.Count == 0 ? null : new Mail_t_AddressList(m_Message.Cc)); }
            set { m_Cc = value; value.BindTo(m_Message.Cc); }
        }

        public Mail_t_AddressList Bcc
        {
            get { return m_Bcc ?? (m_Message.Bcc.Count == 0 ? null : new Mail_t_AddressList(m_Message.Bcc)); }
            set { m_Bcc = value; value.BindTo(m_Message.Bcc); }
        }

        public MIME_b Body
        {
            get { return m_Message.Body == null ? null : MIME_b.Create(m_Message.Body); }
            set { m_Message.Body = value.Entity; }
        }

        /// <summary>The message body's entities, parts of multiparts included, in the order they appear.</summary>
        public MIME_Entity[] AllEntities
        {
            get
            {
                List<MIME_Entity> entities = new List<MIME_Entity>();
                AddEntities(entities, m_Message.Body);
                return entities.ToArray();
            }
        }

        private static void AddEntities(List<MIME_Entity> entities, MimeEntity entity)
        {
            if (entity == null)
            {
                return;
            }
            entities.Add(new MIME_Entity(entity));
            if (entity is Multipart)
            {
                foreach (MimeEntity part in (Multipart)entity)
                {
                    AddEntities(entities, part);
                }
            }
        }

        /// <summary>The message as written to a file (CRLF line ends); MimeKit encodes header words outside ASCII.</summary>
        public byte[] ToByte(MIME_Encoding_EncodedWord headerWordEncoder, Encoding headerParametersCharset)
        {
            // The word encoder and parameter charset are ignored in this stub, so the caller's
            // choice of encoding has no effect; LumiSoft's Mail_Message encodes header words with
            // the given encoder and header parameters with the given charset.
            MemoryStream data = new MemoryStream();
            m_Message.WriteTo(DosFormat, data);
            return data.ToArray();
        }

        /// <summary>The message as text; with decode its header fields are given with their encoded words decoded.</summary>
        public string ToString(MIME_Encoding_EncodedWord headerWordEncoder, Encoding headerParametersCharset, bool decode)
        {
            // Here too the encoder and charset arguments are ignored in this stub, unlike
            // LumiSoft, which uses them when writing header fields that are not decoded.
            StringBuilder text = new StringBuilder();
            MIME_Entity.WriteText(text, AllHeaders, m_Message.Body, decode);
            return text.ToString();
        }
    }
}
