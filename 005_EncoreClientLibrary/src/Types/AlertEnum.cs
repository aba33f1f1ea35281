/*
 * Lists the alert kinds, from mailbag size and high priority to data usage and detected viruses,
 * as WCF data contract members.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types;
[DataContract]
public enum AlertEnum { [EnumMember] MailbagSize, [EnumMember] HighPriority, [EnumMember] LastSession, [EnumMember] RestrictedMailbag, [EnumMember] MessageFrom, [EnumMember] DataUsage, [EnumMember] DataUsageFrom, [EnumMember] VirusDetected }
