#region Using Directives

using EncoreClientLibrary.Classes;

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

    }
}
