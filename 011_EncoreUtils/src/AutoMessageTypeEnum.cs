namespace EncoreUtils
{
    /// <summary>
    /// Which automatic messages (auto-forward, auto-copy, reject notification) the MTA sends for
    /// an account or route.
    /// </summary>
    public enum AutoMessageTypeEnum
    {
        SendAlways,
        SendAlertToPrimary,
        ENCORE_AUTOMESSAGE_OOO
    }
}
