/*
 * Lists EncoreClientGateway items and matches them by IDEncoreClientGateway, both for the
 * EncoreListT FindByID override and for direct lookup by number.
 */
#region Using Directives

using EncoreClientLibrary.Classes;
using System;
using System.Linq;

#endregion

namespace EncoreClientLibrary.Types
{
    public class EncoreClientGatewayList : EncoreListT<EncoreClientGateway>
    {
        #region Constructors

        public EncoreClientGatewayList(EncoreClientGateway[] gatewayDataArr)
            : base(gatewayDataArr)
        {
        }

        public EncoreClientGatewayList()
        {
        }
        #endregion

        #region EncoreListT implementation

        protected override EncoreClientGateway FindByID(EncoreClientGateway findObject)
        {
            return (from ecgSearch in this where ecgSearch.IDEncoreClientGateway == findObject.IDEncoreClientGateway select ecgSearch).FirstOrDefault();
        }

        /// <summary>
        /// Overload for callers holding only the number; it uses the same rule, returning the first
        /// match or null.
        /// </summary>
        public EncoreClientGateway FindByID(Int32 iIDGateway)
        {
            return (from ecgSearch in this where ecgSearch.IDEncoreClientGateway == iIDGateway select ecgSearch).FirstOrDefault();
        }
        #endregion

    }
}
