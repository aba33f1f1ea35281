/*
 * Records one session log line as a serializable entry whose fields are fixed at construction. A
 * static counter stamps each new instance with a rising sequence number. ToString renders the
 * entry as "[HH:mm:ss] text".
 */
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class SessionLogging
    {
        [DataMember]
        public string File { get; private set; }

        [DataMember]
        public int Sequence { get; private set; }

        [DataMember]
        public DateTime Time { get; private set; }

        [DataMember]
        public string Log { get; private set; }

        [DataMember]
        public SessionStateEnum SessionState { get; private set; }

        private static int m_iSequenceCount;

        public SessionLogging(string strFile, DateTime dtTime, string strLog, SessionStateEnum sessionState)
        {
            File = strFile;
            // Post-increment on the shared static counter: the first instance in the process gets
            // 0, the next 1, and so on.
            Sequence = m_iSequenceCount++;
            Time = dtTime;
            Log = strLog;
            SessionState = sessionState;
        }

        public override string ToString()
        {
            string strTime = Time.ToString("HH:mm:ss");
            return string.Format("[{0}] {1}", strTime, Log);
        }
    }
}
