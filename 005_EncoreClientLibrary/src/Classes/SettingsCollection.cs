using System.Collections.Generic;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Setting values keyed by name. Reading a missing key throws KeyNotFoundException, which the
    /// SettingsStore getters turn into their default. Over WCF it travels as a plain
    /// Dictionary&lt;string, string&gt;.
    /// </summary>
    public class SettingsCollection : Dictionary<string, string>
    {
        public SettingsCollection()
        {
        }

        public SettingsCollection(IDictionary<string, string> settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Adds every entry of the other collection; where both hold a key, the other's value wins.
        /// </summary>
        public void AddRange(IDictionary<string, string> settings)
        {
            foreach (KeyValuePair<string, string> setting in settings)
            {
                this[setting.Key] = setting.Value;
            }
        }
    }
}
