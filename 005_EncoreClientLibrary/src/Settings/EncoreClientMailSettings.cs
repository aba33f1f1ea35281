/*
 * Keeps two timestamps, LastMonthly and LastDaily, in the agent settings inherited from
 * EncoreCommonAgentSettings, each under its own key; reads use GetDateTime with no default and
 * writes pass DateTime.MinValue as the default.
 */
using EncoreClientLibrary.Classes;
using System;

namespace EncoreClientLibrary.Settings
{
    public class EncoreClientMailSettings : EncoreCommonAgentSettings
    {
        private const string LAST_MONTHLY = "LastMonthly";
        private const string LAST_DAILY = "LastDaily";
        /// <summary>
        /// These are instance fields rather than const because a DateTime cannot be a C# constant;
        /// both hold DateTime.MinValue.
        /// </summary>
        private DateTime LAST_MONTHLY_DEFAULT = DateTime.MinValue;
        private DateTime LAST_DAILY_DEFAULT = DateTime.MinValue;

        public EncoreClientMailSettings()
        {

        }

        public EncoreClientMailSettings(SettingsCollection scSettings)
            : base(scSettings)
        {
        }

        public DateTime LastMonthly
        {
            get
            {
                return GetDateTime(LAST_MONTHLY);
            }
            set
            {
                SetValue(LAST_MONTHLY, value, LAST_MONTHLY_DEFAULT);
            }
        }

        public DateTime LastDaily
        {
            get
            {
                return GetDateTime(LAST_DAILY);
            }
            set
            {
                SetValue(LAST_DAILY, value, LAST_DAILY_DEFAULT);
            }
        }
    }

}
