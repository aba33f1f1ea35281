/*
 * Wraps a SessionLogging payload in event arguments whose event type is always NotSet.
 */
namespace EncoreClientLibrary.Types
{
    public class SessionLoggingEventArgs : EncoreEventArgsT<SessionLogging>
    {
        public SessionLoggingEventArgs(SessionLogging sessionLogging)
            : base(EventTypeEnum.NotSet, sessionLogging)
        {
        }
    }
}
