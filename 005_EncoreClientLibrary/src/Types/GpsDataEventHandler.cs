/*
 * Declares the GPS data handler and its event args, which hand the event type and GPS entry
 * straight to the EncoreEventArgsT base.
 */
namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Signature for GPS data notifications.
    /// </summary>
    public delegate void GpsDataEventHandler(object sender, GpsDataEventArgs e);

    public class GpsDataEventArgs : EncoreEventArgsT<GPSEntryClient>
    {
        public GpsDataEventArgs(EventTypeEnum eventType, GPSEntryClient gpsEntry) : base(eventType, gpsEntry) { }
    }
}
