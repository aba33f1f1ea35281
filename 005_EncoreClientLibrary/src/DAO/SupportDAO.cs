/*
 * Keeps one lazily created shared instance, returned by GetInstance, that forwards support
 * messages to whichever IEncoreCommonSupport implementation was last assigned through the
 * write-only property. Because it implements IEncoreCommonSupport itself, callers can use it in
 * place of that target before the target exists; messages sent before a target is assigned are
 * dropped.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Client singleton class for SupportDAO.
    /// </summary>
    public class SupportDAO : IEncoreCommonSupport
    {
        #region Protected Data Members

        /// <summary>
        /// Created by the first GetInstance call; every later call returns this same object.
        /// </summary>
        private static SupportDAO cSupportDAO = null;
        /// <summary>
        /// Forwarding target, null until the IFEncoreCommonSupport setter is called.
        /// </summary>
        private IEncoreCommonSupport m_ifEncoreCommonSupport = null;
        #endregion

        #region Public Methods

        /// <summary>
        /// Implementation of the GetInstance of the Encore Common library.
        /// </summary>
        /// <returns>Singleton class object</returns>
        public static SupportDAO GetInstance()
        {
            using (TraceLogger.LogEntryExit(5, "SupportDAO::GetInstance()"))
            {
                try
                {
                    //create instance if first time
                    if (cSupportDAO == null)
                    {
                        cSupportDAO = new SupportDAO();
                    }
                }
                catch (Exception ex)
                {
                    TraceLogger.WriteException("SupportDAO::GetInstance", ex);
                    throw ex;
                }
                return cSupportDAO;
            }
        }
        #endregion

        #region Private Constructor
        private SupportDAO()
        {

        }

        /// <summary>
        /// Write-only; assigning null turns forwarding off again.
        /// </summary>
        public IEncoreCommonSupport IFEncoreCommonSupport
        {
            set { m_ifEncoreCommonSupport = value; }
        }

        public void GenerateSupportMessage(EncoreSupportMessage encoreSupportMessage)
        {
            using (TraceLogger.LogEntryExit(5, "SupportDAO::GenerateSupportMessage()"))
            {
                // With no target set, the message is discarded without raising an error.
                if (m_ifEncoreCommonSupport != null)
                {
                    m_ifEncoreCommonSupport.GenerateSupportMessage(
                        encoreSupportMessage);
                }
            }
        }
        #endregion
    }
}
