// Stand-in for MailBee.Mime.EmailAddress and EmailAddressCollection of the MailBee.NET Objects library (not served by
// NuGet). Written from the callers' use; addresses are parsed by the served MimeKit.
using System.Collections;
using System.Collections.Generic;
using MimeKit;

namespace MailBee.Mime
{
    /// <summary>
    /// One e-mail address with an optional display name.
    /// </summary>
    public class EmailAddress
    {
        public EmailAddress(string email)
            : this(email, string.Empty)
        {
        }

        public EmailAddress(string email, string displayName)
        {
            Email = email;
            DisplayName = displayName ?? string.Empty;
        }

        public string Email { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// The part of the address before '@' ("john" of "john@example.com"); the whole text when it has no '@'.
        /// </summary>
        public static string GetAccountNameFromEmail(string email)
        {
            if (email == null)
            {
                return null;
            }
            int at = email.LastIndexOf('@');
            return at >= 0 ? email.Substring(0, at) : email;
        }

        internal MailboxAddress ToMailboxAddress()
        {
            return new MailboxAddress(DisplayName, Email);
        }
    }

    /// <summary>
    /// The addresses of a list such as "Ann &lt;ann@example.com&gt;, bob@example.com".
    /// </summary>
    public class EmailAddressCollection : IEnumerable<EmailAddress>
    {
        private readonly List<EmailAddress> _items = new List<EmailAddress>();

        public EmailAddressCollection()
        {
        }

        public EmailAddressCollection(string addresses)
        {
            InternetAddressList list;
            if (!string.IsNullOrEmpty(addresses) && InternetAddressList.TryParse(addresses, out list))
            {
                foreach (MailboxAddress mailbox in list.Mailboxes)
                {
                    _items.Add(new EmailAddress(mailbox.Address, mailbox.Name));
                }
            }
        }

        public int Count { get { return _items.Count; } }

        public IEnumerator<EmailAddress> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
