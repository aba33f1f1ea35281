using System;
using System.Diagnostics;
using Ixmeren.TraceLib;

namespace EncoreUtils
{
    /// <summary>
    /// Opens inbound ports in the Windows firewall for the services. Elsewhere there is no Windows
    /// firewall to open, so nothing is done.
    /// </summary>
    public static class FirewallHelper
    {
        public static void AddTCPInbound(string strRuleName, int iPort)
        {
            AddInbound(strRuleName, "TCP", iPort);
        }

        public static void AddUDPInbound(string strRuleName, int iPort)
        {
            AddInbound(strRuleName, "UDP", iPort);
        }

        private static void AddInbound(string strRuleName, string strProtocol, int iPort)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
            try
            {
                // A rule of that name that is already there is left as it is.
                if (RunNetsh(string.Format("advfirewall firewall show rule name=\"{0}\"", strRuleName)) != 0)
                {
                    RunNetsh(string.Format("advfirewall firewall add rule name=\"{0}\" dir=in action=allow protocol={1} localport={2}", strRuleName, strProtocol, iPort));
                }
            }
            catch (Exception ex)
            {
                Logger.LogException("FirewallHelper::AddInbound", ex);
            }
        }

        private static int RunNetsh(string strArguments)
        {
            ProcessStartInfo psi = new ProcessStartInfo("netsh", strArguments);
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            using (Process proc = Process.Start(psi))
            {
                proc.WaitForExit();
                return proc.ExitCode;
            }
        }
    }
}
