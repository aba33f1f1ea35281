/*
 * Wraps AutoAttachmentDAO as one shared instance per process and queues an export job after each
 * save or delete. Each builder overload creates the database directory if needed, but builds the
 * instance only when none exists; after that, its arguments are ignored. The overload that takes
 * only a directory passes no mail settings, so its instance never exports. Jobs go to the
 * ClientJobProcessor passed in through SetClientJobProcessor.
 */
using Ixmeren.TraceLib;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Classes;
using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
    public class ClientAutoAttachmentDAO : AutoAttachmentDAO
    {
        private static ClientAutoAttachmentDAO m_sClientAutoAttachmentDAO;

        protected IMailSettingsDAO m_ifMailSettingsDAO;
        private ClientJobProcessor m_ClientJobProcessor;

        /// <summary>
        /// Tables are created after the base constructor has taken the directory and after the mail
        /// settings are stored.
        /// </summary>
        protected ClientAutoAttachmentDAO(IMailSettingsDAO ifMailSettings, string baseDir)
            : base(baseDir)
        {
            this.m_ifMailSettingsDAO = ifMailSettings;
            this.CreateTables();
        }

        /// <summary>
        /// Create the singleton Client Auto Attachment DAO class
        /// </summary>
        /// <param name="ifMailSettings"></param>
        /// <returns></returns>
        public static ClientAutoAttachmentDAO GetInstance(IMailSettingsDAO ifMailSettings)
        {
            try
            {
                #region Get Database Path
                // Only the first call that finds no instance reads HelperUtils.DataBasePath and
                // builds; later calls return the same object.
                if (m_sClientAutoAttachmentDAO == null)
                {
                    string strDatabasePath = HelperUtils.DataBasePath;
                    if( !System.IO.Directory.Exists(strDatabasePath))
                    {
                        System.IO.Directory.CreateDirectory(strDatabasePath);
                    }
                    
                    #endregion Get Database Path
                    
                    m_sClientAutoAttachmentDAO = new ClientAutoAttachmentDAO(ifMailSettings, strDatabasePath);
                }
            }
            catch (System.Exception ex)
            {
                TraceLogger.WriteException("ClientAutoAttachmentDAO::GetInstance", ex);
                throw ex;
            }
            return m_sClientAutoAttachmentDAO;
        }

        /// <summary>
        /// The null check comes before the instance check, so a null mailSettings throws even when
        /// an instance already exists.
        /// </summary>
        public static ClientAutoAttachmentDAO GetInstance(string databasePath, IMailSettingsDAO mailSettings)
        {
            if (mailSettings == null)
            {
                throw new System.ArgumentNullException("mailSettings");
            }

            try
            {
                if (m_sClientAutoAttachmentDAO == null)
                {
                    if (!System.IO.Directory.Exists(databasePath))
                    {
                        System.IO.Directory.CreateDirectory(databasePath);
                    }
                    m_sClientAutoAttachmentDAO = new ClientAutoAttachmentDAO(mailSettings, databasePath);
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException("ClientAutoAttachmentDAO::GetInstance2", ex);
                throw ex;
            }
            return m_sClientAutoAttachmentDAO;
        }

        /// <summary>
        /// Never builds an instance, because it has no directory to use; it throws until another
        /// overload has run.
        /// </summary>
        public static ClientAutoAttachmentDAO GetInstance()
        {
            if (m_sClientAutoAttachmentDAO == null)
            {
                throw new System.Exception("ClientAutoAttachmentDAO not instantiated");
            }
            return m_sClientAutoAttachmentDAO;
        }

        public static ClientAutoAttachmentDAO GetInstance(string databaseDir)
        {
            try
            {
                #region Get Database Path
                if (m_sClientAutoAttachmentDAO == null)
                {
                    if (!System.IO.Directory.Exists(databaseDir))
                    {
                        System.IO.Directory.CreateDirectory(databaseDir);
                    }
                    #endregion Get Database Path
                    // With no mail settings, ExportChanges always reads false, so saves and
                    // deletes through this instance queue no jobs.
                    m_sClientAutoAttachmentDAO = new ClientAutoAttachmentDAO(null, databaseDir);
                }
            }
            catch (System.Exception ex)
            {
                TraceLogger.WriteException("ClientAutoAttachmentDAO::GetInstance", ex);
                throw ex;
            }
            return m_sClientAutoAttachmentDAO;
        }

        /// <summary>
        /// The old instance is disposed before the field is cleared, so the next builder call
        /// creates a new one for the directory it is given.
        /// </summary>
        public static void ClearAutoAttachmentDAO()
        {
            if (m_sClientAutoAttachmentDAO != null)
            {
                m_sClientAutoAttachmentDAO.Dispose();
            }
            m_sClientAutoAttachmentDAO = null;
        }

        /// <summary>
        /// Evaluated on each save and delete, so changing the export setting applies to the next
        /// call.
        /// </summary>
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

        public void SetClientJobProcessor(ClientJobProcessor clientJobProcessor)
        {
            this.m_ClientJobProcessor = clientJobProcessor;
        }

        public void SaveAutoAttachment(AutoAttachment autoAttachment)
        {
            using (TraceLogger.LogEntryExit(3, "ClientAutoAttachmentDAO::SaveAttachment"))
            {
                //
                // Create and Export the Attachment Changes
                //
                TaskType taskType = TaskType.Insert;
                // The task type comes from the ID before the base save: 0 gives Insert, 12 gives
                // Update.
                if (autoAttachment.IDAutoAttachData > 0)
                {
                    taskType = TaskType.Update;
                }

                base.SaveAutoAttachment(autoAttachment);

                //
                // Create and Export the Data Changes
                //
                if (this.ExportChanges)
                {
                    // SetClientJobProcessor must have been called before any save or delete with
                    // export on, because the field is used without a null check. The job is queued
                    // only after the base save returns without throwing.
                    this.m_ClientJobProcessor.CreateAutoAttachmentJob(taskType, autoAttachment);
                }
            }
        }

        public void DeleteAutoAttachment(AutoAttachment autoAttachment)
        {
            using (TraceLogger.LogEntryExit(3, "ClientAutoAttachmentDAO::DeleteAutoAttachment"))
            {
                base.DeleteAutoAttachment(autoAttachment);
                if (this.ExportChanges)
                {
                    // A delete is queued only after the base delete succeeds; an exception from
                    // the base delete means no job.
                    this.m_ClientJobProcessor.CreateAutoAttachmentJob(TaskType.Delete, autoAttachment);
                }
            }
            
        }

    }
}
