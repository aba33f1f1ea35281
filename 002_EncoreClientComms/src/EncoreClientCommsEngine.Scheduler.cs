using System;
using System.IO;
using System.Threading;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Terminals.FleetBroadband;
using EncoreClientLibrary.Terminals.GPS;
using EncoreClientLibrary.Terminals.IDirectX5;
using EncoreClientLibrary.Types;
using EncoreUtils;

namespace EncoreClientComms
{
    /// <summary>
    /// The scheduler, which starts a session when an enabled schedule's next connect time has come,
    /// and the GPS poll, which logs a fix from the configured sources at the acquisition interval.
    /// </summary>
    public partial class EncoreClientCommsEngine
    {
        // seconds between two looks at the schedules and the GPS settings
        private const int SCHEDULER_INTERVAL_SECONDS = 10;

        private Thread m_tScheduler;
        private Thread m_tGps;

        private void SchedulerProcess()
        {
            do
            {
                try
                {
                    foreach (ScheduleSettings schedule in m_CommsDAO.SchedulesList)
                    {
                        if (schedule.Enabled)
                        {
                            RunScheduleIfDue(schedule);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreClientCommsEngine::SchedulerProcess", ex);
                }
            }
            while (!m_eStop.WaitOne(SCHEDULER_INTERVAL_SECONDS * 1000));
        }

        /// <summary>
        /// A schedule seen for the first time counts from now. When due, the session runs on the
        /// primary connection, then the backup, as often as the schedule's retries allow (each try
        /// waiting for a running session or a cool-down to end); then the next connect time is set.
        /// </summary>
        private void RunScheduleIfDue(ScheduleSettings schedule)
        {
            ScheduleTimesSettings times = m_CommsDAO.GetScheduleTimes(schedule.Name);
            if (times == null)
            {
                times = new ScheduleTimesSettings() { Name = schedule.Name, LastConnect = DateTime.Now };
                m_CommsDAO.UpdateScheduleTimes(schedule, times, DateTime.Now, DateTime.Now, false);
                return;
            }
            if (times.NextConnect > DateTime.Now)
            {
                return;
            }

            DateTime dtStart = DateTime.Now;
            CommsSessionParameters parameters = new CommsSessionParameters(true, m_CommsDAO.GetConnection(schedule.Primary), m_CommsDAO.GetConnection(schedule.Backup), null);
            bool bSuccess = false;
            for (int iTry = 0; iTry <= schedule.Retries && !bSuccess && parameters.PrimaryConnection != null; iTry++)
            {
                while (!TryBeginSession(string.Empty, true))
                {
                    if (m_eStop.WaitOne(1000))
                    {
                        return;
                    }
                }
                bSuccess = RunSession(parameters);
            }
            m_CommsDAO.UpdateScheduleTimes(schedule, times, dtStart, DateTime.Now, true);
        }

        /// <summary>
        /// The GPS settings are read on every pass, so a change takes effect within one pass; a
        /// fix is taken once the acquisition interval has passed since the last one.
        /// </summary>
        private void GpsProcess()
        {
            DateTime dtLastFix = DateTime.MinValue;
            do
            {
                GPSSettings gpsSettings = File.Exists(Path.Combine(HelperUtils.GPSSettingsDir, "GPSSettings.xml")) ? m_CommsDAO.GetGPSSettings() : null;
                if (gpsSettings != null && DateTime.Now >= dtLastFix.AddSeconds(gpsSettings.AcquisitionInterval))
                {
                    dtLastFix = DateTime.Now;
                    AcquireGpsFix(gpsSettings);
                }
            }
            while (!m_eStop.WaitOne(SCHEDULER_INTERVAL_SECONDS * 1000));
        }

        /// <summary>
        /// Saves the first fix the enabled sources give, primary first.
        /// </summary>
        private void AcquireGpsFix(GPSSettings gpsSettings)
        {
            foreach (GPSSource source in new[] { gpsSettings.PrimarySource, gpsSettings.SecondarySource })
            {
                try
                {
                    GPSEntryClient gpsEntry;
                    IGPSTerminal terminal = source.Enabled ? CreateGpsTerminal(source) : null;
                    if (terminal != null && terminal.GetGPSData(out gpsEntry) && gpsEntry.DataValid)
                    {
                        m_ifGpsDataDAO.SaveGpsEntry(gpsEntry);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("EncoreClientCommsEngine::AcquireGpsFix", ex);
                }
            }
        }

        /// <summary>
        /// A serial source reads NMEA from the port its data names; a connection source asks the
        /// terminal of the connection its data names (Fleet Broadband or VSAT).
        /// </summary>
        private IGPSTerminal CreateGpsTerminal(GPSSource source)
        {
            IGPSTerminal terminal = null;
            switch (source.SourceType)
            {
                case GPSSourceType.Serial:
                case GPSSourceType.GPSDevice:
                case GPSSourceType.Undefined:
                    terminal = new SerialNMEA(source.Data);
                    break;
                case GPSSourceType.Connection:
                case GPSSourceType.FleetBroadband:
                    BaseSettings connection = m_CommsDAO.GetConnection(source.Data);
                    if (connection?.Category == TerminalCategoryEnum.FleetBroadband)
                    {
                        terminal = new FleetBroadBandTerminal(this, new FBBSettings(connection));
                    }
                    else if (connection?.Category == TerminalCategoryEnum.VSat)
                    {
                        terminal = new X5Terminal(this, new VSATSettings(connection));
                    }
                    break;
            }
            return terminal;
        }
    }
}
