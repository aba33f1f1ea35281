/*
 * Holds the settings for one comms session: a scheduled flag, an optional token, and primary and
 * backup connection settings. The constructor sets all four properties, and each one can still be
 * changed afterwards.
 */
using EncoreClientLibrary;
using EncoreClientLibrary.Settings;
namespace EncoreClientComms
{
    internal class CommsSessionParameters
    {
        public bool Scheduled { get; set; }
        public string? Token { get; set; }
        public BaseSettings? PrimaryConnection { get; set; }
        public BaseSettings? BackupConnection { get; set; }
        public CommsSessionParameters(bool bScheduled, BaseSettings bsPrimaryConnection, BaseSettings bsBackupConnection, string? sToken)
        {
            Scheduled = bScheduled;
            PrimaryConnection = bsPrimaryConnection;
            BackupConnection = bsBackupConnection;
            Token = sToken;
        }
    }
}
