/*
 * Wraps UserDataDAO as one shared instance. For users, policies, gateways and outbound filters, it
 * saves or deletes through the base class, then queues a matching export job on the processor
 * given through SetClientJobProcessor. Export follows the mail settings' export flag, except that
 * temporary users always get a job. An instance built with mail settings also listens for settings
 * updates and, when export is on, queues a job carrying the full current settings. Builders create
 * the database directory if needed and build only when no instance exists.
 */
using System;
using Ixmeren.TraceLib;
using EncoreUtils;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Classes;


namespace EncoreClientLibrary.DAO
{
    public class ClientUserDataDAO : UserDataDAO
    {
        private static ClientUserDataDAO m_sClientUserDataDAO;

        protected IMailSettingsDAO m_ifMailSettingsDAO;
        private ClientJobProcessor m_ClientJobProcessor;

        protected ClientUserDataDAO( IMailSettingsDAO ifMailSettings, string baseDir)
            : base(baseDir)
        {
            this.m_ifMailSettingsDAO = ifMailSettings;
            this.CreateTables();
            //
            // Listen to settings updated, when any client does this we need to push those settings out.
            //
            if (this.m_ifMailSettingsDAO != null)
            {
                // Subscribed only when mail settings were supplied, so an instance built from a
                // directory alone never reacts to settings changes.
                this.m_ifMailSettingsDAO.OnSettingsUpdated += this.m_ifMailSettings_OnSettingsUpdated;
            }
        }

        /// <summary>
        /// Create the singleton Client User Data DAO class
        /// </summary>
        /// <param name="ifMailSettings"></param>
        /// <returns></returns>
        public static ClientUserDataDAO GetInstance(IMailSettingsDAO ifMailSettings)
        {
            try
            {
                #region Get Database Path
                // Only the first call builds; later calls return the existing instance and ignore
                // ifMailSettings.
                if (m_sClientUserDataDAO == null)
                {
                    string strDatabasePath = HelperUtils.DataBasePath;
                    if (!System.IO.Directory.Exists(strDatabasePath))
                    {
                        System.IO.Directory.CreateDirectory(strDatabasePath);
                    }
                    #endregion Get Database Path

                    m_sClientUserDataDAO = new ClientUserDataDAO(ifMailSettings, strDatabasePath);
                }
            }
            catch (System.Exception ex)
            {
                TraceLogger.WriteException("ClientUserDataDAO::GetInstance", ex);
                throw ex;
            }
            return m_sClientUserDataDAO;
        }

