/*
 * Extends a list of tariffs with lookup by UniqueID and with cost calculation handed to the
 * matched tariff.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EncoreClientLibrary.Types
{
    public class TariffList : List<EncoreClientLibrary.Types.Tariff>
    {
        public TariffList(Tariff[] tarrifArray)
            : base(tarrifArray)
        {
        }
        public TariffList()
            : base()
        {
        }

        /// <summary>
        /// Returns the first tariff whose UniqueID equals the string exactly, or null when none
        /// matches.
        /// </summary>
        public Tariff FindByUniqueID(string strUniqueID)
        {
            return this.Where(mFind => mFind.UniqueID.ToString() == strUniqueID).FirstOrDefault();
        }

        /// <summary>
        /// Gives a cost of 0 instead of throwing when no tariff has the given UniqueID.
        /// </summary>
        public decimal CalculateCost(string strUniqueID, UInt64 ulBytes)
        {
            Tariff tUse = FindByUniqueID(strUniqueID);
            decimal dCost = 0;

            if (tUse != null)
            {
                dCost = tUse.CalculateCost(ulBytes);
            }
            return dCost;
        }
    }
}
