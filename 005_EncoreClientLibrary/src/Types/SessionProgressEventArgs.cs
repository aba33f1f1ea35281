/*
 * Wraps a SessionProgress payload in event arguments whose event type is always NotSet.
 */
namespace EncoreClientLibrary.Types
{
    public class SessionProgressEventArgs : EncoreEventArgsT<SessionProgress>
    {
        public SessionProgressEventArgs(SessionProgress sessionProgress)
            : base(EventTypeEnum.NotSet, sessionProgress)
        {
        }

    }
}
