/*
 * Keeps the last and next connection times of a named schedule as DateTime keys in the inherited
 * store.
 */
using EncoreClientLibrary.Classes;
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Settings
{
    /// <summary>
    /// Declares no constructor, so only the implicit parameterless one exists.
    /// </summary>
    [DataContract]
    public class ScheduleTimesSettings : BaseScheduleSettings
    {
        #region Public Properties

        public DateTime LastConnect
        {
            get => GetDateTime(LAST_CONNECT);
            set => SetValue(LAST_CONNECT, value);
        }

        public DateTime NextConnect
        {
            get => GetDateTime(NEXT_CONNECT);
            set => SetValue(NEXT_CONNECT, value);
        }
        #endregion Public Properties

        #region Private Consts

        private const string LAST_CONNECT = "LastConnect";
        private const string NEXT_CONNECT = "NextConnect";
        #endregion Private Consts
    }
}
