// Stands in for the LumiSoft.Net library: MIME entities, bodies and header fields, handing on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MimeKit;

namespace LumiSoft.Net.MIME
{
    public static class MIME_MediaTypes
    {
        public static class Text
        {
            public const string plain = "text/plain";
        }

        public static class Multipart
        {
            public const string mixed = "multipart/mixed";
        }

        public static class Application
        {
            public const string octet_stream = "application/octet-stream";
        }
    }

    public static class MIME_TransferEncodings
    {
        public const string SevenBit = "7bit";
        public const string QuotedPrintable = "quoted-printable";
        public const string Base64 = "base64";
    }

    public static class MIME_DispositionTypes
    {
        public const string Attachment = "attachment";
    }

    public static class MIME_Utils
    {
        public static string CreateMessageID()
        {
            return "<" + Guid.NewGuid().ToString("N") + "@" + Dns.GetHostName() + ">";
        }
    }

    public enum MIME_EncodedWordEncoding
    {
        Q
    }

    /// <summary>
    /// How header text outside ASCII is written. MimeKit encodes such words itself, choosing Q or B per word.
    /// </summary>
    public class MIME_Encoding_EncodedWord
    {
        public MIME_Encoding_EncodedWord(MIME_EncodedWordEncoding encoding, Encoding charset)
        {
        }
    }

    public class MIME_h_ContentType
    {
        public MIME_h_ContentType(string mediaType) : this(ContentType.Parse(mediaType))
        {
        }

        internal MIME_h_ContentType(ContentType contentType)
        {
            Value = contentType;
        }

        internal ContentType Value { get; }

        public string TypeWithSubtype => Value.MimeType;

        public string Param_Boundary
        {
            get { return Value.Boundary; }
            set { Value.Boundary = value; }
        }
    }

    public class MIME_h_ContentDisposition
    {
        public MIME_h_ContentDisposition(string dispositionType) : this(new ContentDisposition(dispositionType))
        {
        }

        internal MIME_h_ContentDisposition(ContentDisposition contentDisposition)
        {
            Value = contentDisposition;
        }

        internal ContentDisposition Value { get; }

        public string Param_FileName
        {
            get { return Value.FileName; }
            set { Value.FileName = value; }
        }
    }

    /// <summary>A header block, written with its encoded words decoded or as it stands.</summary>
    public class MIME_h_Collection
    {
        private readonly IEnumerable<Header> m_Headers;

        internal MIME_h_Collection(IEnumerable<Header> headers)
        {
            m_Headers = headers;
        }

        /// <summary>
        /// The stub ignores wordEncoder and parametersCharset and never encodes header text itself;
        /// LumiSoft.Net uses them to encode header values and parameters.
        /// </summary>
        public string ToString(MIME_Encoding_EncodedWord wordEncoder, Encoding parametersCharset, bool decode)
        {
            StringBuilder text = new StringBuilder();
            foreach (Header header in m_Headers)
            {
                text.Append(header.Field).Append(": ");
                text.Append(decode ? header.Value : Encoding.UTF8.GetString(header.RawValue).Trim()).Append("\r\n");
            }
            return text.ToString();
        }

        public override string ToString()
        {
            return ToString(null, null, false);
        }
    }

    /// <summary>The content of an entity; which kind depends on its media type.</summary>
    public class MIME_b
    {
        internal MIME_b(MimeEntity entity)
        {
            Entity = entity;
        }

        internal MimeEntity Entity { get; }

        internal static MIME_b Create(MimeEntity entity)
        {
            if (entity is TextPart)
            {
                return new MIME_b_Text((TextPart)entity);
            }
            if (entity is MimePart)
            {
                return new MIME_b_SinglepartBase((MimePart)entity);
            }
            if (entity is Multipart)
            {
                return new MIME_b_Multipart((Multipart)entity);
            }
            return new MIME_b(entity);
        }
    }

    /// <summary>A body of one part (not multipart, not an embedded message).</summary>
    public class MIME_b_SinglepartBase : MIME_b
    {
        internal MIME_b_SinglepartBase(MimePart part) : base(part)
        {
        }

        internal MimePart Part => (MimePart)Entity;

        /// <summary>Replaces the body with data already in the given transfer encoding.</summary>
        public void SetEncodedData(string transferEncoding, Stream stream)
        {
            Part.Headers[HeaderId.ContentTransferEncoding] = transferEncoding;
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            data.Position = 0;
            Part.Content = new MimeContent(data, Part.ContentTransferEncoding);
        }
    }

    public class MIME_b_Text : MIME_b_SinglepartBase
    {
        public MIME_b_Text(string mediaType) : base(new TextPart(ContentType.Parse(mediaType).MediaSubtype))
        {
        }

        internal MIME_b_Text(TextPart part) : base(part)
        {
        }

