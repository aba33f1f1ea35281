// Stand-in for the SimpleImpersonation library (Windows LogonUser sign-in), which no registry serves.
// Plain stand-in: the kind of logon the callers ask for.
namespace SimpleImpersonation
{
    public enum LogonType
    {
        /// <summary>
        /// The credentials are used for outgoing network access only; local access keeps the caller's identity.
        /// </summary>
        NewCredentials = 9
    }
}
