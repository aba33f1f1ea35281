using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Classes;
using EncoreUtils;
using System;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Client singleton class for TariffDAO.
    /// </summary>
    public class ClientCommsTariffDAO : CommsTariffDAO
    {
        #region Protected Data Members

        /// <summary>
        /// Typed as ITariff so callers only see the interface. The first successful GetInstance
        /// call sets it.
        /// </summary>
        private static ITariff cTariffDAO = null;
        protected IMailSettingsDAO m_ifMailSettingsDAO = null;

         #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Implementation of the GetInstance of the Encore Common library.
        /// </summary>
        /// <returns>Singleton class object</returns>
        public static ITariff GetInstance(IMailSettingsDAO ifMailSettings,
            SQLDatabaseBase sqlDatabase, bool createTables)
        {
            TraceLogger.WriteLine(5, "ClientCommsTariffDAO::GetInstance");

            try
            {
                //create instance if first time
                if(cTariffDAO == null)
                {
                    // Arguments on later calls are ignored once the instance exists, so the first
                    // caller's mail settings and database win.
                    cTariffDAO = new ClientCommsTariffDAO(
                        ifMailSettings, sqlDatabase, createTables );
                }
            }
            catch(Exception ex)
            {
                TraceLogger.WriteException("ClientCommsTariffDAO::GetInstance", ex);
                throw ex;
            }

            return cTariffDAO;
        }

        /// <summary>
        /// Only valid after the overload with arguments has run. Otherwise it throws rather than
        /// build an instance without a database.
        /// </summary>
        public static ITariff GetInstance()
        {
            if(cTariffDAO == null)
            {
                throw new Exception("ClientCommsTariffDAO::GetInstance() cTariffDAO not initialised");
            }
            return cTariffDAO;
        }

        private ClientCommsTariffDAO(IMailSettingsDAO ifMailSettings,
            SQLDatabaseBase sqlDatabase, bool createTables)
            : base(sqlDatabase, createTables)
        {
            m_ifMailSettingsDAO = ifMailSettings;
        }

        /// <summary>
        /// Read on every save or delete, so a change to the mail settings takes effect immediately.
        /// With no mail settings, changes are never exported.
        /// </summary>
        private bool ExportChanges
        {
            get
            {
                bool bExportChanges = false;
                if(m_ifMailSettingsDAO != null)
                {
                    bExportChanges = m_ifMailSettingsDAO.GetExportChanges();
                }
                return bExportChanges;
            }
        }



        //Actions to perform when tariff changed.

        /// <summary> 
        /// Method to save or add a tariff. 
        /// </summary>
        /// <param name="tTariff">Encore tariff.</param>
        /// <returns>id of tariff</returns>
        public override int SaveTariff(Tariff tTariff)
        {
            // The task type must be worked out before the base save, because a new tariff with
            // IDTariff 0 may have its ID assigned during the save and would then look like an
            // update.
            TaskType ttTaskType = TaskType.Insert;
            if(tTariff.IDTariff > 0)
            {
                ttTaskType = TaskType.Update;
            }

            //Actually save the tariff.
            int iIDTariff = base.SaveTariff(tTariff);

            //Optionally create job to export tariff
            if(ExportChanges)
            {
                // The job is queued only after the save has returned, so a failed save throws
                // before any export job exists.
                ClientJobProcessor.GetInstance()?.CreateTariffJob(ttTaskType, tTariff);
            }

            return iIDTariff;
        }

        /// <summary> 
        /// Method to delete a tariff. 
        /// </summary>
        /// <param name="idTariff">ID of tariff.</param>

        public override void DeleteTariff(int idTariff)
        {
            // The tariff is loaded before deletion so the export job can carry its data. An
            // unknown ID does nothing at all.
            Tariff tTariff = GetTariffByID(idTariff);
            if(tTariff != null)
            {
                base.DeleteTariff(idTariff);

                //Optionally create job to export tariff
                if(ExportChanges)
                {
                    ClientJobProcessor.GetInstance()?.CreateTariffJob(TaskType.Delete, tTariff);
                }
            }
        }

        #endregion
    }
}
