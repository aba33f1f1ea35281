#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// DataContract containing a dynamic update for a single message
    /// </summary>
    [DataContract]
    public class DynamicUpdate
    {
        /// <summary>
        /// Zero based index column that contains the ID of the messageheader row that
        /// this information relates to.
        /// </summary>
        [DataMember]
        public Int32 MessageHeaderID { get; set; }


        [DataMember]
        public DynamicStateEnum DynamicState { get; set; }

        /// <summary>
        /// Ordered list of strings that is mapped to the _*DynamicUpdateColumn_* pseudo-enum
        /// </summary>
        [DataMember]
        public List<String> Parameters { get; set; }

        #region Constructors


        /// <summary>
        /// Deserialization skips this constructor, so Parameters is null whenever the incoming
        /// message omits it.
        /// </summary>
        public DynamicUpdate()
        {
            Initialise();

        }

        /// <summary>
        /// The list is stored by reference, not copied, so later caller changes show through. Null
        /// is accepted as given.
        /// </summary>
        public DynamicUpdate(Int32 iMessageHeaderID, DynamicStateEnum eDynamicState, List<String> lstrParameters)
        {
            MessageHeaderID = iMessageHeaderID;
            DynamicState = eDynamicState;
            Parameters = lstrParameters;
        }

        private void Initialise()
        {
            MessageHeaderID = 0;
            DynamicState = DynamicStateEnum.Pending;
            Parameters = new List<string>();
        }

        #endregion
    }
}
