using System;
using System.Runtime.Serialization;
using EncoreUtils;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Dynamic progress class definition
    /// </summary>
    [DataContract]
    public class DynamicProgress
    {
        /// <summary>
        /// Gets and sets the dynamic endpoint id
        /// </summary>
        [DataMember]
        public int EndPointID { get; set; }

        /// <summary>
        /// Dynamic message header id
        /// </summary>
        [DataMember]
        public int MessageHeaderID { get; set; }

        /// <summary>
        /// Gets or sets the dynamic endpoint state
        /// </summary>
        [DataMember]
        public DynamicStateEnum DynamicState { get; set; }

        /// <summary>
        /// Gets or sets the dynamic endpoint progress value
        /// </summary>
        [DataMember]
        public int Progress { get; set; }

        /// <summary>
        /// Gets or sets the dynamic endpoint size
        /// </summary>
        [DataMember]
        public int Size { get; set; }

        /// <summary>
        /// Gets the percent progress 
        /// </summary>
        public int PercentProgress
        {
            get
            {
                int iPercentProgress = 0;
                // A Size of 0 or less gives 0 instead of dividing by zero.
                if (Size > 0)
                {
                    // Multiplying before dividing stops integer division from truncating to 0. For
                    // example, Progress 250 of Size 1000 gives 25. Progress must stay under
                    // int.MaxValue / 100, about 21 million, for the product to fit.
                    iPercentProgress = Progress * 100 / Size;
                }
                return iPercentProgress;
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DynamicProgress()
        {
            Initialise();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iEndPointID"></param>
        /// <param name="iMessageHeaderID"></param>
        /// <param name="eDynamicState"></param>
        /// <param name="iProgress"></param>
        /// <param name="iSize"></param>
        public DynamicProgress(int iEndPointID, int iMessageHeaderID, DynamicStateEnum eDynamicState, int iProgress, int iSize)
        {
            Initialise();
            EndPointID = iEndPointID;
            MessageHeaderID = iMessageHeaderID;
            DynamicState = eDynamicState;
            Progress = iProgress;
            Size = iSize;
        }

        private void Initialise()
        {
            // DynamicState is not set here and keeps its enum default value.
            EndPointID = 0;
            MessageHeaderID = 0;
            Progress = 0;
            Size = 0;
        }
    }

    /// <summary>
    /// Dynamic progress event arguments class
    /// </summary>
    public class DynamicProgressEventArgs : EncoreEventArgsT<DynamicProgress>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dynamicProgress"></param>
        public DynamicProgressEventArgs(DynamicProgress dynamicProgress) : base(EventTypeEnum.NotSet, dynamicProgress)
        {
        }
    }
}
