// Stand-in for EmailValidation (EmailValidation.EmailValidator), which no registry serves: only the
// member the callers use. It checks the address form of RFC 5321: a dot-atom or quoted local part,
// then a host name or an [IPv4] / [IPv6:...] address literal.
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace EmailValidation
{
    public static class EmailValidator
    {
        private const string AtomSymbols = "!#$%&'*+-/=?^_`{|}~";

        /// <summary>
        /// True when email is one valid address. allowTopLevelDomains accepts a host name of a single
        /// label (user@localhost); allowInternational accepts non-ASCII letters in both parts.
        /// </summary>
        public static bool Validate(string email, bool allowTopLevelDomains = false, bool allowInternational = false)
        {
            // A null address gives false in this stub, unlike EmailValidation, which throws
            // ArgumentNullException.
            int at = email == null ? -1 : email.LastIndexOf('@');
            if (at < 1 || at > 64 || email.Length > 254)
            {
                return false;
            }
            string localPart = email.Substring(0, at);
            string domain = email.Substring(at + 1);
            return IsValidLocalPart(localPart, allowInternational) && IsValidDomain(domain, allowTopLevelDomains, allowInternational);
        }

        private static bool IsValidLocalPart(string localPart, bool allowInternational)
        {
            if (localPart.Length >= 2 && localPart[0] == '"' && localPart[localPart.Length - 1] == '"')
            {
                for (int i = 1; i < localPart.Length - 1; i++)
                {
                    char c = localPart[i];
                    if (c == '\\' && i < localPart.Length - 2)
                    {
                        i++;
                    }
                    else if (c == '"' || c == '\\' || (c < ' ' || c == 127) || (c > 127 && !allowInternational))
                    {
                        return false;
                    }
                }
                return true;
            }
            return localPart.Split('.').All(atom => atom.Length > 0 &&
                atom.All(c => IsLetterOrDigit(c, allowInternational) || AtomSymbols.IndexOf(c) >= 0));
        }

        private static bool IsValidDomain(string domain, bool allowTopLevelDomains, bool allowInternational)
        {
            IPAddress address;
            if (domain.StartsWith("[IPv6:") && domain.EndsWith("]"))
            {
                return IPAddress.TryParse(domain.Substring(6, domain.Length - 7), out address) && address.AddressFamily == AddressFamily.InterNetworkV6;
            }
            if (domain.StartsWith("[") && domain.EndsWith("]"))
            {
                string literal = domain.Substring(1, domain.Length - 2);
                return literal.Split('.').Length == 4 && IPAddress.TryParse(literal, out address) && address.AddressFamily == AddressFamily.InterNetwork;
            }
            string[] labels = domain.Split('.');
            if (domain.Length > 253 || (labels.Length < 2 && !allowTopLevelDomains) || labels[labels.Length - 1].All(char.IsDigit))
            {
                return false;
            }
            return labels.All(label => label.Length > 0 && label.Length <= 63 && label[0] != '-' && label[label.Length - 1] != '-' &&
                label.All(c => IsLetterOrDigit(c, allowInternational) || c == '-'));
        }

        private static bool IsLetterOrDigit(char c, bool allowInternational)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || (allowInternational && c > 127 && !char.IsWhiteSpace(c) && !char.IsControl(c));
        }
    }
}
