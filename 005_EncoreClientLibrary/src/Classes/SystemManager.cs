using System;
using System.ServiceProcess;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Stops and starts the installed Windows services by name. A service that is missing or cannot
    /// be controlled (as on a machine without the Windows service manager) is logged and skipped.
    /// </summary>
    public class SystemManager
    {
        private static readonly TimeSpan ServiceTimeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// The ASP.NET state service that keeps the web mail sessions.
        /// </summary>
        private const string StateService = "aspnet_state";

        public void StopServices(string[] serviceNames)
        {
            foreach (string serviceName in serviceNames)
            {
                ControlService(serviceName, ServiceControllerStatus.Stopped);
            }
        }

        public void StartServices(string[] serviceNames)
        {
            foreach (string serviceName in serviceNames)
            {
                ControlService(serviceName, ServiceControllerStatus.Running);
            }
        }

        /// <summary>
        /// Sees that the state service runs.
        /// </summary>
        public void InstallStateService()
        {
            StartServices(new[] { StateService });
        }

        private void ControlService(string serviceName, ServiceControllerStatus wanted)
        {
            try
            {
                using (ServiceController service = new ServiceController(serviceName))
                {
                    if (service.Status != wanted)
                    {
                        Logger.LogEssential($"SystemManager: {(wanted == ServiceControllerStatus.Running ? "starting" : "stopping")} {serviceName}");
                        if (wanted == ServiceControllerStatus.Running)
                            service.Start();
                        else
                            service.Stop();
                        service.WaitForStatus(wanted, ServiceTimeout);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException($"SystemManager::ControlService({serviceName})", ex);
            }
        }
    }
}
