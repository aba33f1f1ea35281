/*
 * Lists DynamicUpdate items and overrides the FindByID lookup declared by EncoreListT to match on
 * MessageHeaderID alone. The first match is returned, or null when none matches.
 */
#region Using Directives

using EncoreClientLibrary.Classes;
using System.Linq;

#endregion

namespace EncoreClientLibrary.Types
{
    public class DynamicUpdateList : EncoreListT<DynamicUpdate>
    {
        #region Constructors

        public DynamicUpdateList(DynamicUpdate[] dynamicUpdateArray)
            : base(dynamicUpdateArray)
        {
        }

        public DynamicUpdateList()
        {
        }
        #endregion

        protected override DynamicUpdate FindByID(DynamicUpdate findObject)
        {
            return this.FirstOrDefault(duSearch => duSearch.MessageHeaderID == findObject.MessageHeaderID);
        }

    }
}
