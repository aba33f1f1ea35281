/*
 * Gives the shared interface texts as static properties that read this assembly's resources on
 * every call; nothing is cached here. AsYesNo extends bool so that a flag can be shown in a list
 * with the same resource texts.
 */
using EncoreUtils.Properties;

namespace EncoreUtils
{
    /// <summary>
    /// The shared user interface texts, read from this assembly's resources.
    /// </summary>
    public static class HelperStrings
    {
        /// <summary>
        /// Each property forwards to the resource of the same name. A new text therefore has to be
        /// added to the resources first, or this class will not build.
        /// </summary>
        public static string AccountNameBlank { get { return Resources.AccountNameBlank; } }
        public static string ClientAccountIDLength { get { return Resources.ClientAccountIDLength; } }
        public static string ConfirmDeleteUser { get { return Resources.ConfirmDeleteUser; } }
        public static string ConfirmMessageRejectSilently { get { return Resources.ConfirmMessageRejectSilently; } }
        public static string ConfirmMessageRejectWithNDR { get { return Resources.ConfirmMessageRejectWithNDR; } }
        public static string Edit { get { return Resources.Edit; } }
        public static string EmptyBackupLocation { get { return Resources.EmptyBackupLocation; } }
        public static string EnterValidEmail { get { return Resources.EnterValidEmail; } }
        public static string InvalidLicenceKey { get { return Resources.InvalidLicenceKey; } }
        public static string IPInvalid { get { return Resources.IPInvalid; } }
        public static string New { get { return Resources.New; } }
        public static string NoNetworkCredentialsDefined { get { return Resources.NoNetworkCredentialsDefined; } }
        public static string PasswordLength { get { return Resources.PasswordLength; } }
        public static string PortInvalid { get { return Resources.PortInvalid; } }
        public static string RestoreWarning { get { return Resources.RestoreWarning; } }
        public static string SelectDefaultUser { get { return Resources.SelectDefaultUser; } }
        public static string SelectJournalingAccount { get { return Resources.SelectJournalingAccount; } }
        public static string SelectPostmaster { get { return Resources.SelectPostmaster; } }
        public static string UsernameTooShort { get { return Resources.UsernameTooShort; } }

        /// <summary>
        /// Shows a flag in a list as "-Yes-" or "-No-".
        /// </summary>
        public static string AsYesNo(this bool bValue)
        {
            // True picks the Yes resource and false picks No. As an extension method, it is called
            // as flag.AsYesNo() where a list row is filled.
            return bValue ? Resources.Yes : Resources.No;
        }
    }
}
