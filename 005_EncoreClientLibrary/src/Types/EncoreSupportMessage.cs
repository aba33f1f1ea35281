/*
 * Carries a serializable support request made of recipient and note strings, a set of boolean
 * flags and a Start/End time pair. The parameterless constructor fills every member with an empty
 * string, false or DateTime.MinValue. The longer constructor runs it first and then sets all
 * members except Recipients and Notes.
 */
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class EncoreSupportMessage
    {
        [DataMember]
        public string Recipients { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public bool Config { get; set; }

        [DataMember]
        public bool Data { get; set; }

        [DataMember]
        public bool Logs { get; set; }

        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public DateTime End { get; set; }

        [DataMember]
        public bool ClientComms { get; set; }

        [DataMember]
        public bool ClientMail { get; set; }

        [DataMember]
        public bool ClientWeb { get; set; }

        [DataMember]
        public bool ClientHost { get; set; }

        [DataMember]
        public bool ClientMonitor { get; set; }

        public EncoreSupportMessage()
        {
            Recipients = string.Empty;
            Notes = string.Empty;
            Config = false;
            Data = false;
            Logs = false;
            // Start and End default to DateTime.MinValue, not to the current time, until a caller
            // or the longer constructor sets them.
            Start = DateTime.MinValue;
            End = DateTime.MinValue;
            
            ClientComms = false;
            ClientMail = false;
            ClientWeb = false;
            ClientHost = false;
            ClientMonitor = false;
        }

        /// <summary>
        /// Chaining to this() makes Recipients and Notes empty strings rather than null, since no
        /// parameter sets them here.
        /// </summary>
        public EncoreSupportMessage(bool logs, DateTime start, DateTime end, bool clientComms, bool clientMail, bool clientWeb, bool clientHost, bool clientMonitor, bool config, bool data)
            : this()
        {
            Logs = logs;
            Start = start;
            End = end;
            ClientComms = clientComms;
            ClientMail = clientMail;
            ClientWeb = clientWeb;
            ClientHost = clientHost;
            ClientMonitor = clientMonitor;
            Config = config;
            Data = data;
        }
    }
}
