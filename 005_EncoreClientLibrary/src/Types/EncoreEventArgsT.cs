using System;

namespace EncoreClientLibrary.Types
{
    /// <summary>
    /// Class to receive event argument information in
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class EncoreEventArgsT<T> : EventArgs
    {
        #region Member Variables
        /// <summary>
        /// Both fields are set only in the constructor and exposed read-only, so no handler can
        /// replace the event type or object that other handlers see.
        /// </summary>
        private EventTypeEnum m_EventType;
        private T m_EventObject;
        #endregion Member Variables

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventObject"></param>
        public EncoreEventArgsT(T eventObject) : this(EventTypeEnum.NotSet, eventObject)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="eventObject"></param>
        public EncoreEventArgsT(EventTypeEnum eventType, T eventObject) : base()
        {
            // There is no null check. eventObject may be null or default(T), and EventObject
            // returns it unchanged. The one-argument constructor always passes
            // EventTypeEnum.NotSet.
            m_EventType = eventType;
            m_EventObject = eventObject;
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the Event Type
        /// </summary>
        public EventTypeEnum EventType
        {
            get { return m_EventType; }
        }

        /// <summary>
        /// Gets the Event Object
        /// </summary>
        public T EventObject
        {
            get { return m_EventObject; }
        }
        #endregion Properties
    }

    /// <summary>
    /// Class to receive string event argument information in
    /// </summary>
    public class StringEventArgs : EncoreEventArgsT<string>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strMessage">Message to be passed to event receiver</param>
        public StringEventArgs(string strMessage)
            : base(EventTypeEnum.NotSet, strMessage)
        {
        }
    }

    /// <summary>
    /// Class to receive integer event argument information in
    /// </summary>
    public class IntEventArgs : EncoreEventArgsT<int>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventType">Event being reported</param>
        /// <param name="iParameter">Integer event description</param>
        public IntEventArgs(EventTypeEnum eventType, int iParameter)
            : base(eventType, iParameter)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iParameter"></param>
        public IntEventArgs(int iParameter)
            : base(EventTypeEnum.NotSet, iParameter)
        {
        }
    }
}
