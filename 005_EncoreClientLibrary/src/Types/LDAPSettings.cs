/*
 * Holds connection settings for a directory server as five data-contract properties and
 * round-trips them through XML text. SaveToString serializes the current instance without an XML
 * declaration, and LoadFromString parses such text back, giving null instead of an exception when
 * parsing fails. The equality operators compare all five fields by value.
 */
using System;
using System.Data.SQLite;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using static System.Net.Mime.MediaTypeNames;
using System.IO;
using EncoreUtils;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class LDAPSettings
    {
        [DataMember]
        public string ServerIP { get; set; }
        [DataMember]
        public int Port { get; set; }
        [DataMember]
        public string BaseDN { get; set; }
        [DataMember]
        public string Username { get; set; }
        [DataMember]
        public string Password { get; set; }

        public LDAPSettings() { }

        /// <summary>
        /// Copies every field from the given instance; a null argument throws on the first access.
        /// </summary>
        public LDAPSettings(LDAPSettings copyLDAPSettings)
        {
            ServerIP = copyLDAPSettings.ServerIP;
            Port = copyLDAPSettings.Port;
            BaseDN = copyLDAPSettings.BaseDN;
            Username = copyLDAPSettings.Username;
            Password = copyLDAPSettings.Password;
        }

        /// <summary>
        /// Two nulls or the same instance count as equal, and exactly one null is unequal.
        /// Otherwise all five fields must match, with strings compared by value, so settings that
        /// differ only in Password are unequal.
        /// </summary>
        public static bool operator ==(LDAPSettings a, LDAPSettings b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null)
                return false;

            return a.ServerIP == b.ServerIP &&
                   a.Port == b.Port &&
                   a.BaseDN == b.BaseDN &&
                   a.Username == b.Username &&
                   a.Password == b.Password;
        }

        public static bool operator !=(LDAPSettings a, LDAPSettings b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj) => base.Equals(obj);

        public override int GetHashCode() => base.GetHashCode();

        public string SaveToString()
        {
            XmlSerializer xmlSerializer = new XmlSerializer(GetType());

            using StringWriter stringWriter = new StringWriter();

            // The output starts directly with the root element, with no XML declaration.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings { OmitXmlDeclaration = true};

            using XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlWriterSettings);

            xmlSerializer.Serialize(xmlWriter, this);

            return stringWriter.ToString();
        }

        public static LDAPSettings LoadFromString(string readingString)
        {
            LDAPSettings ldapSettings = new LDAPSettings();
            XmlSerializer xmlSerializer = new XmlSerializer(ldapSettings.GetType());

            // A null input throws here, outside the try, so it reaches the caller rather than
            // returning null.
            using (StringReader stringReader = new StringReader(readingString))
            {
                try
                {
                    ldapSettings = (LDAPSettings)xmlSerializer.Deserialize(stringReader);
                }
                catch
                {
                    // Any deserialization failure, such as malformed XML or a different root
                    // element, yields null, so callers must check the result.
                    ldapSettings = null;
                }
            }

            return ldapSettings;
        }
    }


}
