/*
 * Data-contract enums choosing a quota's period, weekly or monthly, and what it limits, messages
 * or size.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types
{
    [DataContract]
    public enum QuotaPeriodType
    {
        [EnumMember]
        Weekly,
        [EnumMember]
        Monthly
    }
    [DataContract]
    public enum QuotaLimitType
    {
        [EnumMember]
        Messages,
        [EnumMember]
        Size
    }
}
