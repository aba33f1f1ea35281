/*
 * A collection of schedules, looked up by Name.
 */
using EncoreClientLibrary.Classes;
using System.Linq;

namespace EncoreClientLibrary.Settings
{
    public class ScheduleSettingsList : EncoreListT<ScheduleSettings>
    {
        #region Constructors

        public ScheduleSettingsList(ScheduleSettings[] baseSettingsArray) 
            : base(baseSettingsArray)
        {
        }

        public ScheduleSettingsList() 
            : base()
        {
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns the first entry whose Name equals strName exactly, or null when none does.
        /// </summary>
        public ScheduleSettings FindByName(string strName)
        {
            return this.Where(ssSearch => ssSearch.Name == strName).FirstOrDefault();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// A null findObject becomes a search for a null name instead of throwing.
        /// </summary>
        protected override ScheduleSettings FindByID(ScheduleSettings findObject)
        {
            return FindByName(findObject?.Name);
        }

        #endregion Protected Methods
    }
}
