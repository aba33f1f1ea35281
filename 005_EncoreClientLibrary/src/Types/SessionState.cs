/*
 * Describes the serializable status of one session endpoint: identifiers, active and scheduled
 * flags, a SessionStateEnum value, remote address, connection time and free text. The default
 * constructor makes the strings empty, sets State to Idle and sets Connected to DateTime.MinValue.
 * Both other constructors chain to it and overwrite only their own parameters.
 */
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class SessionState
    {
        [DataMember]
        public int EndPointID { get; set; }
        [DataMember]
        public string AccountID { get; set; }
        [DataMember]
        public bool Active { get; set; }
        [DataMember]
        public bool Scheduled { get; set; }
        [DataMember]
        public SessionStateEnum State { get; set; }
        [DataMember]
        public string RemoteAddress { get; set; }
        [DataMember]
        public DateTime Connected { get; set; }
        [DataMember]
        public string Information { get; set; }
        [DataMember]
        public string ConnectionName { get; set; }

        /// <summary>
        /// ConnectionName is not assigned here, so it stays null unless the four-argument overload
        /// or a caller sets it.
        /// </summary>
        public SessionState()
        {
            EndPointID = 0;
            AccountID = string.Empty;
            Active = false;
            Scheduled = false;
            State = SessionStateEnum.Idle;
            RemoteAddress = string.Empty;
            Connected = DateTime.MinValue;
            Information = string.Empty;
        }

        /// <summary>
        /// EndPointID stays 0 and AccountID stays empty from this().
        /// </summary>
        public SessionState(bool bActive, bool bScheduled, SessionStateEnum eState, string strConnectionName)
            : this()
        {
            Active = bActive;
            Scheduled = bScheduled;
            State = eState;
            ConnectionName = strConnectionName;
        }

        /// <summary>
        /// ConnectionName stays null and Scheduled stays false from this().
        /// </summary>
        public SessionState(int iEndPointID, string strAccountID, bool bActive, SessionStateEnum eState)
            : this()
        {
            EndPointID = iEndPointID;
            AccountID = strAccountID;
            Active = bActive;
            State = eState;
        }
    }
}
