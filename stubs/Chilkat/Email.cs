// Stand-in for Chilkat.Email of the Chilkat .NET library (not served by NuGet).
// Written from the callers' use; the message is held and parsed by the served MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MimeKit.Cryptography;
using MimeKit.IO;

namespace Chilkat
{
    /// <summary>
    /// One e-mail message: loaded from or saved to an .eml file, or built from a subject, body, addresses, header
    /// fields and file attachments. Attachments are the file parts of the message; attached messages
    /// (message/rfc822 parts) are counted and read apart from them.
    /// </summary>
    public class Email : IDisposable
    {
        private static readonly FormatOptions EmlFormat = new FormatOptions { NewLineFormat = NewLineFormat.Dos };

        private MimeMessage message;
        private readonly bool ownsMessage;

        public Email()
        {
            message = new MimeMessage();
            ownsMessage = true;
        }

        private Email(MimeMessage attachedMessage)
        {
            message = attachedMessage;
            ownsMessage = false;
        }

        public string Subject
        {
            get { return message.Subject ?? string.Empty; }
            set { message.Subject = value; }
        }

        /// <summary>
        /// The text body: the plain text part, else the HTML part. Setting it replaces the text of the body part, or
        /// adds a plain text body ahead of the attachments.
        /// </summary>
        public string Body
        {
            get { return message.TextBody ?? message.HtmlBody ?? string.Empty; }
            set
            {
                TextPart textPart = FindTextPart(message.Body);
                if (textPart == null)
                {
                    textPart = new TextPart("plain");
                    if (message.Body == null)
                    {
                        message.Body = textPart;
                    }
                    else if (message.Body is Multipart mixed && mixed.ContentType.IsMimeType("multipart", "mixed"))
                    {
                        mixed.Insert(0, textPart);
                    }
                    else
                    {
                        message.Body = new Multipart("mixed") { textPart, message.Body };
                    }
                }

                textPart.SetText(Encoding.UTF8, value ?? string.Empty);
                textPart.ContentTransferEncoding = textPart.GetBestEncoding(EncodingConstraint.SevenBit);
            }
        }

        /// <summary>
        /// The From field; set from "Name &lt;address&gt;" or a bare address.
        /// </summary>
        public string From
        {
            get { return message.From.ToString(); }
            set
            {
                message.From.Clear();
                if (MailboxAddress.TryParse(value, out MailboxAddress mailbox))
                {
                    message.From.Add(mailbox);
                }
                else
                {
                    message.From.Add(new MailboxAddress(string.Empty, value));
                }
            }
        }

        public string FromAddress
        {
            get { return FromMailbox()?.Address ?? string.Empty; }
            set
            {
                MailboxAddress mailbox = FromMailbox();
                if (mailbox == null)
                {
                    message.From.Add(new MailboxAddress(string.Empty, value));
                }
                else
                {
                    mailbox.Address = value;
                }
            }
        }

        public string FromName
        {
            get { return FromMailbox()?.Name ?? string.Empty; }
            set
            {
                MailboxAddress mailbox = FromMailbox();
                if (mailbox == null)
                {
                    message.From.Add(new MailboxAddress(value, string.Empty));
                }
                else
                {
                    mailbox.Name = value;
                }
            }
        }

        /// <summary>
        /// The size in bytes of the message as it is saved.
        /// </summary>
        public int Size
        {
            get
            {
                using (MeasuringStream measure = new MeasuringStream())
                {
                    message.WriteTo(EmlFormat, measure);
                    return (int)measure.Length;
                }
            }
        }

        public int NumTo
        {
            get { return message.To.Mailboxes.Count(); }
        }

        public int NumCC
        {
            get { return message.Cc.Mailboxes.Count(); }
        }

        public int NumBcc
        {
            get { return message.Bcc.Mailboxes.Count(); }
        }

        public int NumAttachments
        {
            get { return Attachments().Count; }
        }

        public int NumAttachedMessages
        {
            get { return AttachedMessages().Count; }
        }

        /// <summary>
        /// The charset of the text body, else of the message's content type; empty when none is named.
        /// </summary>
        public string Charset
        {
            get { return FindTextPart(message.Body)?.ContentType.Charset ?? message.Body?.ContentType.Charset ?? string.Empty; }
        }

        /// <summary>
        /// The Content-Language of the message; empty when it has none.
        /// </summary>
        public string Language
        {
            get { return message.Headers["Content-Language"] ?? message.Body?.Headers["Content-Language"] ?? string.Empty; }
        }

