// Stand-in for the SimpleImpersonation library (Windows LogonUser sign-in), which no registry serves.
// Plain stand-in: it holds the credentials the callers pass; nobody signs in with them on this machine.
namespace SimpleImpersonation
{
    /// <summary>
    /// The network credentials an action is run with: domain, user name and password.
    /// </summary>
    public sealed class UserCredentials
    {
        public UserCredentials(string domain, string username, string password)
        {
            Domain = domain;
            Username = username;
            Password = password;
        }

        public string Domain { get; }

        public string Username { get; }

        public string Password { get; }
    }
}
