/*
 * Event data carrying two flags fixed at construction: whether a connection was made and whether
 * the attempt was aborted. Both are read-only afterwards, so no handler can change what later
 * handlers see.
 */
using System;

namespace EncoreClientLibrary.Classes
{
    public class ConnectedEventArgs : EventArgs
    {
        private bool m_bConnected;
        private bool m_bAborted;

        public ConnectedEventArgs(bool bConnected, bool bAborted)
        {
            m_bConnected = bConnected;
            m_bAborted = bAborted;
        }

        public bool Connected
        {
            get
            {
                return m_bConnected;
            }
        } // Connected

        public bool Aborted
        {
            get
            {
                return m_bAborted;
            }
        } // Aborted
    } // ConnectedEventArgs
} // namespace EncoreClientLibrary.Classes
