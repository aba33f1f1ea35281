namespace EncoreUtils
{
    /// <summary>
    /// The state of a named part of a host (a port, a server), as kept by
    /// TraceLogger.UpdateOperatingStatus.
    /// </summary>
    public enum OperatingState
    {
        Running,
        Error
    }
}
