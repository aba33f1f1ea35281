namespace EncoreCodec
{
    /// <summary>
    /// The kind of report a DSN request asks for. With DSN_GENERIC the request's Status flag
    /// chooses between a delivery report and a non-delivery report. XmlSerializer stores the
    /// member names in the request files.
    /// </summary>
    public enum DSNType
    {
        DSN_GENERIC,
        DSN_DELIVERY,
        DSN_DELAY,
        DSN_FAILED
    }

    /// <summary>
    /// How a delivery report is built: IMMEDIATE as a multipart/report with the original
    /// headers; otherwise as a plain multipart without them.
    /// </summary>
    public enum DeliveryReportTypeEnum
    {
        IMMEDIATE,
        DEFERRED
    }
}
