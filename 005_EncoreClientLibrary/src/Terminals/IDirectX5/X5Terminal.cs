/*
 * Gets a position from an X5 terminal by opening an X5Comms session on each call, logging in,
 * turning off unsolicited messages and sending the latlong query. It stops at the first failed
 * step and leaves gpsEntryClient null.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Terminals.IDirectX5
{
    public class X5Terminal : IGPSTerminal
    {
        private ISessionLogging mSessionLogging;
        private VSATSettings mTerminalSettings;

        public X5Terminal(ISessionLogging sessionLogging, VSATSettings terminalSettings)
        {
            mSessionLogging = sessionLogging;
            mTerminalSettings = terminalSettings;
        }

        #region ── IGPSTerminal Members

        public bool GetGPSData(out GPSEntryClient gpsEntryClient)
        {
            gpsEntryClient = null;
            // The using block disposes the session on every return, so no connection is kept
            // between calls.
            using (X5Comms x5Comms = new X5Comms(mSessionLogging, mTerminalSettings))
            {
                if (!x5Comms.Start(mTerminalSettings))
                {
                    return false;
                }

                if (!x5Comms.AuthenticateWithTerminal())
                {
                    return false;
                }

                if (!x5Comms.StopUnsolicitedMessages())
                {
                    return false;
                }

                return x5Comms.GetGPSData(out gpsEntryClient);
            }
        }

        #endregion ── IGPSTerminal Members
    }
}