        /// <summary>
        /// The null check runs before the instance check, so a null mailSettings throws even when
        /// an instance already exists.
        /// </summary>
        public static ClientUserDataDAO GetInstance( string databasePath, IMailSettingsDAO mailSettings)
        {
            if (mailSettings == null)
            {
                throw new System.ArgumentNullException("mailSettings");
            }
            try
            {
                if (m_sClientUserDataDAO == null)
                {
                    if (!System.IO.Directory.Exists(databasePath))
                    {
                        System.IO.Directory.CreateDirectory(databasePath);
                    }
                    m_sClientUserDataDAO = new ClientUserDataDAO(mailSettings, databasePath);
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException("ClientUserDataDAO::GetInstance2", ex);
                throw ex;
            }
            return m_sClientUserDataDAO;
        }

        public static ClientUserDataDAO GetInstance()
        {
            if (m_sClientUserDataDAO == null)
            {
                throw new System.Exception("ClientUserDataDAO not instantiated");
            }
            return m_sClientUserDataDAO;
        }

        public static ClientUserDataDAO GetInstance( string databaseDir)
        {
            try
            {
                #region Get Database Path
                if (m_sClientUserDataDAO == null)
                {
                    if (!System.IO.Directory.Exists(databaseDir))
                    {
                        System.IO.Directory.CreateDirectory(databaseDir);
                    }
                #endregion Get Database Path

                    // Without mail settings there is no settings subscription and no export for
                    // policies, gateways or filters. Temporary users still queue jobs, so a
                    // processor must be set before saving or deleting one.
                    m_sClientUserDataDAO = new ClientUserDataDAO( null, databaseDir);

                }
            }
            catch (System.Exception ex)
            {
                TraceLogger.WriteException("ClientUserDataDAO::GetInstance", ex);
                throw ex;
            }
            return m_sClientUserDataDAO;
        }

        /// <summary>
        /// Disposes and clears the instance; the next builder call constructs a new one, which
        /// subscribes again if given mail settings.
        /// </summary>
        public static void ClearUserDataDAO()
        {
            if (m_sClientUserDataDAO != null)
            {
                m_sClientUserDataDAO.Dispose();
            }
            m_sClientUserDataDAO = null;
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
        /// Runs on whatever thread raises OnSettingsUpdated. It fetches every setting through the
        /// out parameters and passes only the collection to the job. m_ClientJobProcessor must be
        /// set by the time export is on and settings change.
        /// </summary>
        private void m_ifMailSettings_OnSettingsUpdated(object sender, EventArgs e)
        {
            if (this.ExportChanges)
            {

                // Get all the mail settings.
                SettingsCollection settings = new SettingsCollection();

                int iMailSettingsVersion = 0;
                m_ifMailSettingsDAO.GetSettings(out iMailSettingsVersion, out settings);

                //Create the settings version job
                m_ClientJobProcessor.CreateMailSettingsJob(settings);

                TraceLogger.WriteLine(1, "Updated Settings");
            }
        }

        public void SetClientJobProcessor(ClientJobProcessor clientJobProcessor)
        {
            this.m_ClientJobProcessor = clientJobProcessor;
        }

        #region Overrides of Server UserData DAO

        /// <summary>
        /// A temporary user is queued even when export is off, and its Temporary flag is passed on
        /// to the job. For example, with ID 0, Temporary true and export off, the base saves the
        /// user and an Insert job is still created.
        /// </summary>
        public void SaveUser(UserData udUser)
        {
            using (TraceLogger.LogEntryExit(3, "ClientUserDataDAO::SaveUser"))
            {
                //
                // Create and Export the User Data Changes
                //
                TaskType taskType = TaskType.Insert;
                // The ID is read before base.SaveUser, so 0 gives Insert and a positive ID gives
                // Update, whatever the base save then does to the record.
                if (udUser.IDUserData > 0)
                {
                    taskType = TaskType.Update;
                }

                base.SaveUser(udUser);

                //
                // Create and Export the Data Changes
                //
                if (this.ExportChanges || udUser.Temporary)
                {
                    this.m_ClientJobProcessor.CreateUserDataJob( this, this.m_ifMailSettingsDAO, taskType, udUser, udUser.Temporary );
                }
            }

        }

        public void DeleteUser( UserData udUser)
        {
            using ( TraceLogger.LogEntryExit( 3, "ClientUserDataDAO::SaveUser" ) )
            {
                // The flag is copied before the base delete, and that copy decides whether a job
                // is queued.
                bool bTemporary = udUser.Temporary;
                base.DeleteUser( udUser );
                if (this.ExportChanges || bTemporary)
                {
                    this.m_ClientJobProcessor.CreateUserDataJob(this, this.m_ifMailSettingsDAO, TaskType.Delete, udUser, udUser.Temporary);
                }
            }
        }

        /// <summary>
        /// Same order as SaveUser but with no temporary case: policy jobs follow the export flag
        /// only, and the type is fixed from IDPolicy before the base save.
        /// </summary>
        public void SavePolicy( Policy pPolicy)
        {
            using ( TraceLogger.LogEntryExit( 3, "ClientUserDataDAO::SavePolicy" ) )
            {
                TaskType sqlTaskType = TaskType.Insert;
                if (pPolicy.IDPolicy > 0)
                {
                    sqlTaskType = TaskType.Update;
                }
                base.SavePolicy( pPolicy );

                if (this.ExportChanges)
                {
                    this.m_ClientJobProcessor.CreatePolicyJob(sqlTaskType, pPolicy);
                }
            }
        }

        /// <summary>
        /// The Delete job is queued only after the base delete returns without throwing.
        /// </summary>
        public void DeletePolicy( Policy pPolicy )
        {
            using ( TraceLogger.LogEntryExit( 3, "ClientUserDataDAO::DeletePolicy" ) )
            {
                base.DeletePolicy( pPolicy );
                if (this.ExportChanges)
                {
                    this.m_ClientJobProcessor.CreatePolicyJob(TaskType.Delete, pPolicy);
                }
            }
        }

        /// <summary>
        /// The task type comes from IDEncoreClientGateway before the base save, for example 0 gives
        /// Insert and 3 gives Update.
        /// </summary>
        public void SaveGateway( EncoreClientGateway gateway )
        {
            using ( TraceLogger.LogEntryExit( 3, "ClientUserDataDAO::SaveGateway" ) )
            {
                TaskType taskType = TaskType.Insert;
                if (gateway.IDEncoreClientGateway > 0)
                {
                    taskType = TaskType.Update;
                }
                base.SaveGateway( gateway );

                if (this.ExportChanges)
                {
                    this.m_ClientJobProcessor.CreateGatewayJob(taskType, gateway);
                }
            }
        }

        /// <summary>
        /// A gateway delete is queued only after the base delete succeeds and only when export is
        /// on.
        /// </summary>
        public void DeleteGateway( EncoreClientGateway gateway )
        {
            using ( TraceLogger.LogEntryExit( 3, "ClientUserDataDAO::DeleteGateway" ) )
            {
                base.DeleteGateway( gateway );
                if (this.ExportChanges)
                {
                    this.m_ClientJobProcessor.CreateGatewayJob(TaskType.Delete, gateway);
                }
            }
        }

        /// <summary>
        /// Same order as the other saves: the type comes from the ID, then the base save runs, then
        /// a job is queued if export is on; an exception from the base save stops before any job.
        /// </summary>
        public void SaveOutboundFilter( OutboundFilter ofFilter)
        {
            //
            // Create and Export the Data Changes
            //
            TaskType taskType = TaskType.Insert;
            if (ofFilter.IDOutboundFilter > 0)
            {
                taskType = TaskType.Update;
            }

            base.SaveOutboundFilter(ofFilter);

            if (this.ExportChanges)
            {
                this.m_ClientJobProcessor.CreateOutboundFilterJob(taskType, ofFilter);
            }
        }

        /// <summary>
        /// The filter is removed through the base class first, so a failed delete leaves no queued
        /// job.
        /// </summary>
        public void DeleteOutboundFilter( OutboundFilter ofFilter)
        {
            using ( TraceLogger.LogEntryExit( 3, "ClientUserDataDAO::DeleteOutboundFilter" ) )
            {
                base.DeleteOutboundFilter(ofFilter);
                if (this.ExportChanges)
                {
                    this.m_ClientJobProcessor.CreateOutboundFilterJob(TaskType.Delete, ofFilter);
                }
            }
        }
        #endregion Overrides of UserData DAO
    }
}
