using Ixmeren.Core;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Signature for GPS data notifications. GpsDataEventArgs comes from Ixmeren.Core.
    /// </summary>
    public delegate void GpsDataEventHandler(object sender, GpsDataEventArgs e);
}
