/*
 * Wraps NamedUserDAO as one shared instance per process, creating the database directory when
 * needed and the tables in the constructor. Its builders follow the same pattern as the other
 * client DAOs: the first call that finds no instance builds it, and later calls return that
 * instance unchanged. It stores mail settings and a job processor but adds no save or delete
 * methods that queue export jobs.
 */
using Ixmeren.TraceLib;
using EncoreUtils;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.DAO
{
    public class ClientNamedUserDAO : NamedUserDAO
    {
        private static ClientNamedUserDAO s_clientNamedUserDAO;

        protected IMailSettingsDAO m_ifMailSettingsDAO;
        private ClientJobProcessor m_ClientJobProcessor;

        /// <summary>
        /// Tables are created after the base constructor has taken the directory and after the mail
        /// settings are stored.
        /// </summary>
        protected ClientNamedUserDAO(IMailSettingsDAO mailSettings, string baseDir)
            : base(baseDir)
        {
            this.m_ifMailSettingsDAO = mailSettings;
            this.CreateTables();
        }

        /// <summary>
        /// Create the singleton Client Named User DAO class
        /// </summary>
        /// <param name="mailSettings"></param>
        /// <returns></returns>
        public static ClientNamedUserDAO GetInstance(IMailSettingsDAO mailSettings)
        {
            try
            {
                #region Get Database Path
                // Only the first call builds the instance; the mailSettings passed on later calls
                // has no effect.
                if (s_clientNamedUserDAO == null)
                {
                    string strDatabasePath = HelperUtils.DataBasePath;
                    if( !System.IO.Directory.Exists( strDatabasePath ) )
                    {
                        System.IO.Directory.CreateDirectory( strDatabasePath );
                    }
                   

                #endregion Get Database Path

                    s_clientNamedUserDAO = new ClientNamedUserDAO(mailSettings, strDatabasePath);

                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException("ClientNamedUserDAO::GetInstance", ex);
                throw ex;
            }
            return s_clientNamedUserDAO;
        }

        /// <summary>
        /// Throws on a null mailSettings before checking for an instance, so even a repeat call
        /// with null fails.
        /// </summary>
        public static ClientNamedUserDAO GetInstance(string databasePath, IMailSettingsDAO mailSettings)
        {
            if (mailSettings == null)
            {
                throw new System.ArgumentNullException("mailSettings");
            }
            try
            {
                if (s_clientNamedUserDAO == null)
                {
                    if (!System.IO.Directory.Exists(databasePath))
                    {
                        System.IO.Directory.CreateDirectory(databasePath);
                    }
                    s_clientNamedUserDAO = new ClientNamedUserDAO(mailSettings, databasePath);
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException("ClientNamedUserDAO::GetInstance2", ex);
                throw ex;
            }
            return s_clientNamedUserDAO;
        }

        /// <summary>
        /// Never builds an instance; it throws until one of the other overloads has run.
        /// </summary>
        public static ClientNamedUserDAO GetInstance()
        {
            if (s_clientNamedUserDAO == null)
            {
                throw new System.Exception("ClientNamedUserDAO not instantiated");
            }
            return s_clientNamedUserDAO;
        }

        public static ClientNamedUserDAO GetInstance( string databaseDir)
        {
            try
            {
                #region Get Database Path
                if (s_clientNamedUserDAO == null)
                {
                    if (!System.IO.Directory.Exists(databaseDir))
                    {
                        System.IO.Directory.CreateDirectory(databaseDir);
                    }
                #endregion Get Database Path

                    // Built with no mail settings, so m_ifMailSettingsDAO stays null for this
                    // instance.
                    s_clientNamedUserDAO = new ClientNamedUserDAO( null, databaseDir);

                }
            }
            catch (System.Exception ex)
            {
                Logger.LogException("ClientNamedUserDAO::GetInstance", ex);
                throw ex;
            }
            return s_clientNamedUserDAO;
        }

        /// <summary>
        /// Disposed before the reference is cleared, so the next builder call creates a new
        /// instance for the directory it is given.
        /// </summary>
        public static void ClearNamedUserDAO()
        {
            if (s_clientNamedUserDAO != null)
            {
                s_clientNamedUserDAO.Dispose();
            }
            s_clientNamedUserDAO = null;
        }

        /// <summary>
        /// Replaces any processor set earlier.
        /// </summary>
        public void SetClientJobProcessor(ClientJobProcessor clientJobProcessor)
        {
            this.m_ClientJobProcessor = clientJobProcessor;
        }

   }
}
