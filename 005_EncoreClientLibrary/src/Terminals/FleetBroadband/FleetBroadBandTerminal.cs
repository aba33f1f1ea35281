/*
 * Drives a FleetBroadband terminal through a new FBBComms session on each public call. Each call
 * opens the session with Start, sends SendStopEcho, then runs its own command sequence, and the
 * using block disposes the session when the call returns. Activate registers the terminal with the
 * network, then makes sure the PDP context is configured, has both QoS profiles sent and is
 * active. DeActivate deactivates the context and deletes it. GetGPSData tries one GPS query and
 * falls back to a second, optionally through a temporary IP route, and GetUsageReadings returns
 * the terminal's usage figure.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreUtils;

namespace EncoreClientLibrary.Terminals.FleetBroadband
{
    /// <summary>
    /// Keeps no session state between calls, only the logging sink and the settings given to the
    /// constructor, which every FBBComms command receives.
    /// </summary>
    public class FleetBroadBandTerminal : IGPSTerminal
    {
        /// <summary>
        /// Limits both the activate requests sent after the first active check and the
        /// check-and-deactivate passes in DeactivatePDPContext.
        /// </summary>
        private const int MAX_NUM_ATTEMPTS = 3;
        private ISessionLogging mSessionLogging;
        private FBBSettings mTerminalSettings;

        public FleetBroadBandTerminal(ISessionLogging sessionLogging, FBBSettings terminalSettings)
        {
            mSessionLogging = sessionLogging;
            mTerminalSettings = terminalSettings;
        }

        /// <summary>
        /// Configure PDP Context
        /// </summary>
        private bool ConfigurePdpContext(FBBComms fbbComms)
        {
            // The marker text is compared without regard to case; any other APN name is used as it
            // stands, while the marker makes the APN be read from the SIM first.
            if (mTerminalSettings.APNName.ToLower() != "Default to SIM".ToLower())
            {
                fbbComms.ConfigurePDPContext(mTerminalSettings, mTerminalSettings.APNName);
            }
            else
            {
                string AgwAn;
                // If the SIM read fails, nothing is configured and false goes back to
                // ActivatePDPContext, which then gives up.
                if (!fbbComms.GetApnNameFromSim(mTerminalSettings, out AgwAn))
                {
                    return false;
                }
                fbbComms.ConfigurePDPContext(mTerminalSettings, AgwAn);
            }

            return true;
        }

        /// <summary>
        /// Activate PDP Context.
        /// </summary>
        private bool ActivatePDPContext(FBBComms fbbComms)
        {
            bool pdpContextConfigured;
            // A failed query aborts; otherwise the flag decides between configuring from scratch
            // and verifying the existing configuration.
            if (!fbbComms.CheckPDPContextConfigured(mTerminalSettings, out pdpContextConfigured))
            {
                return false;
            }

            if (!pdpContextConfigured)
            {
                // not configured so configure
                if (!ConfigurePdpContext(fbbComms))
                {
                    return false;
                }
            }
            else
            {
                bool correctConfigApplied;
                // An existing context is reconfigured only when CheckCorrectConfig reports that
                // the applied configuration is not the expected one; a failed check aborts.
                if (!fbbComms.CheckCorrectConfig(mTerminalSettings, out correctConfigApplied))
                {
                    return false;
                }

                if (!correctConfigApplied)
                {
                    if (!ConfigurePdpContext(fbbComms))
                    {
                        return false;
                    }
                }
            }

            // Both QoS profiles are sent after the configuration step and before activation on
            // every call, even when the context was already configured correctly.
            if (!fbbComms.Send3GQoSRequested(mTerminalSettings))
            {
                return false;
            }

            if (!fbbComms.Send3GQoSMinAcceptable(mTerminalSettings))
            {
                return false;
            }

            // Configured so can send activation command
            int count = 0;
            bool pdpContextActive;
            // Only this first check can abort the method; a context that is already active skips
            // the loop and returns true without any activate request.
            if (!fbbComms.CheckPDPContextActive(mTerminalSettings, out pdpContextActive))
            {
                return false;
            }
            // Each pass sends one activate request and checks again. For example, if the second
            // re-check first reports active, two requests are sent and the result is true; after
            // three re-checks that report inactive, the loop ends and false is returned. The
            // re-check's own return value is ignored, so only the out flag steers the loop.
            while (!pdpContextActive && count < MAX_NUM_ATTEMPTS)
            {
                fbbComms.SendPDPActivateRequest(mTerminalSettings);
                fbbComms.CheckPDPContextActive(mTerminalSettings, out pdpContextActive);
                if (!pdpContextActive)
                {
                    count++;
                }
            }

            if (!pdpContextActive)
            {
                TraceLogger.WriteLine(TraceLogger.Level.Warning, "*** Failed to activate FBB PDP Context ***");
            }

            return pdpContextActive;
        }

        /// <summary>
        /// Deactivate PDP Context
        /// </summary>
        private bool DeactivatePDPContext(FBBComms fbbComms)
        {
            bool pdpContextActive = true;
            // Each pass asks the terminal first and sends a deactivate request only while it
            // reports the context active. The loop stops at the first check that reports inactive,
            // or after three passes, with the flag holding the last reported state.
            for (int i = 0; pdpContextActive && i < MAX_NUM_ATTEMPTS; i++)
            {
                if (!fbbComms.CheckPDPContextActive(mTerminalSettings, out pdpContextActive))
                {
                    return false;
                }
                if (pdpContextActive)
                {
                    if (!fbbComms.SendPDPDeactivateRequest(mTerminalSettings))
                    {
                        return false;
                    }
                }
            }
            // The delete request is sent whether or not deactivation worked, and if it fails the
            // method returns false even when the context is no longer active.
            if (!fbbComms.SendPDPDeleteRequest(mTerminalSettings))
            {
                return false;
            }

            if (pdpContextActive)
            {
                TraceLogger.WriteLine(TraceLogger.Level.Warning, "FBBComms::DeactivatePDPContext(). Failed to DeActivate PDP Context");
            }

            // True only when the last check reported the context inactive and the delete request
            // succeeded.
            return (!pdpContextActive);
        }
        #region ── IGPSTerminal Members

        /// <summary>
        /// Activate the terminal
        /// </summary>
        /// <returns>true if successful, false otherwise</returns>
        public bool Activate()
        {
            TraceLogger.WriteLine(TraceLogger.Level.Debug, "*** FleetBroadBandTerminal::Activate() Request");
            // Each step runs only after the previous one succeeded, and the first failure returns
            // false with the session disposed.
            using (FBBComms fbbComms = new FBBComms(mSessionLogging))
            {
                if (!fbbComms.Start(mTerminalSettings))
                {
                    return false;
                }

                if (!fbbComms.SendStopEcho(mTerminalSettings))
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "FleetBroadBandTerminal::Activate(). Invalid Response to SendStopEcho Command.");
                    return false;
                }

                if (!fbbComms.StartReportingSignalQuality(mTerminalSettings))
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "FleetBroadBandTerminal::Activate(). Invalid Response to StartReportingSignalQuality Command.");
                    return false;
                }

                if (!fbbComms.RequestModelID(mTerminalSettings))
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "FleetBroadBandTerminal::Activate(). Invalid Response to RequestModelID Command.");
                    return false;
                }
                if (!fbbComms.RegisterTerminalWithNetwork(mTerminalSettings))
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "FleetBroadBandTerminal::Activate(). Invalid Response to RegisterTerminalWithNetwork Command.");
                    return false;
                }

                if (!fbbComms.WaitForNetworkRegistration(mTerminalSettings))
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "FleetBroadBandTerminal::Activate(). Failed while waiting for network registration.");
                    return false;
                }

                // The PDP result is kept and returned. The data activation and the stop of
                // signal-quality reporting still run after a failed activation, and neither
                // changes the returned value.
                bool result = ActivatePDPContext(fbbComms);

                if (mTerminalSettings.ActivateData)
                {
                    fbbComms.SendActivateData(mTerminalSettings);
                }

                fbbComms.StopReportingSignalQuality(mTerminalSettings);

                return result;
            }
        }

        /// <summary>
        /// Deactivate terminal.
        /// </summary>
        /// <returns>true if successful, false otherwise.</returns>
        public bool DeActivate()
        {
            TraceLogger.WriteLine(TraceLogger.Level.Debug, "*** FleetBroadBandTerminal::DeActivate() Request");
            using (FBBComms fbbComms = new FBBComms(mSessionLogging))
            {
                if (!fbbComms.Start(mTerminalSettings))
                {
                    return false;
                }

                if (!fbbComms.SendStopEcho(mTerminalSettings))
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "*** FleetBroadBandTerminal::DeActivate(). Invalid Response to SendStopEcho Command.");
                    return false;
                }

                // Unlike Activate, no network registration is done before deactivating.
                return DeactivatePDPContext(fbbComms);
            }
        }

        public bool GetGPSData(out Types.GPSEntryClient gpsEntryClient)
        {
            TraceLogger.WriteLine(TraceLogger.Level.Debug, "*** FleetBroadBandTerminal::GetGPSData() Request");
            gpsEntryClient = null;
            using (FBBComms fbbComms = new FBBComms(mSessionLogging))
            {
                bool result = true;

                // The route added here is deleted below before returning, whether or not the query
                // succeeded.
                if (mTerminalSettings.UseGateway)
                {
                    Classes.IPRouting.AddRoute(mTerminalSettings.TerminalAddress, mTerminalSettings.GatewayAddress);
                }

                // Failures are held in result instead of returning early, so that the route
                // deletion below still runs.
                if (!fbbComms.Start(mTerminalSettings))
                {
                    result = false;
                }
                if (result && !fbbComms.SendStopEcho(mTerminalSettings))
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "*** FleetBroadBandTerminal::GetGPSData(). Invalid Response to SendStopEcho Command.");
                    result = false;
                }
                if (result)
                {
                    // The fallback runs only when the first query returns false; a Start or echo
                    // failure skips both queries.
                    result = fbbComms.GetGPSData_ITNMEA(mTerminalSettings, out gpsEntryClient);
                    if (!result)
                    {
                        // make NMEA command failed so use IGPS
                        result = fbbComms.GetGPSData_IGPS(mTerminalSettings, out gpsEntryClient);
                    }
                }
                if (mTerminalSettings.UseGateway)
                {
                    Classes.IPRouting.DeleteRoute(mTerminalSettings.TerminalAddress);
                }
                return result;
            }
        }

        public bool GetUsageReadings(out double usageReading)
        {
            usageReading = 0;
            using (FBBComms fbbComms = new FBBComms(mSessionLogging))
            {
                if (!fbbComms.Start(mTerminalSettings))
                {
                    return false;
                }

                if (!fbbComms.SendStopEcho(mTerminalSettings))
                {
                    TraceLogger.WriteLine(TraceLogger.Level.Warning, "*** FleetBroadBandTerminal::GetUsageReadings(). Invalid Response to SendStopEcho Command.");
                    return false;
                }
                // Only the usage query's own result decides the return value; usageReading stays 0
                // on any earlier failure.
                return fbbComms.GetUsageReadings(mTerminalSettings, out usageReading);
            }
        }
        #endregion ── IGPSTerminal Members
    }
}
