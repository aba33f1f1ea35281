using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using MimeKit.Encodings;

using PowerArgs;

using MimeKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using EmailValidation;

namespace EncoreClientCLI
{
    /// <summary>
    /// Errors from argument parsing are reported by PowerArgs with usage help instead of being
    /// thrown to the caller.
    /// </summary>
    [ArgExceptionBehavior(ArgExceptionPolicy.StandardExceptionHandling)]
    public class EmailSender
    {
        public const string HOST = "localhost";
        public const int STANDARD_PORT = 25;              //UnSecured SMTP Port
        public const int TLS_PORT = 465;                  //Secured SMTP on port 465


        [HelpHook, ArgShortcut("-?"), ArgDescription("Shows this help")]
        public bool Help { get; set; }

        [ArgRequired(PromptIfMissing = false), ArgDescription("The To recipeint(s) of the email.  Multiple addresses to be semi-colon(;) separated"), ArgShortcut("T")]
        public string To { get; set; }

        [ArgRequired(PromptIfMissing = false), ArgDescription("The From address of the email"), ArgShortcut("F")]
        public string From { get; set; }

        [ArgRequired(PromptIfMissing = false), ArgDescription("The email subject - this should be wrapped in double quotes"), ArgShortcut("S")]
        public string Subject { get; set; }

        [ArgDescription("The email body - this should be wrapped in double quotes"), ArgShortcut("B")]
        public string Body { get; set; }

        [ArgDescription("Path to a text file containing the body of the email"), ArgShortcut("BF"), ArgCantBeCombinedWith("Body"), ArgExistingFile]
        public string BodyFile { get; set; }

        [ArgDescription("Specify this propery to send the email body as HTML, otherwise it will be sent as plain text"), ArgShortcut("M")]
        public bool Html { get; set; }

        [ArgExistingFile, ArgDescription("File to attach - this should be wrapped in double quotes"), ArgShortcut("A")]
        public string Attachment { get; set; }

        [ArgDescription("Machine name or IP address of the SMTP server.  If not specified this will default to localhost"), ArgShortcut("H")]
        public string Host { get; set; }

        [ArgDescription("Port that the SMTP server is listening on.  If not specified this will default to 25 (or 465 if TLS option is set)"), ArgShortcut("P")]
        public int? Port { get; set; }

        [ArgDescription("Specify this paramter to force an SMTPS connection.  If this is not specified but STARTTLS is supported by the server the traffic will still be encrypted"), ArgShortcut("U")]
        public bool UseSMTPS { get; set; }

        [ArgDescription("SMTP username"), ArgShortcut("N")]
        public string Username { get; set; }

        [ArgDescription("SMTP password"), ArgShortcut("W")]
        public string Password { get; set; }


        private MimeMessage CreateEmail()
        {
            var message = new MimeMessage();

            //Add all the recipients.  Since these can be multiple consider the to being semi-colon separated

            foreach (String _to in this.To.Split(';'))
            {
                //Verify if address is valid
                if (EmailValidator.Validate(_to.Trim(), false, false))
                {
                    message.To.Add((InternetAddress)MailboxAddress.Parse(_to.Trim()));

                    //Add an extra header for SPAM detection.  Decided to do this because it prevents us from shoving all the receipients into one 'To' address in case their privacy is important
                    message.Headers.Add(new Header("x-receiver", _to.Trim()));
                }
                else
                {
                    // One invalid entry aborts the whole email, and an empty entry from a trailing
                    // semicolon also fails validation.
                    throw new Exception("Invalid email address specified");
                }
            }
            
            //Add the from address
            if(EmailValidator.Validate(this.From, false, false))
            {
                // An invalid From address is skipped silently, leaving the message without a
                // sender and without the x-sender header.
                message.From.Add((InternetAddress)MailboxAddress.Parse(this.From));

                //Add an extra header for SPAM detection
                message.Headers.Add(new Header("x-sender", this.From));
            }

            message.Subject = this.Subject;

            //For future use we'll wrap the body as MULTI-PART to allow us to add attachments easily
            var multipart = new Multipart("mixed");

            //If we've been passed a file pointer as the body then get the text to use as the body
            if (!string.IsNullOrEmpty(this.BodyFile))
            {
                // A body file overrides any Body value; the parser keeps both from being given
                // together.
                this.Body = File.ReadAllText(this.BodyFile);
            }

            // An empty or missing body adds no text part, so the multipart may hold only the
            // attachment or nothing.
            if (!string.IsNullOrEmpty(this.Body))
            {
                TextPart bodyPart = new TextPart(Html ? MimeKit.Text.TextFormat.Html : MimeKit.Text.TextFormat.Plain)
                {
                    Text = this.Body
                };

                multipart.Add(bodyPart);
            }

            //Add an attachment to the email if we have one - these is how we attach things in mime kit, they all derive from the same base
            if (!String.IsNullOrEmpty(Attachment))
            {
                var attachment = new MimePart()
                {
                    Content = new MimeContent(File.OpenRead(Attachment), ContentEncoding.Default),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = Path.GetFileName(Attachment)
                };

                multipart.Add(attachment);
            }

            message.Body = multipart;

            return message;
        }

        private bool SendMessage(MimeMessage message)
        {
            // Stays false unless connect, optional login, send and disconnect all complete without
            // throwing.
            bool retVal = false;

            try
            {
                using (var client = new SmtpClient())
                {
                    try
                    {
                        // The handler is removed in the finally block so it is attached only while
                        // the connection is being made, even if Connect throws.
                        ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(RemoteCertValidate);
                        {
                            // With no port given, SMTPS selects 465 and everything else 25;
                            // StartTlsWhenAvailable falls back to an unencrypted session if the
                            // server does not offer STARTTLS.
                            client.Connect(this.Host ?? HOST, this.Port == null ? (UseSMTPS ? TLS_PORT : STANDARD_PORT) : (int)(this.Port), UseSMTPS ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable);
                        }
                    }
                    finally
                    {
                        // Removal works because delegates compare equal when they wrap the same
                        // method on the same instance, so a new delegate matches the one added.
                        ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(RemoteCertValidate);
                    }


                    //If we've been passed the account credentials authenticate using them prior to send
                    if (!String.IsNullOrEmpty(Username))
                    {
                        // The password is passed as given, and may be null when only a username is
                        // supplied.
                        client.Authenticate(Username, Password);
                    }

                    client.Send(message);
                    client.Disconnect(true);
                }

                retVal = true;
            }
            catch(Exception ex)
            {
                // Failures are printed rather than rethrown, so the process still exits normally.
                Console.WriteLine($"Error::{ex.GetType().ToString()}: {ex.Message}");
            }

            return retVal;
        }

        /// <summary>
        /// Accepts the server certificate only when there are no policy errors, so self-signed or
        /// name-mismatched certificates fail the connection.
        /// </summary>
        private bool RemoteCertValidate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslpolicyerrors)
        {
            //Return true if the server cert is valid
            return sslpolicyerrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Main entry point of tool
        /// </summary>
        public void Main()
        {
            MimeMessage email = CreateEmail();

            // The send result is ignored here; errors are only visible in the console output.
            SendMessage(email);
        }
    }
}
