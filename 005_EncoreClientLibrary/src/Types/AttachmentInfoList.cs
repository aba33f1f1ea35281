using System.Collections.Generic;
using System.Linq;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// The attachments of a message header. Two lists are equal when they hold equal attachments in
    /// the same order.
    /// </summary>
    public class AttachmentInfoList : List<AttachmentInfo>
    {
        public AttachmentInfoList()
        {
        }

        public override bool Equals(object obj)
        {
            AttachmentInfoList ailCompare = obj as AttachmentInfoList;
            return ailCompare != null && this.SequenceEqual(ailCompare);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