        /// <summary>
        /// True when the message arrived encrypted (multipart/encrypted, or S/MIME enveloped data).
        /// </summary>
        public bool ReceivedEncrypted
        {
            get
            {
                return message.Body is MultipartEncrypted
                    || (message.Body is ApplicationPkcs7Mime pkcs7 && (pkcs7.SecureMimeType == SecureMimeType.EnvelopedData || pkcs7.SecureMimeType == SecureMimeType.AuthEnvelopedData));
            }
        }

        /// <summary>
        /// True when the message arrived signed (multipart/signed, or S/MIME signed data).
        /// </summary>
        public bool ReceivedSigned
        {
            get
            {
                return message.Body is MultipartSigned
                    || (message.Body is ApplicationPkcs7Mime pkcs7 && pkcs7.SecureMimeType == SecureMimeType.SignedData);
            }
        }

        public bool LoadEml(string path)
        {
            try
            {
                MimeMessage loaded = MimeMessage.Load(LocalPaths.Local(path));
                if (ownsMessage)
                {
                    message.Dispose();
                }

                message = loaded;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool SaveEml(string path)
        {
            try
            {
                message.WriteTo(EmlFormat, LocalPaths.Local(path));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool AddTo(string name, string address)
        {
            message.To.Add(new MailboxAddress(name, address));
            return true;
        }

        public bool AddCC(string name, string address)
        {
            message.Cc.Add(new MailboxAddress(name, address));
            return true;
        }

        public string GetToName(int index)
        {
            return message.To.Mailboxes.ElementAtOrDefault(index)?.Name ?? string.Empty;
        }

        public string GetToAddr(int index)
        {
            return message.To.Mailboxes.ElementAtOrDefault(index)?.Address ?? string.Empty;
        }

        public string GetCcName(int index)
        {
            return message.Cc.Mailboxes.ElementAtOrDefault(index)?.Name ?? string.Empty;
        }

        public string GetCcAddr(int index)
        {
            return message.Cc.Mailboxes.ElementAtOrDefault(index)?.Address ?? string.Empty;
        }

        public string GetBccName(int index)
        {
            return message.Bcc.Mailboxes.ElementAtOrDefault(index)?.Name ?? string.Empty;
        }

        public string GetBccAddr(int index)
        {
            return message.Bcc.Mailboxes.ElementAtOrDefault(index)?.Address ?? string.Empty;
        }

        /// <summary>
        /// Sets a header field, replacing any field of that name.
        /// </summary>
        public void AddHeaderField(string name, string value)
        {
            message.Headers.Replace(name, value);
        }

        /// <summary>
        /// Adds a header field, keeping any field of that name already there.
        /// </summary>
        public void AddHeaderField2(string name, string value)
        {
            message.Headers.Add(name, value);
        }

        /// <summary>
        /// The value of the first header field of that name (Content-* fields included); empty when there is none.
        /// </summary>
        public string GetHeaderField(string name)
        {
            return message.Headers[name] ?? message.Body?.Headers[name] ?? string.Empty;
        }

        /// <summary>
        /// Attaches the file's content under its file name. Returns the content type given to it, or null when the
        /// file cannot be read.
        /// </summary>
        public string AddFileAttachment(string path)
        {
            byte[] content;
            try
            {
                content = File.ReadAllBytes(LocalPaths.Local(path));
            }
            catch (Exception)
            {
                return null;
            }

            string fileName = LocalPaths.FileName(path);
            string mimeType = MimeTypes.GetMimeType(fileName);
            if (mimeType.StartsWith("message/", StringComparison.OrdinalIgnoreCase) || mimeType.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase))
            {
                mimeType = "application/octet-stream";
            }

            MimePart attachment = new MimePart(mimeType)
            {
                Content = new MimeContent(new MemoryStream(content)),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = fileName
            };

            if (message.Body is Multipart mixed && mixed.ContentType.IsMimeType("multipart", "mixed"))
            {
                mixed.Add(attachment);
            }
            else if (message.Body == null)
            {
                message.Body = new Multipart("mixed") { attachment };
            }
            else
            {
                message.Body = new Multipart("mixed") { message.Body, attachment };
            }

            return mimeType;
        }

        public string GetAttachmentFilename(int index)
        {
            List<MimePart> attachments = Attachments();
            if (index < 0 || index >= attachments.Count)
            {
                return null;
            }

            return attachments[index].FileName ?? string.Empty;
        }

        public bool SetAttachmentFilename(int index, string fileName)
        {
            List<MimePart> attachments = Attachments();
            if (index < 0 || index >= attachments.Count)
            {
                return false;
            }

            attachments[index].FileName = fileName;
            return true;
        }

        /// <summary>
        /// The decoded size in bytes of the attachment; -1 when there is no attachment at that index.
        /// </summary>
        public int GetAttachmentSize(int index)
        {
            List<MimePart> attachments = Attachments();
            if (index < 0 || index >= attachments.Count)
            {
                return -1;
            }

            using (MeasuringStream measure = new MeasuringStream())
            {
                attachments[index].Content?.DecodeTo(measure);
                return (int)measure.Length;
            }
        }

        /// <summary>
        /// Writes the decoded attachment into the folder under its file name.
        /// </summary>
        public bool SaveAttachedFile(int index, string folder)
        {
            List<MimePart> attachments = Attachments();
            if (index < 0 || index >= attachments.Count)
            {
                return false;
            }

            try
            {
                string localFolder = LocalPaths.Local(folder);
                Directory.CreateDirectory(localFolder);
                using (FileStream stream = File.Create(Path.Combine(localFolder, LocalPaths.FileName(attachments[index].FileName ?? "attachment"))))
                {
                    attachments[index].Content?.DecodeTo(stream);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetAttachedMessageFilename(int index)
        {
            List<MessagePart> attachedMessages = AttachedMessages();
            if (index < 0 || index >= attachedMessages.Count)
            {
                return null;
            }

            return attachedMessages[index].ContentDisposition?.FileName ?? attachedMessages[index].ContentType.Name ?? string.Empty;
        }

        /// <summary>
        /// The attached message at that index, or null when there is none.
        /// </summary>
        public Email GetAttachedMessage(int index)
        {
            List<MessagePart> attachedMessages = AttachedMessages();
            if (index < 0 || index >= attachedMessages.Count)
            {
                return null;
            }

            return new Email(attachedMessages[index].Message ?? new MimeMessage());
        }

        public bool IsMultipartReport()
        {
            return message.Body != null && message.Body.ContentType.IsMimeType("multipart", "report");
        }

        public bool HasPlainTextBody()
        {
            return message.TextBody != null;
        }

        public bool HasHtmlBody()
        {
            return message.HtmlBody != null;
        }

        public void Dispose()
        {
            if (ownsMessage && message != null)
            {
                message.Dispose();
            }

            message = null;
        }

        private MailboxAddress FromMailbox()
        {
            return message.From.Mailboxes.FirstOrDefault();
        }

        private List<MimePart> Attachments()
        {
            List<MimePart> attachments = new List<MimePart>();
            Collect(message.Body, attachments, new List<MessagePart>());
            return attachments;
        }

        private List<MessagePart> AttachedMessages()
        {
            List<MessagePart> attachedMessages = new List<MessagePart>();
            Collect(message.Body, new List<MimePart>(), attachedMessages);
            return attachedMessages;
        }

        /// <summary>
        /// Walks the parts of this message (not those of attached messages): a part with a file name or an attachment
        /// disposition is an attachment, a message/rfc822 part an attached message. A signature is neither.
        /// </summary>
        private static void Collect(MimeEntity entity, List<MimePart> attachments, List<MessagePart> attachedMessages)
        {
            if (entity is MultipartSigned signed)
            {
                if (signed.Count > 0)
                {
                    Collect(signed[0], attachments, attachedMessages);
                }
            }
            else if (entity is Multipart multipart)
            {
                foreach (MimeEntity child in multipart)
                {
                    Collect(child, attachments, attachedMessages);
                }
            }
            else if (entity is MessagePart attachedMessage)
            {
                attachedMessages.Add(attachedMessage);
            }
            else if (entity is MimePart part && (part.IsAttachment || part.FileName != null))
            {
                attachments.Add(part);
            }
        }

        /// <summary>
        /// The first text part that is not an attachment, plain text before HTML.
        /// </summary>
        private static TextPart FindTextPart(MimeEntity entity)
        {
            List<TextPart> textParts = new List<TextPart>();
            CollectTextParts(entity, textParts);
            return textParts.FirstOrDefault(part => part.IsPlain) ?? textParts.FirstOrDefault();
        }

        private static void CollectTextParts(MimeEntity entity, List<TextPart> textParts)
        {
            if (entity is Multipart multipart)
            {
                foreach (MimeEntity child in multipart)
                {
                    CollectTextParts(child, textParts);
                }
            }
            else if (entity is TextPart textPart && !textPart.IsAttachment && textPart.FileName == null)
            {
                textParts.Add(textPart);
            }
        }
    }
}
