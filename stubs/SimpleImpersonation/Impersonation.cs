// Stand-in for the SimpleImpersonation library (Windows LogonUser sign-in), which no registry serves.
// Plain stand-in: there is no Windows logon on this machine, so the action runs as the current user.
using System;

namespace SimpleImpersonation
{
    public static class Impersonation
    {
        /// <summary>
        /// Runs the action. The credentials and logon type are not applied: the action runs as the current user.
        /// </summary>
        public static void RunAsUser(UserCredentials credentials, LogonType logonType, Action action)
        {
            action();
        }
    }
}
