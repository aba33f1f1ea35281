/*
 * A collection of schedule-time records, looked up by Name in the same way ScheduleSettingsList
 * looks up schedules.
 */
using EncoreClientLibrary.Classes;
using System.Linq;

namespace EncoreClientLibrary.Settings
{
    public class ScheduleTimeSettingsList : EncoreListT<ScheduleTimesSettings>
    {
        #region Constructors

        public ScheduleTimeSettingsList(ScheduleTimesSettings[] baseSettingsArray) 
            : base(baseSettingsArray)
        {
        }

        public ScheduleTimeSettingsList() 
            : base()
        {
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// A case-sensitive exact match. If names repeat, the first match wins; with no match, the
        /// result is null.
        /// </summary>
        public ScheduleTimesSettings FindByName(string strName)
        {
            return this.Where(stsSearch => stsSearch.Name == strName).FirstOrDefault();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Identity is the Name alone, and a null argument is searched as a null name rather than
        /// throwing.
        /// </summary>
        protected override ScheduleTimesSettings FindByID(ScheduleTimesSettings findObject)
        {
            return FindByName(findObject?.Name);
        }

        #endregion Protected Methods
    }
}
