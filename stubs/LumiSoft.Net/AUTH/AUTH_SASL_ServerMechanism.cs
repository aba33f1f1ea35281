// Stands in for the LumiSoft.Net library: the server side of the SASL mechanisms PLAIN, LOGIN, CRAM-MD5 and DIGEST-MD5.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace LumiSoft.Net.AUTH
{
    /// <summary>Asks for a user's stored password (CRAM-MD5, DIGEST-MD5); the handler sets UserExists and Password.</summary>
    public class AUTH_e_UserInfo : EventArgs
    {
        internal AUTH_e_UserInfo(string userName)
        {
            UserName = userName;
        }

        public string UserName { get; }
        public bool UserExists { get; set; }
        public string Password { get; set; }
    }

    /// <summary>Asks whether a user name and password are valid (PLAIN, LOGIN); the handler sets IsAuthenticated.</summary>
    public class AUTH_e_Authenticate : EventArgs
    {
        internal AUTH_e_Authenticate(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; }
        public string Password { get; }
        public bool IsAuthenticated { get; set; }
    }

    /// <summary>
    /// One SASL mechanism of a session. Continue takes the client's response (null when the client sent none yet)
    /// and gives the next challenge until IsCompleted.
    /// </summary>
    public abstract class AUTH_SASL_ServerMechanism
    {
        protected AUTH_SASL_ServerMechanism(bool requireSSL)
        {
            RequireSSL = requireSSL;
        }

        public abstract string Name { get; }

        internal bool RequireSSL { get; }
        internal bool IsCompleted { get; set; }
        internal bool IsAuthenticated { get; set; }
        internal string UserName { get; set; }

        internal virtual void Reset()
        {
            IsCompleted = false;
            IsAuthenticated = false;
            UserName = null;
        }

        internal abstract byte[] Continue(byte[] clientResponse);

        internal static string ToHex(byte[] data)
        {
            return string.Concat(data.Select(b => b.ToString("x2")));
        }

        internal static string CreateNonce()
        {
            byte[] random = new byte[16];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(random);
            }
            return ToHex(random);
        }
    }

    public class AUTH_SASL_ServerMechanism_Plain : AUTH_SASL_ServerMechanism
    {
        public AUTH_SASL_ServerMechanism_Plain(bool requireSSL) : base(requireSSL)
        {
        }

        public override string Name => "PLAIN";

        public event EventHandler<AUTH_e_Authenticate> Authenticate;

        internal override byte[] Continue(byte[] clientResponse)
        {
            if (clientResponse == null)
            {
                return new byte[0];
            }
            // authorization-id NUL user-name NUL password
            string[] fields = Encoding.UTF8.GetString(clientResponse).Split('\0');
            if (fields.Length == 3)
            {
                UserName = fields[1];
                AUTH_e_Authenticate e = new AUTH_e_Authenticate(fields[1], fields[2]);
                Authenticate?.Invoke(this, e);
                IsAuthenticated = e.IsAuthenticated;
            }
            IsCompleted = true;
            return null;
        }
    }

    public class AUTH_SASL_ServerMechanism_Login : AUTH_SASL_ServerMechanism
    {
        public AUTH_SASL_ServerMechanism_Login(bool requireSSL) : base(requireSSL)
        {
        }

        public override string Name => "LOGIN";

        public event EventHandler<AUTH_e_Authenticate> Authenticate;

        internal override byte[] Continue(byte[] clientResponse)
        {
            if (clientResponse == null)
            {
                return Encoding.ASCII.GetBytes("Username:");
            }
            if (UserName == null)
            {
                UserName = Encoding.UTF8.GetString(clientResponse);
                return Encoding.ASCII.GetBytes("Password:");
            }
            AUTH_e_Authenticate e = new AUTH_e_Authenticate(UserName, Encoding.UTF8.GetString(clientResponse));
            Authenticate?.Invoke(this, e);
            IsAuthenticated = e.IsAuthenticated;
            IsCompleted = true;
            return null;
        }
    }

    /// <summary>RFC 2195: the client answers the challenge with its user name and the HMAC-MD5 of it keyed by the password.</summary>
    public class AUTH_SASL_ServerMechanism_CramMd5 : AUTH_SASL_ServerMechanism
    {
        private string m_Challenge;

        public AUTH_SASL_ServerMechanism_CramMd5(bool requireSSL) : base(requireSSL)
        {
        }

        public override string Name => "CRAM-MD5";

        public event EventHandler<AUTH_e_UserInfo> GetUserInfo;
        /// <summary>Raised with the user name when a sign-in fails.</summary>
        public event EventHandler<string> OnInvalidLogin;

        internal override void Reset()
        {
            base.Reset();
            m_Challenge = null;
        }

        internal override byte[] Continue(byte[] clientResponse)
        {
            if (m_Challenge == null)
            {
                m_Challenge = "<" + CreateNonce() + "." + DateTime.UtcNow.Ticks + "@" + Environment.MachineName + ">";
                return Encoding.ASCII.GetBytes(m_Challenge);
            }
            IsCompleted = true;
            string response = Encoding.UTF8.GetString(clientResponse ?? new byte[0]);
            int space = response.LastIndexOf(' ');
            if (space < 1)
            {
                return null;
            }
            UserName = response.Substring(0, space);
            AUTH_e_UserInfo e = new AUTH_e_UserInfo(UserName);
            GetUserInfo?.Invoke(this, e);
            if (e.UserExists && e.Password != null)
            {
                using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(e.Password)))
                {
                    IsAuthenticated = ToHex(hmac.ComputeHash(Encoding.ASCII.GetBytes(m_Challenge))) == response.Substring(space + 1).ToLowerInvariant();
                }
            }
            if (!IsAuthenticated)
            {
                OnInvalidLogin?.Invoke(this, UserName);
            }
            return null;
        }
    }

    /// <summary>
    /// RFC 2831 (qop "auth"): checks the client's response digest against the stored password and proves the server
    /// knows it too (rspauth).
    /// </summary>
    public class AUTH_SASL_ServerMechanism_DigestMd5 : AUTH_SASL_ServerMechanism
    {
        private string m_Nonce;
        private string m_ResponseAuth;

        public AUTH_SASL_ServerMechanism_DigestMd5(bool requireSSL) : base(requireSSL)
        {
        }

        public override string Name => "DIGEST-MD5";

        public string Realm { get; set; } = string.Empty;

        public event EventHandler<AUTH_e_UserInfo> GetUserInfo;
        /// <summary>Raised with the user name when a sign-in fails.</summary>
        public event EventHandler<string> OnInvalidLogin;

        internal override void Reset()
        {
            base.Reset();
            m_Nonce = null;
            m_ResponseAuth = null;
        }

        internal override byte[] Continue(byte[] clientResponse)
        {
            if (m_Nonce == null)
            {
                m_Nonce = CreateNonce();
                return Encoding.UTF8.GetBytes("realm=\"" + Realm + "\",nonce=\"" + m_Nonce + "\",qop=\"auth\",charset=utf-8,algorithm=md5-sess");
            }
            if (m_ResponseAuth != null)
            {
                // The client has read rspauth and sends an empty response.
                IsCompleted = true;
                return null;
            }
            Dictionary<string, string> fields = ParseFields(Encoding.UTF8.GetString(clientResponse ?? new byte[0]));
            UserName = Field(fields, "username");
            AUTH_e_UserInfo e = new AUTH_e_UserInfo(UserName);
            if (Field(fields, "nonce") == m_Nonce && Field(fields, "qop") == "auth" && UserName != null)
            {
                GetUserInfo?.Invoke(this, e);
            }
            if (e.UserExists && e.Password != null && Field(fields, "response") == CalculateResponse(fields, e.Password, "AUTHENTICATE"))
            {
                IsAuthenticated = true;
                m_ResponseAuth = CalculateResponse(fields, e.Password, string.Empty);
                return Encoding.ASCII.GetBytes("rspauth=" + m_ResponseAuth);
            }
            IsCompleted = true;
            OnInvalidLogin?.Invoke(this, UserName);
            return null;
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        private static string CalculateResponse(Dictionary<string, string> fields, string password, string method)
        {
            using (MD5 md5 = MD5.Create())
            {
                string cnonce = Field(fields, "cnonce");
                string authzid = Field(fields, "authzid");
                byte[] userHash = md5.ComputeHash(ToBytes(Field(fields, "username") + ":" + (Field(fields, "realm") ?? string.Empty) + ":" + password));
                byte[] a1 = userHash.Concat(ToBytes(":" + Field(fields, "nonce") + ":" + cnonce + (authzid == null ? string.Empty : ":" + authzid))).ToArray();
                string a2 = method + ":" + Field(fields, "digest-uri");
                string data = ToHex(md5.ComputeHash(a1)) + ":" + Field(fields, "nonce") + ":" + Field(fields, "nc") + ":" + cnonce + ":auth:" + ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(a2)));
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }

        /// <summary>Text that fits ISO 8859-1 is hashed in it, other text in UTF-8 (RFC 2831 2.1.2.1).</summary>
        private static byte[] ToBytes(string text)
        {
            return text.All(c => c <= 0xFF) ? Encoding.GetEncoding("ISO-8859-1").GetBytes(text) : Encoding.UTF8.GetBytes(text);
        }

        /// <summary>Splits name=value,name="quoted value" pairs.</summary>
        private static Dictionary<string, string> ParseFields(string text)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int i = 0;
            while (i < text.Length)
            {
                int equals = text.IndexOf('=', i);
                if (equals < 0)
                {
                    break;
                }
                string name = text.Substring(i, equals - i).Trim(' ', ',');
                StringBuilder value = new StringBuilder();
                i = equals + 1;
                if (i < text.Length && text[i] == '"')
                {
                    for (i++; i < text.Length && text[i] != '"'; i++)
                    {
                        if (text[i] == '\\' && i + 1 < text.Length)
                        {
                            i++;
                        }
                        value.Append(text[i]);
                    }
                    i++;
                }
                else
                {
                    for (; i < text.Length && text[i] != ','; i++)
                    {
                        value.Append(text[i]);
                    }
                }
                fields[name] = value.ToString().Trim();
                i++;
            }
            return fields;
        }
    }
}
