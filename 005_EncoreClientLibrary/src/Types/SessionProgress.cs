/*
 * Holds a serializable snapshot of transfer progress for one endpoint: receive and transmit
 * counters, sizes, rates and errors, plus duration, remaining, timeout and cooldown values. The
 * Extras properties carry no DataMember attribute and only have getters, so they are not part of
 * the serialized form and are recomputed from the raw counters on every read. Both parameterised
 * constructors chain to the default one, which zeroes the counters and sets Remaining to -1 before
 * they overwrite their own fields.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public class SessionProgress
    {
        [DataMember]
        public int EndPointID { get; set; }
        [DataMember]
        public int RXProgress { get; set; }
        [DataMember]
        public int RXSize { get; set; }
        [DataMember]
        public int RXCharPerSec { get; set; }
        [DataMember]
        public int RXErrors { get; set; }
        [DataMember]
        public int TXProgress { get; set; }
        [DataMember]
        public int TXSize { get; set; }
        [DataMember]
        public int TXCharPerSec { get; set; }
        [DataMember]
        public int TXErrors { get; set; }
        [DataMember]
        public int Duration { get; set; }
        [DataMember]
        public int Remaining { get; set; }

        /// <summary>
        /// Remote session timeout
        /// </summary>
        [DataMember]
        public int SessionTimeout { get; set; }

        /// <summary>
        /// Remote session dynamic timeout
        /// </summary>
        [DataMember]
        public int DynamicTimeout { get; set; }

        /// <summary>
        /// Cooldown remaining
        /// </summary>
        [DataMember]
        public int CoolDown { get; set; }

        #region Extras
        /// <summary>
        /// Adds the receive and transmit error counts together on each read.
        /// </summary>
        public int CombinedErrors
        {
            get
            {
                return RXErrors + TXErrors;
            }
        }
        /// <summary>
        /// Integer division truncates toward zero, so 1500 bytes reports 1 kB and 1023 bytes
        /// reports 0.
        /// </summary>
        public int RXProgresskB { get { return RXProgress / 1024; } }
        public int RXSizekB { get { return RXSize / 1024; } }
        /// <summary>
        /// Percentage of RXSize received, truncated toward zero, and 0 whenever RXSize is zero or
        /// negative so nothing is divided by zero. Example: 3 of 7 bytes gives 300 / 7 = 42.857,
        /// which is cast to 42.
        /// </summary>
        public int RXPercentProgress
        {
            get
            {
                int iProgress = 0;
                if (RXSize > 0)
                {
                    // Multiplying in decimal avoids the int overflow that RXProgress * 100 would
                    // hit above about 21.4 million bytes.
                    decimal a = (decimal)RXProgress * 100;
                    decimal d = a / (decimal)RXSize;
                    iProgress = (int)(d);
                }
                return iProgress;
            }
        }
        public int TXProgresskB { get { return TXProgress / 1024; } }
        public int TXSizekB { get { return TXSize / 1024; } }
        /// <summary>
        /// Same truncated percentage as RXPercentProgress, applied to the transmit counters.
        /// </summary>
        public int TXPercentProgress
        {
            get
            {
                int iProgress = 0;
                if (TXSize > 0)
                {
                    decimal a = (decimal)TXProgress * 100;
                    decimal d = a / (decimal)TXSize;
                    iProgress = (int)(d);
                }
                return iProgress;
            }
        }
        #endregion

        /// <summary>
        /// Remaining starts at -1 rather than 0. SessionTimeout and DynamicTimeout keep their int
        /// default of 0.
        /// </summary>
        public SessionProgress()
        {
            EndPointID = 0;
            RXProgress = 0;
            RXSize = 0;
            RXCharPerSec = 0;
            RXErrors = 0;
            TXProgress = 0;
            TXSize = 0;
            TXCharPerSec = 0;
            TXErrors = 0;
            Duration = 0;
            Remaining = -1;
            CoolDown = 0;
        }
        /// <summary>
        /// Sets every counter and timeout but not EndPointID, which keeps the 0 from this().
        /// </summary>
        public SessionProgress(int iRXProgress, int iRXSize, int iRXCharPerSec, int iRXErrors, int iTXProgress, int iTXSize, int iTXCharPerSec, int iTXErrors, int iDuration, int iRemaining, int iSessionTimeout, int iDynamicTimeout, int iCoolDown)
            : this()
        {
            RXProgress = iRXProgress;
            RXSize = iRXSize;
            RXCharPerSec = iRXCharPerSec;
            RXErrors = iRXErrors;
            TXProgress = iTXProgress;
            TXSize = iTXSize;
            TXCharPerSec = iTXCharPerSec;
            TXErrors = iTXErrors;
            Duration = iDuration;
            Remaining = iRemaining;
            SessionTimeout = iSessionTimeout;
            DynamicTimeout = iDynamicTimeout;
            CoolDown = iCoolDown;
        }

        /// <summary>
        /// SessionTimeout, DynamicTimeout and CoolDown are not parameters here, so they stay 0 from
        /// this().
        /// </summary>
        public SessionProgress(int iEndPointID, int iRXProgress, int iRXSize, int iRXCharPerSec, int iRXErrors, int iTXProgress, int iTXSize, int iTXCharPerSec, int iTXErrors, int iDuration, int iRemaining)
            : this()
        {
            EndPointID = iEndPointID;
            RXProgress = iRXProgress;
            RXSize = iRXSize;
            RXCharPerSec = iRXCharPerSec;
            RXErrors = iRXErrors;
            TXProgress = iTXProgress;
            TXSize = iTXSize;
            TXCharPerSec = iTXCharPerSec;
            TXErrors = iTXErrors;
            Duration = iDuration;
            Remaining = iRemaining;
        }
    }
}
