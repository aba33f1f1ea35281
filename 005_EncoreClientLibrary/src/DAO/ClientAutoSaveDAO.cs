/*
 * Wraps AutoSaveDAO as one shared instance and, when the mail settings ask for it, queues an
 * export job after each save or delete. The builders create the database directory if it is
 * missing and build only when no instance exists; the directory-only builder passes no mail
 * settings, so its instance never exports. Unlike the other client DAOs in this library, it
 * fetches ClientJobProcessor.GetInstance() at each export rather than taking a processor through a
 * setter.
 */
using Ixmeren.TraceLib;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Classes;
using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
    public class ClientAutoSaveDAO : AutoSaveDAO
    {
        private static ClientAutoSaveDAO m_sClientAutoSaveDAO;

        protected IMailSettingsDAO m_ifMailSettingsDAO;
        private ClientJobProcessor m_ClientJobProcessor;

        /// <summary>
        /// Protected constructor for singleton design pattern.
        /// </summary>
        /// <param name="ifMailSettings"></param>
        /// <param name="baseDir"></param>
        protected ClientAutoSaveDAO(IMailSettingsDAO ifMailSettings, string baseDir)
            : base(baseDir)
        {
            this.m_ifMailSettingsDAO = ifMailSettings;
            this.CreateTables();
        }

        /// <summary>
        /// Create the singleton Client Auto Save DAO class
        /// </summary>
        /// <param name="ifMailSettings"></param>
        /// <returns></returns>
        public static ClientAutoSaveDAO GetInstance(IMailSettingsDAO ifMailSettings)
        {
            try
            {
                #region Get DataBase Path

                // Later calls skip this block and return the existing instance, ignoring
                // ifMailSettings.
                if (m_sClientAutoSaveDAO == null)
                {
                    string strDatabasePath = HelperUtils.DataBasePath;
                    if ( !System.IO.Directory.Exists( strDatabasePath ) )
                    {
                        System.IO.Directory.CreateDirectory(strDatabasePath);
                    }

                #endregion Get DataBase Path

                    m_sClientAutoSaveDAO = new ClientAutoSaveDAO(ifMailSettings, strDatabasePath);
                    
                    
                }
            }
            catch (System.Exception ex)
            {
                TraceLogger.WriteException("ClientAutoSaveDAO::GetInstance", ex);
                throw ex;
            }
            return m_sClientAutoSaveDAO;
        }

        /// <summary>
        /// Never builds an instance, so it throws until a builder overload has run.
        /// </summary>
        public static ClientAutoSaveDAO GetInstance()
        {
            if (m_sClientAutoSaveDAO == null)
            {
                throw new System.Exception("ClientAutoSaveDAO not instantiated");
            }
            return m_sClientAutoSaveDAO;
        }

        public static ClientAutoSaveDAO GetInstance( string databaseDir )
        {
            try
            {
                #region Get DataBase Path

                if (m_sClientAutoSaveDAO == null)
                {
                    if (!System.IO.Directory.Exists( databaseDir ))
                    {
                        System.IO.Directory.CreateDirectory( databaseDir );
                    }
                #endregion Get DataBase Path

                    // Built without mail settings, so ExportChanges reads false and saves and
                    // deletes queue nothing.
                    m_sClientAutoSaveDAO = new ClientAutoSaveDAO(null, databaseDir);


                }
            }
            catch (System.Exception ex)
            {
                TraceLogger.WriteException("ClientAutoSaveDAO::GetInstance", ex);
                throw ex;
            }
            return m_sClientAutoSaveDAO;
        }

        /// <summary>
        /// Disposes and clears the instance, so the next builder call creates a fresh one.
        /// </summary>
        public static void ClearAutoSaveDAO()
        {
            if (m_sClientAutoSaveDAO != null)
            {
                m_sClientAutoSaveDAO.Dispose();
            }
            m_sClientAutoSaveDAO = null;
        }

        private bool ExportChanges
        {
            get
            {
                bool bRC = false;
                if (this.m_ifMailSettingsDAO != null)
                {
                    bRC = this.m_ifMailSettingsDAO.GetExportChanges();
                }
                return bRC;
            }
        }

        /// <summary>
        /// Save Auto Save
        /// </summary>
        public new void SaveAutoSave(AutoSave autoSave)
        {
            // Declared new, so only calls made through a ClientAutoSaveDAO reference reach the
            // export step; a call through an AutoSaveDAO reference runs the base save alone.
            using (TraceLogger.LogEntryExit(3, "ClientAutoSaveDAO::SaveAutoSave"))
            {
                //
                // Create a job for exporting the Auto Save.
                //
                TaskType taskType = TaskType.Insert;
                // The ID is read before base.SaveAutoSave: 0 means Insert, a positive ID means
                // Update.
                if (autoSave.IDAutoSave > 0)
                {
                    taskType = TaskType.Update;
                }

                base.SaveAutoSave(autoSave);

                //
                // Export Data? (create the job)
                //
                if (this.ExportChanges)
                {
                    // The processor is looked up again on every export and overwrites the field;
                    // the result is used directly, so ClientJobProcessor must already be set up.
                    this.m_ClientJobProcessor = ClientJobProcessor.GetInstance();
                    this.m_ClientJobProcessor.CreateAutoSaveJob(taskType, autoSave);
                }
            }
        }

        /// <summary>
        /// Delete an Auto save.
        /// </summary>
        /// <param name="autoSave"></param>
        public new void DeleteAutoSave(AutoSave autoSave)
        {
            // Also declared new, with the same rule about reference type; the Delete job is queued
            // only after the base delete returns without throwing.
            using (TraceLogger.LogEntryExit(3, "ClientAutoSaveDAO::DeleteAutoSave"))
            {
                base.DeleteAutoSave(autoSave);
                if (this.ExportChanges)
                {
                    this.m_ClientJobProcessor = ClientJobProcessor.GetInstance();
                    this.m_ClientJobProcessor.CreateAutoSaveJob(TaskType.Delete, autoSave);
                }
            }
        }


    }
}
