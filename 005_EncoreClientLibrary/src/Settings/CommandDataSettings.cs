using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Settings;

/// <summary>
/// The type of command terminator for a terminal.
/// </summary>
[DataContract]
public enum CommandTerminatorEnum
{
    /// <summary>
    /// Line ending sent after each terminal command.
    /// </summary>
    [EnumMember]
    CRLF,
    [EnumMember]
    CR,
    [EnumMember]
    LF
}

/// <summary>
/// The type of flow control in the terminal.
/// </summary>
/// <remarks>
///  Mirrors .NET Environment.Serial type.
/// </remarks>
[DataContract]
public enum FlowControlEnum
{
    /// <summary>
    /// Same order as System.IO.Ports.Handshake, so a cast between them keeps its meaning.
    /// </summary>
    [EnumMember]
    None,
    [EnumMember]
    RTSCTS,
    [EnumMember]
    XOnXOff,
    [EnumMember]
    RTSCTSXOnXOff
}

/// <summary>
/// Type of GPS device for a terminal if required.
/// </summary>
[DataContract]
public enum GPSDeviceType
{
    [EnumMember]
    NavmanGPS3261
}

/// <summary>
/// Determines which type of source for geo position is used for accurate transmission scheduling.
/// </summary>
[DataContract]
public enum GPSSourceType
{
    /// <summary>
    /// Where position comes from; Connection means the link itself supplies it.
    /// </summary>
    [EnumMember]
    Connection,
    [EnumMember]
    GPSDevice,
    [EnumMember]
    Serial,
    [EnumMember]
    FleetBroadband,
    [EnumMember]
    Intellian,
    /// <summary>
    /// No type stored: a source saved before source types existed.
    /// </summary>
    [EnumMember]
    Undefined
}

/// <summary>
/// Enum which represents the ocean regions for Inmarsat terminals.
/// </summary>
[DataContract]
[Flags]
public enum OceanRegionEnum
{
    /// <summary>
    /// Flags; Any is 0, so a test with HasFlag(Any) is always true and must be checked by equality.
    /// </summary>
    [EnumMember]
    Any = 0,
    /// <summary>
    /// Single-bit values so regions can be combined, for example AORE | IOR is 0x05.
    /// </summary>
    [EnumMember]
    AORE = 0x01,
    [EnumMember]
    AORW = 0x02,
    [EnumMember]
    IOR = 0x04,
    [EnumMember]
    POR = 0x08,
}

/// <summary>
/// Parity type for a serial terminal. Mirrors the types in .NET Environment Serial.
/// </summary>
[DataContract]
public enum ParityEnum
{
    /// <summary>
    /// Same order as System.IO.Ports.Parity, so a cast between them keeps its meaning.
    /// </summary>
    [EnumMember]
    None,
    [EnumMember]
    Even,
    [EnumMember]
    Odd,
    [EnumMember]
    Mark,
    [EnumMember]
    Space
}

/// <summary>
/// Category of the serial terminal setting used to map certain commands in the AT command set.
/// </summary>
[DataContract]
public enum TerminalCategoryEnum
{
    /// <summary>
    /// The category chooses the AT command mapping; values are implicit, so add new ones only at
    /// the end to keep stored numbers valid.
    /// </summary>
    [EnumMember]
    SerialInmarsatB,
    [EnumMember]
    SerialInmarsatM,
    [EnumMember]
    SerialInmarsatMiniM,
    [EnumMember]
    SerialInmarsatFleet,
    [EnumMember]
    FleetBroadband,
    [EnumMember]
    SerialMobileGSM,
    [EnumMember]
    SerialIridium,
    [EnumMember]
    Internet,
    [EnumMember]
    SerialISDNHDLC,
    [EnumMember]
    VSat,
    [EnumMember]
    SerialGeneric,
    [EnumMember]
    DialUpNetworking,
    [EnumMember]
    ISDNCAPI,
    [EnumMember]
    IridiumCertus,
    [EnumMember]
    XGate
}
