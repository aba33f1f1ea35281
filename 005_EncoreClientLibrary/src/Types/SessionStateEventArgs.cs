/*
 * Wraps a SessionState payload in event arguments whose event type is always NotSet.
 */
namespace EncoreClientLibrary.Types
{
    public class SessionStateEventArgs : EncoreEventArgsT<SessionState>
    {
        public SessionStateEventArgs(SessionState sessionState)
            : base(EventTypeEnum.NotSet, sessionState)
        {
        }
    }
}
