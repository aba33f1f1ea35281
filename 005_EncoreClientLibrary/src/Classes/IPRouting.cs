/*
 * Adds, removes and checks single-host routes by running the OS route command, and counts
 * additions per destination in a shared static dictionary. AddRoute and DeleteRoute work as a
 * pair: each successful add raises the count for its destination, and only the delete that brings
 * the count down from one runs route delete. The RoutePresent overloads read route print output
 * and look for the gateway or destination text. Addresses pass IPAddress.TryParse before they go
 * onto a command line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace EncoreClientLibrary.Classes
{
    public static class IPRouting
    {
        // Holds the routes and how many times they've been added.
        private static Dictionary<string, int> routesReference = new Dictionary<string, int>();

        /// <summary>
        /// Accepts any string IPAddress.TryParse accepts, IPv4 or IPv6. This keeps arbitrary text
        /// out of the route arguments.
        /// </summary>
        private static bool isValidAddress(string address)
        {
            System.Net.IPAddress parsed;
            return System.Net.IPAddress.TryParse(address, out parsed);
        }

        public static bool AddRoute(string IPAddressDest, string IPAddressGateway)
        {
            bool retVal = true;

            try
            {
                if (!isValidAddress(IPAddressDest) || !isValidAddress(IPAddressGateway))
                {
                    EncoreUtils.TraceLogger.WriteLine(EncoreUtils.LogLevel.Error,
                        "IPRouting::AddRoute(). Invalid address Dest[{0}] Gateway[{1}]",
                        IPAddressDest, IPAddressGateway);
                    return false;
                }

                Process p = new Process();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.FileName = "route";
                p.StartInfo.Arguments = " add " + IPAddressDest + " mask 255.255.255.255 " + IPAddressGateway;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.StandardOutputEncoding = System.Text.Encoding.ASCII;
                p.Start();
                p.WaitForExit();

                // Only a zero exit code counts as success and updates the count; a failed add
                // leaves the count untouched.
                if (p.ExitCode != 0)
                {
                    EncoreUtils.TraceLogger.WriteLine(EncoreUtils.LogLevel.Error,
                        "IPRouting::AddRoute(). Failed Dest[{0}] Via Gateway[{1}]. FailReason[{2}]",
                        IPAddressDest,IPAddressGateway,
                        p.ExitCode.ToString());
                    retVal = false;
                }
                else
                {
                    // The first success stores 1, and each further success for the same
                    // destination adds 1.
                    if (routesReference.ContainsKey(IPAddressDest))
                    {
                        routesReference[IPAddressDest]++;
                    }
                    else
                    {
                        routesReference.Add(IPAddressDest, 1);
                    }
                }

            }
            catch (Exception e)
            {
                EncoreUtils.TraceLogger.WriteException("IPRouting::AddRoute", e);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// For example, two successful adds leave a count of 2. The first delete lowers it to 1 and
        /// returns true without touching the OS; the second removes the entry and runs route
        /// delete. A destination never added here skips the count step and still goes to route
        /// delete.
        /// </summary>
        public static bool DeleteRoute(string IPAddressDest)
        {
            bool retVal = true;
            bool attemptRouteRemove = true;

            // Decide whether this needs to be deleted.
            if (routesReference.ContainsKey(IPAddressDest))
            {
                if (routesReference[IPAddressDest] > 1)
                {
                    // Only just had the count reduced so we don't
                    // want to remove outright.
                    // So we'll flag it not to remove.
                    attemptRouteRemove = false;
                    routesReference[IPAddressDest]--;
                }
                else
                {
                    // Remove it from the components own references
                    // before removing from the OS.
                    routesReference.Remove(IPAddressDest);
                }
            }

            if (attemptRouteRemove)
            {
                try
                {
                    // Untracked destinations reach this check without having been validated by
                    // AddRoute.
                    if (!isValidAddress(IPAddressDest))
                    {
                        EncoreUtils.TraceLogger.WriteLine(EncoreUtils.LogLevel.Error,
                            "IPRouting::DeleteRoute(). Invalid address Dest[{0}]",
                            IPAddressDest);
                        return false;
                    }

                    Process p = new Process();
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.FileName = "route";
                    // Only the destination is given, with no mask or gateway.
                    p.StartInfo.Arguments = " delete " + IPAddressDest;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.StandardOutputEncoding = System.Text.Encoding.ASCII;
                    p.Start();
                    p.WaitForExit();

                    // The dictionary entry is already gone at this point, so a failed OS delete
                    // returns false without restoring the count.
                    if (p.ExitCode != 0)
                    {
                        EncoreUtils.TraceLogger.WriteLine(EncoreUtils.LogLevel.Error,
                            "IPRouting::DeleteRoute(). Failed Dest[{0}]  Fail Reason[{1}]",
                            IPAddressDest, p.ExitCode.ToString());
                        retVal = false;
                    }

                }
                catch (Exception e)
                {
                    EncoreUtils.TraceLogger.WriteException("IPRouting::DeleteRoute", e);
                    retVal = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Runs route print for the destination and reads the whole output before checking. Returns
        /// true when any non-empty CRLF-separated line contains the gateway as a substring. The
        /// gateway is not validated.
        /// </summary>
        public static bool RoutePresent(string IPAddressDest, string IPAddressGateway)
        {
            bool retVal = false;

            try
            {
                if (!isValidAddress(IPAddressDest))
                {
                    return false;
                }

                Process p = new Process
                {
                    StartInfo =
                    {
                        UseShellExecute = false,
                        FileName = "route",
                        Arguments = " print " + IPAddressDest,
                        RedirectStandardOutput = true,
                        StandardOutputEncoding = System.Text.Encoding.ASCII
                    }
                };
                p.Start();

                // Reading to the end of the redirected stream returns after the process closes its
                // output, so parsing sees the complete listing.
                string sOutput = p.StandardOutput.ReadToEnd();

                // Only CRLF splits lines. Output with bare LF stays one string, and Contains still
                // searches it.
                string[] lines = sOutput.Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    if (line.Contains(IPAddressGateway))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                EncoreUtils.TraceLogger.WriteException("IPRouting::RoutePresent", e);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Runs the same query as the gateway overload, but returns true when any line contains the
        /// destination text itself.
        /// </summary>
        public static bool RoutePresent(string IPAddressDest)
        {
            bool retVal = false;

            try
            {
                if (!isValidAddress(IPAddressDest))
                {
                    return false;
                }

                Process p = new Process
                {
                    StartInfo =
                    {
                        UseShellExecute = false,
                        FileName = "route",
                        Arguments = " print " + IPAddressDest,
                        RedirectStandardOutput = true,
                        StandardOutputEncoding = System.Text.Encoding.ASCII
                    }
                };
                p.Start();

                string sOutput = p.StandardOutput.ReadToEnd();

                string[] lines = sOutput.Split(new[] {"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    if (line.Contains(IPAddressDest))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                EncoreUtils.TraceLogger.WriteException("IPRouting::RoutePresent(2)", e);
                retVal = false;
            }

            return retVal;
        }


    }
}
