/*
 * Plain IP connection settings that add nothing to BaseIPSettings, so the concrete type alone
 * marks this kind of connection.
 */
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Settings
{
    public class IPSettings : BaseIPSettings
    {
        #region Constructors

        public IPSettings()
        {
        }

        public IPSettings(BaseSettings baseConnection)
            : base(baseConnection)
        {
        }

        #endregion Constructors
    }
}
