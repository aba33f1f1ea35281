/*
 * Extends the mail settings service and data sync contracts with versioned settings saving.
 */
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Interfaces
{
    public interface IMailSettingsDAO : IMailSettingsWCF, IDataSync
    {
        void SaveSettings(int version, SettingsCollection settings);
      
    }
}
