/*
 * Agent-wide settings in a keyed store: an agent ID, a trace level that defaults to 1, and a reset
 * that either clears everything or keeps just those two keys.
 */
using EncoreClientLibrary.Classes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Security.Cryptography;
namespace EncoreClientLibrary.Settings
{
    public class EncoreCommonAgentSettings : SettingsStore
    {
        #region Public Static Fields

        public static string AGENTID = "AgentID";
        public static string TRACELEVEL = "TraceLevel";

        #endregion Public Static Fields

        #region Constructors

        public EncoreCommonAgentSettings()
            : base()
        {
        }

        public EncoreCommonAgentSettings(SettingsCollection scSettings)
            : base(scSettings)
        {
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// ReadOnly marks the property for property grids and editors; code can still call the
        /// setter.
        /// </summary>
        [ReadOnly(true)]
        public string AgentID
        {
            get => GetString(AGENTID);
            set => SetValue(AGENTID, value);
        }

        public int TraceLevel
        {
            get => GetInt32(TRACELEVEL, 1);
            set => SetValue(TRACELEVEL, value, 1);
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// With bShared true, every key is removed, including the agent ID. Otherwise only the
        /// AGENTID and TRACELEVEL keys survive, compared case-sensitively. The keys are gathered
        /// first and removed in a second loop, because changing a collection inside a foreach over
        /// it invalidates the enumerator.
        /// </summary>
        public void DefaultSettings(bool bShared)
        {
            if (bShared)
            {
                m_Settings.Clear();
            }
            else
            {
                List<string> lsKeysToRemove = new List<string>();
                foreach (var pair in m_Settings)
                {
                    if (!pair.Key.Equals(AGENTID) && !pair.Key.Equals(TRACELEVEL))
                    {
                        lsKeysToRemove.Add(pair.Key);
                    }
                }
                foreach (var strKey in lsKeysToRemove)
                {
                    m_Settings.Remove(strKey);
                }
            }
        }

        #endregion Public Methods
    }
}
