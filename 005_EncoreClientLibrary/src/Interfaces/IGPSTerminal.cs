/*
 * Reads one GPSEntryClient through an out parameter with bool result.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    public interface IGPSTerminal
    {
        bool GetGPSData(out GPSEntryClient gpsEntryClient);
    }
}
