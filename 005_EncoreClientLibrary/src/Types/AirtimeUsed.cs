/*
 * Defines the increments in which airtime is counted, either by time or by data volume, plus a
 * separate set of airtime units.
 */
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types;

/// <summary>
///  Type of airtime increment
/// </summary>
[DataContract]
public enum AirtimeIncrement
{
    [EnumMember]
    Seconds,
    [EnumMember]
    Minutes,
    [EnumMember]
    Bits,
    [EnumMember]
    MegaBits,
    [EnumMember]
    Bytes,
    [EnumMember]
    KiloBytes,
    [EnumMember]
    MegaBytes
}


/// <summary>
/// Has fewer members than AirtimeIncrement: there is no Bits or Bytes, and the names are singular.
/// </summary>
[DataContract]
public enum AirtimeUnit
{
    [EnumMember]
    Second,
    [EnumMember]
    Minute,
    [EnumMember]
    MegaBit,
    [EnumMember]
    KiloByte,
    [EnumMember]
    MegaByte
}
