/*
 * Event arguments carrying one ScheduleTimesSettings record. The event type is fixed at NotSet, so
 * only the record distinguishes one raise from another.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Settings
{
    public class ScheduleTimesEventArgs : EncoreEventArgsT<ScheduleTimesSettings>
    {
        #region Constructors

        public ScheduleTimesEventArgs(ScheduleTimesSettings scheduleTimes)
            : base(EventTypeEnum.NotSet, scheduleTimes)
        {
        }

        #endregion Constructors
    }
}
