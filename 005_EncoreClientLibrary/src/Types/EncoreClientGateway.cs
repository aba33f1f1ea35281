/*
 * Holds one SMTP gateway's settings (name, host, port, optional credentials and a TLS-only flag)
 * as a data contract, with an event-args type that pairs a gateway with an event type. The default
 * constructor gives blank strings and port 25, and the other two constructors chain to it before
 * overwriting every field, either from arguments or from a DataRow read by column name.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Data;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// SMTP client gateway class definition
    /// </summary>
    [DataContract]
    public class EncoreClientGateway
    {
        #region Properties

        /// <summary>
        /// Stays 0 unless the instance is built from a DataRow, the only constructor that reads it.
        /// </summary>
        [DataMember]
        public int IDEncoreClientGateway { get; set; }

        [DataMember]
        public string GatewayName { get; set; }

        [DataMember]
        public string SMTPHost { get; set; }

        /// <summary>
        /// Starts at 25 from the default constructor; both other constructors replace it.
        /// </summary>
        [DataMember]
        public int SMTPPort { get; set; }

        [DataMember]
        public bool Authenticate { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool TLSOnly { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EncoreClientGateway()
        {
            // Strings start empty rather than null. Both other constructors run this first through
            // this() and then assign every field over these values.
            IDEncoreClientGateway = 0;
            GatewayName = string.Empty;
            SMTPHost = string.Empty;
            SMTPPort = 25;
            Authenticate = false;
            Username = string.Empty;
            Password = string.Empty;
            TLSOnly = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gatewayName"></param>
        /// <param name="smtpHost"></param>
        /// <param name="smtpPort"></param>
        /// <param name="authenticate"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="tlsonly"></param>
        public EncoreClientGateway(string gatewayName, string smtpHost, int smtpPort, bool authenticate, string username, string password, bool tlsonly = false) : this()
        {
            // Arguments are stored as given, so a null string argument replaces the empty default
            // from this().
            IDEncoreClientGateway = 0;
            GatewayName = gatewayName;
            SMTPHost = smtpHost;
            SMTPPort = smtpPort;
            Authenticate = authenticate;
            Username = username;
            Password = password;
            TLSOnly = tlsonly;
        }

        /// <summary>
        /// Constructor from database row
        /// </summary>
        /// <param name="dr"></param>
        public EncoreClientGateway(DataRow dr) : this()
        {
            // Each column must exist or the DataRow indexer throws. A DBNull in an int or bool
            // column makes Convert throw, while a DBNull in a string column becomes an empty
            // string.
            IDEncoreClientGateway = Convert.ToInt32(dr["IDEncoreClientGateway"]);
            GatewayName = Convert.ToString(dr["GatewayName"]);
            SMTPHost = Convert.ToString(dr["SMTPHost"]);
            SMTPPort = Convert.ToInt32(dr["SMTPPort"]);
            Authenticate = Convert.ToBoolean(dr["Authenticate"]);
            Username = Convert.ToString(dr["Username"]);
            Password = Convert.ToString(dr["Password"]);
            TLSOnly = Convert.ToBoolean(dr["TLSOnly"]);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Gives the name only, so formatting a gateway as text shows GatewayName.
        /// </summary>
        public override string ToString()
        {
            return GatewayName;
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Encore Client Gateway event arguments class
    /// </summary>
    public class EncoreClientGatewayEventArgs : EncoreEventArgsT<EncoreClientGateway>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="encoreClientGateway"></param>
        public EncoreClientGatewayEventArgs(EventTypeEnum eventType, EncoreClientGateway encoreClientGateway) : base(eventType, encoreClientGateway)
        {
        }
    }
}
