/*
 * Connection settings with exactly the members of BaseIPSettings, told apart from other IP
 * connections only by their type.
 */
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Settings
{
    public class OpenPortSettings : BaseIPSettings
    {
        #region Constructors

        public OpenPortSettings()
        {
        }

        public OpenPortSettings(BaseSettings baseConnection)
            : base(baseConnection)
        {
        }

        #endregion Constructors
    }
}
