using System.Collections.Generic;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Adds no members beyond List&lt;TriggerType&gt;.
    /// </summary>
    public class TriggerTypeList : List<EncoreClientLibrary.Types.TriggerType>
    {
        /// <summary>
        /// Creates an empty list
        /// </summary>
        public TriggerTypeList()
            : base()
        {
        }
    }
}
