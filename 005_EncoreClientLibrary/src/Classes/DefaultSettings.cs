/*
 * Declares a settings store that adds nothing to SettingsStore: its only member is an empty public
 * constructor, so it behaves as its base does.
 */
namespace EncoreClientLibrary.Classes
{
    using ClassExtensions = EncoreUtils.ClassExtensions;
    using EncoreClientLibrary.Properties;
    using EncoreClientLibrary.Types;
    using System.Data.SQLite;

    public class DefaultSettings : SettingsStore
    {
        public DefaultSettings()
        {
        }
    } // DefaultSettings
} // namespace EncoreClientLibrary.Classes
#pragma warning restore format
