/*
 * Event data that carries one PanelType value, fixed when constructed and read back through a
 * read-only property.
 */
using System;

namespace EncoreControls
{
    public class ChangePanelEventArgs : EventArgs
    {
        private PanelType m_ePanelType;
        
        public ChangePanelEventArgs(PanelType ePanelType) 
        {
            m_ePanelType = ePanelType;
        }

        public PanelType PanelType
        {
            get { return m_ePanelType; }
        } 
    }
}
