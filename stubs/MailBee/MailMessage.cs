// Stand-in for MailBee.Mime.MailMessage, TextBodyPart and the attachment types of the MailBee.NET Objects library
// (not served by NuGet). Written from the callers' use; the message is built as a MimeKit MimeMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MimeKit;

namespace MailBee.Mime
{
    public enum MailTransferEncoding
    {
        None,
        QuotedPrintable,
        Base64
    }

    [Flags]
    public enum NewAttachmentOptions
    {
        None = 0
    }

    /// <summary>
    /// One text part of a message (text/calendar for an invitation, for example).
    /// </summary>
    public class TextBodyPart
    {
        internal TextBodyPart(string contentType)
        {
            ContentType = contentType;
        }

        public string ContentType { get; private set; }

        public string Charset { get; set; }

        public MailTransferEncoding TransferEncoding { get; set; }

        public string Text { get; set; }

        internal MimePart ToMimePart()
        {
            MimeKit.ContentType type = MimeKit.ContentType.Parse(ContentType);
            TextPart part = new TextPart(type.MediaSubtype);
            part.SetText(Encoding.GetEncoding(string.IsNullOrEmpty(Charset) ? "utf-8" : Charset), Text ?? string.Empty);
            part.ContentTransferEncoding = MailMessage.ToContentEncoding(TransferEncoding);
            return part;
        }
    }

    public class TextBodyPartCollection : List<TextBodyPart>
    {
        public TextBodyPart Add(string contentType)
        {
            TextBodyPart part = new TextBodyPart(contentType);
            Add(part);
            return part;
        }
    }

    public class AttachmentCollection : List<MimePart>
    {
        /// <summary>
        /// Adds the data as an attachment named filename; contentId and headers may be null.
        /// </summary>
        public void Add(byte[] data, string filename, string contentId, string contentType, HeaderList headers, NewAttachmentOptions options, MailTransferEncoding encoding)
        {
            MimePart part = new MimePart(MimeKit.ContentType.Parse(contentType));
            part.Content = new MimeContent(new MemoryStream(data));
            part.FileName = filename;
            part.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = filename };
            part.ContentTransferEncoding = MailMessage.ToContentEncoding(encoding);
            if (contentId != null)
            {
                part.ContentId = contentId;
            }
            if (headers != null)
            {
                foreach (Header header in headers)
                {
                    part.Headers.Add(header);
                }
            }
            Add(part);
        }
    }

    /// <summary>
    /// An e-mail message: sender, recipients, subject, date, HTML and plain bodies, further text parts and
    /// attachments.
    /// </summary>
    public class MailMessage
    {
        private readonly TextBodyPartCollection _bodyParts = new TextBodyPartCollection();
        private readonly AttachmentCollection _attachments = new AttachmentCollection();

        public EmailAddress From { get; set; }

        public EmailAddressCollection To { get; set; }

        public string Subject { get; set; }

        public DateTime Date { get; set; }

        public string Charset { get; set; }

        public string BodyHtmlText { get; set; }

        public string BodyPlainText { get; set; }

        public TextBodyPartCollection BodyParts { get { return _bodyParts; } }

        public AttachmentCollection Attachments { get { return _attachments; } }

        /// <summary>
        /// The message as MIME: multipart/alternative of the bodies and text parts, in multipart/mixed with the
        /// attachments.
        /// </summary>
        public MimeMessage ToMimeMessage()
        {
            MimeMessage message = new MimeMessage();
            if (From != null)
            {
                message.From.Add(From.ToMailboxAddress());
            }
            if (To != null)
            {
                foreach (EmailAddress address in To)
                {
                    message.To.Add(address.ToMailboxAddress());
                }
            }
            message.Subject = Subject ?? string.Empty;
            message.Date = Date == DateTime.MinValue ? DateTimeOffset.Now : new DateTimeOffset(Date);

            Encoding charset = Encoding.GetEncoding(string.IsNullOrEmpty(Charset) ? "utf-8" : Charset);
            Multipart alternative = new Multipart("alternative");
            if (BodyPlainText != null)
            {
                TextPart plain = new TextPart("plain");
                plain.SetText(charset, BodyPlainText);
                alternative.Add(plain);
            }
            if (BodyHtmlText != null)
            {
                TextPart html = new TextPart("html");
                html.SetText(charset, BodyHtmlText);
                alternative.Add(html);
            }
            foreach (TextBodyPart part in _bodyParts)
            {
                alternative.Add(part.ToMimePart());
            }

            if (_attachments.Count == 0)
            {
                message.Body = alternative;
            }
            else
            {
                Multipart mixed = new Multipart("mixed");
                mixed.Add(alternative);
                foreach (MimePart attachment in _attachments)
                {
                    mixed.Add(attachment);
                }
                message.Body = mixed;
            }
            return message;
        }

        internal static ContentEncoding ToContentEncoding(MailTransferEncoding encoding)
        {
            switch (encoding)
            {
                case MailTransferEncoding.QuotedPrintable:
                    return ContentEncoding.QuotedPrintable;
                case MailTransferEncoding.Base64:
                    return ContentEncoding.Base64;
                default:
                    return ContentEncoding.Default;
            }
        }
    }
}
