/*
 * Common base for schedule entries: a keyed settings store that exposes only a Name, which the
 * schedule list classes use to find entries. It derives from SettingsStore directly, so it has
 * none of the concrete-versus-custom property handling in BaseSettings.
 */
using EncoreClientLibrary.Classes;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Settings
{
    [DataContract]
    public class BaseScheduleSettings : SettingsStore
    {
        #region Private Consts

        private const string NAME = "Name";

        #endregion Private Consts

        #region Constructors

        public BaseScheduleSettings()
        {
        }

        public BaseScheduleSettings(BaseScheduleSettings baseSettings)
            : base(baseSettings)
        {
        }

        #endregion Constructors

        #region Public Properties

        public string Name
        {
            get => GetString(NAME);
            set => SetValue(NAME, value);
        }

        #endregion Public Properties
    }
}