        /// <summary>The decoded text.</summary>
        public string Text => ((TextPart)Entity).Text;

        public void SetText(string transferEncoding, Encoding charset, string text)
        {
            ((TextPart)Entity).SetText(charset, text);
            Part.Headers[HeaderId.ContentTransferEncoding] = transferEncoding;
        }
    }

    public class MIME_b_Application : MIME_b_SinglepartBase
    {
        public MIME_b_Application(string mediaType) : base(new MimePart(ContentType.Parse(mediaType)))
        {
        }

        /// <summary>Takes the data from the stream's current position and writes it in the given transfer encoding.</summary>
        public void SetData(Stream stream, string transferEncoding)
        {
            MemoryStream data = new MemoryStream();
            stream.CopyTo(data);
            data.Position = 0;
            Part.Content = new MimeContent(data);
            Part.Headers[HeaderId.ContentTransferEncoding] = transferEncoding;
        }
    }

    public class MIME_b_Multipart : MIME_b
    {
        internal MIME_b_Multipart(Multipart multipart) : base(multipart)
        {
            BodyParts = new MIME_EntityCollection(multipart);
        }

        public MIME_EntityCollection BodyParts { get; }
    }

    public class MIME_b_MultipartMixed : MIME_b_Multipart
    {
        public MIME_b_MultipartMixed(MIME_h_ContentType contentType)
            : base(new Multipart(contentType.Value.MediaSubtype) { Boundary = contentType.Param_Boundary })
        {
        }
    }

    public class MIME_EntityCollection
    {
        private readonly Multipart m_Multipart;

        internal MIME_EntityCollection(Multipart multipart)
        {
            m_Multipart = multipart;
        }

        public void Add(MIME_Entity entity)
        {
            m_Multipart.Add(entity.Body.Entity);
        }
    }

    /// <summary>
    /// One MIME entity. A new entity takes its content from the body it is given; a content disposition set before
    /// the body goes with it.
    /// </summary>
    public class MIME_Entity
    {
        private MIME_b m_Body;
        private MIME_h_ContentDisposition m_ContentDisposition;

        public MIME_Entity()
        {
        }

        internal MIME_Entity(MimeEntity entity)
        {
            m_Body = MIME_b.Create(entity);
        }

        public MIME_b Body
        {
            get
            {
                return m_Body;
            }
            set
            {
                m_Body = value;
                if (m_ContentDisposition != null)
                {
                    value.Entity.ContentDisposition = m_ContentDisposition.Value;
                }
            }
        }

        /// <summary>Null when the entity has no Content-Type field.</summary>
        public MIME_h_ContentType ContentType =>
            m_Body != null && m_Body.Entity.Headers.Contains(HeaderId.ContentType) ? new MIME_h_ContentType(m_Body.Entity.ContentType) : null;

        /// <summary>Null when the entity has no Content-Disposition field.</summary>
        public MIME_h_ContentDisposition ContentDisposition
        {
            get
            {
                if (m_Body == null)
                {
                    return m_ContentDisposition;
                }
                return m_Body.Entity.ContentDisposition == null ? null : new MIME_h_ContentDisposition(m_Body.Entity.ContentDisposition);
            }
            set
            {
                m_ContentDisposition = value;
                if (m_Body != null)
                {
                    m_Body.Entity.ContentDisposition = value?.Value;
                }
            }
        }

        /// <summary>The Content-Transfer-Encoding field as written, or null.</summary>
        public string ContentTransferEncoding => m_Body?.Entity.Headers[HeaderId.ContentTransferEncoding]?.Trim();

        /// <summary>
        /// Writes an entity as text: its header fields (decoded or as they stand), then its parts or its content as
        /// transfer-encoded.
        /// </summary>
        internal static void WriteText(StringBuilder text, IEnumerable<Header> headers, MimeEntity entity, bool decode)
        {
            text.Append(new MIME_h_Collection(headers).ToString(null, null, decode)).Append("\r\n");
            if (entity is Multipart)
            {
                Multipart multipart = (Multipart)entity;
                foreach (MimeEntity part in multipart)
                {
                    text.Append("--").Append(multipart.Boundary).Append("\r\n");
                    WriteText(text, part.Headers, part, decode);
                }
                text.Append("--").Append(multipart.Boundary).Append("--\r\n");
            }
            else if (entity is MimePart && ((MimePart)entity).Content != null)
            {
                MemoryStream data = new MemoryStream();
                ((MimePart)entity).Content.WriteTo(data);
                text.Append(Encoding.UTF8.GetString(data.ToArray()));
            }
            else if (entity is MessagePart && ((MessagePart)entity).Message != null)
            {
                MimeMessage message = ((MessagePart)entity).Message;
                WriteText(text, message.Body == null ? message.Headers : message.Headers.Concat(message.Body.Headers), message.Body, decode);
            }
        }
    }
}
