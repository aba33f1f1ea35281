/*
 * Stores mail delivery folders, shared folders attached to them and subscribed IMAP folder names
 * in three SQLite tables, through one process-wide instance obtained from the GetInstance
 * overloads. Each operation opens its own connection, and writes run inside a transaction. The
 * folder and shared folder methods serialize on the inherited lock object. Failures are logged
 * and, in all readers but one, rethrown. Committed shared folder changes are broadcast
 * asynchronously to OnSharedFolderEvent subscribers, and the shared list is read only when the
 * licence from the mail settings DAO allows it. The class also keeps a repository scan state that
 * callers set and query, and it turns start and completion requests into asynchronous events.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.ServiceModel;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.Interfaces;
using LumiSoft.Net.IMAP;
using LumiSoft.Net.IMAP.Client;
using EncoreUtils;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Implements both the local DAO interface and the WCF contract on one object, so the same
    /// methods serve in-process callers and the service wrapper; the contract's subscription calls
    /// are refused here with NotSupportedException.
    /// </summary>
    public class MailDeliveryFolderDAO : BaseDataDAO, IMailDeliveryFolderDAO, IMailDeliveryFolderWCF
    {
        /// <summary>
        /// The one shared instance. It stays null until a GetInstance overload that takes arguments
        /// builds it, and ClearMailDeliveryFolderDAO resets it so the next such call builds a fresh
        /// one.
        /// </summary>
        private static MailDeliveryFolderDAO cMailDeliveryFolderDAO = null;
        /// <summary>
        /// Supplies the licence that GetSharedFolders checks; the GetInstance overload that takes
        /// only a directory leaves it null.
        /// </summary>
        protected IMailSettingsDAO m_MailSettingsDAO;
        /// <summary>
        /// Repository scan state, starting at Pending. It changes only through
        /// SetMailboxRepositoryScanState, never as a side effect of the start or complete requests.
        /// </summary>
        MailboxRepositoryScanStatesEnum _scanState = MailboxRepositoryScanStatesEnum.Pending;

        /// <summary>
        /// Private so that instances come only from GetInstance; the base class receives the
        /// directory that holds the database file.
        /// </summary>
        private MailDeliveryFolderDAO(string baseDir, IMailSettingsDAO mailSettingsDAO)
            : base(baseDir)
        {
            m_MailSettingsDAO = mailSettingsDAO;
        }

        /// <summary>
        /// Subscribing is a service matter: the WCF wrapper keeps the subscribers.
        /// </summary>
        public bool Subscribe()
        {
            throw new NotSupportedException();
        }

        public bool Unsubscribe()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the existing instance without creating one, so it must follow one of the
        /// overloads that take arguments; before that it throws.
        /// </summary>
        public static MailDeliveryFolderDAO GetInstance()
        {
			if (cMailDeliveryFolderDAO == null)
			{
				throw new Exception("cMailDeliveryFolderDAO not instantiated");
			}
            return cMailDeliveryFolderDAO;
        }

		/// <summary>
		/// On first call, builds the instance in the directory from HelperUtils.DataBasePath and
		/// creates that directory if it is absent; once built, later calls return it unchanged and
		/// ignore the argument passed.
		/// </summary>
		public static MailDeliveryFolderDAO GetInstance(IMailSettingsDAO mailSettingsDAO)
		{
			try
			{
				if (cMailDeliveryFolderDAO == null)
				{
					string baseDir = HelperUtils.DataBasePath;
					if (!System.IO.Directory.Exists(baseDir)) System.IO.Directory.CreateDirectory(baseDir);
					cMailDeliveryFolderDAO = new MailDeliveryFolderDAO(baseDir, mailSettingsDAO);
					// Runs the schema setup once, right after construction, so the tables and the
					// added IDNamedUser columns exist before any query.
					cMailDeliveryFolderDAO.CreateTables();
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::GetInstance1", Ex);
				throw Ex;
			}
			return cMailDeliveryFolderDAO;
		}

        /// <summary>
        /// Lazy creation with a directory chosen by the caller and no settings DAO; if an instance
        /// already exists, it is returned and the directory is ignored.
        /// </summary>
        public static MailDeliveryFolderDAO GetInstance(string baseDir)
        {
			try
			{
				if (cMailDeliveryFolderDAO == null)
				{
					cMailDeliveryFolderDAO = new MailDeliveryFolderDAO(baseDir, null);
					cMailDeliveryFolderDAO.CreateTables();
				}
			}
			catch (Exception Ex) 
            {
				TraceLogger.WriteException("MailDeliveryFolderDAO::GetInstance2", Ex);
				throw Ex;
            }
            return cMailDeliveryFolderDAO;
        }

		/// <summary>
		/// Lazy creation with both a directory chosen by the caller and a settings DAO; as with the
		/// other overloads, an existing instance wins and both arguments are then ignored.
		/// </summary>
		public static MailDeliveryFolderDAO GetInstance(string baseDir, IMailSettingsDAO mailSettingsDAO)
		{
			try
			{
				if (cMailDeliveryFolderDAO == null)
				{
					cMailDeliveryFolderDAO = new MailDeliveryFolderDAO(baseDir, mailSettingsDAO);
					cMailDeliveryFolderDAO.CreateTables();
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::GetInstance2", Ex);
				throw Ex;
			}
			return cMailDeliveryFolderDAO;
		}
		
		/// <summary>
		/// Disposes the current instance, if any, and clears the static reference. A following
		/// GetInstance call with arguments then creates and sets up a new instance, while the
		/// parameterless GetInstance throws until that happens.
		/// </summary>
		public static void ClearMailDeliveryFolderDAO()
        {
            if (cMailDeliveryFolderDAO != null)
            {
                cMailDeliveryFolderDAO.Dispose();
            }
            cMailDeliveryFolderDAO = null;
        }

        /// <summary>
        /// Recomputed on every read: each access runs GetSharedFolders, with its licence check and
        /// database query, rather than returning a cached list.
        /// </summary>
        public MailDeliverySharedFolderList SharedFolderList
        {
            get
            {
                return this.GetSharedFolders();
            }
        }

        /// <summary>
        /// Raised through OnSharedFolder after a shared folder insert, update or delete has
        /// committed.
        /// </summary>
        public event MailDeliverySharedFolderEventHandler OnSharedFolderEvent;

        /// <summary>
        /// Returns every folder row for one user, sorted by name without regard to case, so
        /// 'archive', 'Inbox' and 'Sent' come back in that order; an unknown user gives an empty
        /// list.
        /// </summary>
        public MailDeliveryFolderList GetUserFolders(int IDUserData)
        {
            MailDeliveryFolderList mailFolders = new MailDeliveryFolderList();
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
						{
							sqliteCmd.CommandText = "SELECT * FROM tblMailDeliveryFolder " +
								"WHERE IDUserData=@IDUserData " +
								"ORDER BY FolderName COLLATE NOCASE;";
							sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", IDUserData));
							DataTable dataTable = new DataTable();
							// The adapter is handed a connection that was never opened; Fill opens
							// it for the query and closes it again, which is why the readers make
							// no Open call.
							using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sqliteCmd))
							{
								dataAdapter.Fill(dataTable);
							}
							foreach (DataRow dr in dataTable.Rows)
							{
								MailDeliveryFolder mailFolder = new MailDeliveryFolder(dr);
								mailFolders.Add(mailFolder);
							}
						}
					}
				}
			}
	        catch (Exception Ex)
            {
				TraceLogger.WriteException("MailDeliveryFolderDAO::GetUserFolders", Ex);
		        throw Ex;
            }
            return mailFolders;
        }

		/// <summary>
		/// Same as GetUserFolders but keyed by IDNamedUser and with no ORDER BY, so the folders
		/// come back in whatever order SQLite yields.
		/// </summary>
		public MailDeliveryFolderList GetNamedUserFolders(int idNamedUser)
		{
			MailDeliveryFolderList mailFolders = new MailDeliveryFolderList();
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
						{
							sqliteCmd.CommandText = "SELECT * FROM tblMailDeliveryFolder " +
													"WHERE IDNamedUser=@IDNamedUser;";
							sqliteCmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", idNamedUser));

							DataTable dataTable = new DataTable();
							using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sqliteCmd))
							{
								dataAdapter.Fill(dataTable);
							}
							foreach (DataRow dr in dataTable.Rows)
							{
								MailDeliveryFolder mailFolder = new MailDeliveryFolder(dr);
								mailFolders.Add(mailFolder);
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				Logger.LogException("MailDeliveryFolderDAO::GetNamedUserFolders", Ex);
				throw Ex;
			}
			return mailFolders;
		}

		/// <summary>
		/// Looks up one folder by its primary key and returns null when no row matches, so callers
		/// must check the result.
		/// </summary>
		public MailDeliveryFolder GetUserFolderByID(int IDFolder)
        {
            MailDeliveryFolder mailFolder = null;
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
						{
							sqliteCmd.CommandText = "SELECT * FROM tblMailDeliveryFolder WHERE IDFolder=@IDFolder;";
							sqliteCmd.Parameters.Add(new SQLiteParameter("@IDFolder", IDFolder));
							DataTable dataTable = new DataTable();
							using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sqliteCmd))
							{
								dataAdapter.Fill(dataTable);
							}
							if (dataTable.Rows.Count > 0)
							{
								mailFolder = new MailDeliveryFolder(dataTable.Rows[0]);
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::GetUserFolderByID", Ex);
				throw Ex;
			}
			return mailFolder;
        }

        /// <summary>
        /// Inserts a folder inside a transaction. An IDFolder of 0 lets SQLite assign the key; any
        /// other value is written as the key, and a value already in use makes the insert fail,
        /// roll back and rethrow.
        /// </summary>
        public void CreateUserFolder(MailDeliveryFolder mailDeliveryFolder)
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						// BeginTransaction needs an open connection, so the writers open it
						// explicitly, unlike the readers that rely on the adapter.
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									if (mailDeliveryFolder.IDFolder == 0)
									{
										sqliteCmd.CommandText = "INSERT INTO tblMailDeliveryFolder " +
                                            "(IDUserData, IDNamedUser, FolderName) " +
											"VALUES (@IDUserData, @IDNamedUser, @FolderName);";
										sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", mailDeliveryFolder.IDUserData));
										sqliteCmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", mailDeliveryFolder.IDNamedUser));
										sqliteCmd.Parameters.Add(new SQLiteParameter("@FolderName", mailDeliveryFolder.FolderName));
									}
									else
									{
										sqliteCmd.CommandText = "INSERT INTO tblMailDeliveryFolder " +
                                            "(IDFolder, IDUserData, IDNamedUser, FolderName) " +
											"VALUES (@IDFolder, @IDUserData, @IDNamedUser, @FolderName);";
										sqliteCmd.Parameters.Add(new SQLiteParameter("@IDFolder", mailDeliveryFolder.IDFolder));
										sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", mailDeliveryFolder.IDUserData));
										sqliteCmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", mailDeliveryFolder.IDNamedUser));
										sqliteCmd.Parameters.Add(new SQLiteParameter("@FolderName", mailDeliveryFolder.FolderName));
									}

									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
									// For an assigned key, the new ID is read back through the
									// same connection and stored on the passed object. For
									// example, a folder passed in with IDFolder 0 comes back
									// holding the key just given, such as 12.
									if (mailDeliveryFolder.IDFolder == 0)
									{
										mailDeliveryFolder.IDFolder = GetLastInsertID(sqliteCon);
									}
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								// The rollback undoes the insert, and the outer handler then logs
								// the same exception a second time before it reaches the caller.
								dbTran.Rollback();
                                Logger.LogException("MailDeliveryFolderDAO::CreateUserFolder_1", Ex);
								throw Ex;
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
                Logger.LogException("MailDeliveryFolderDAO::CreateUserFolder_2", Ex);
				throw Ex;
			}
        }

        /// <summary>
        /// Deletes one folder row by IDFolder only; shared folders and subscriptions pointing at it
        /// are not touched here, unlike in DeleteAllFolders.
        /// </summary>
        public void DeleteUserFolder(MailDeliveryFolder mailDeliveryFolder)
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "DELETE FROM tblMailDeliveryFolder WHERE IDFolder=@IDFolder;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDFolder", mailDeliveryFolder.IDFolder));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								dbTran.Rollback();
				                TraceLogger.WriteException("MailDeliveryFolderDAO::DeleteUserFolder_1", Ex);
								throw Ex;
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::DeleteUserFolder_2", Ex);
				throw Ex;
			}
        }

        public void UpdateUserFolder(MailDeliveryFolder mailDeliveryFolder)
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									// Only IDUserData and FolderName are rewritten, so IDNamedUser
									// keeps its stored value; an ID with no row changes nothing
									// and raises no error.
									sqliteCmd.CommandText = "UPDATE tblMailDeliveryFolder " +
										"SET IDUserData=@IDUserData,FolderName=@FolderName " +
										"WHERE IDFolder=@IDFolder;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", mailDeliveryFolder.IDUserData));
									sqliteCmd.Parameters.Add(new SQLiteParameter("@FolderName", mailDeliveryFolder.FolderName));
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDFolder", mailDeliveryFolder.IDFolder));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								dbTran.Rollback();
				                TraceLogger.WriteException("MailDeliveryFolderDAO::UpdateUserFolder_1", Ex);
								throw Ex;
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::UpdateUserFolder_2", Ex);
				throw Ex;
			}
        }

        /// <summary>
        /// Returns an empty list when the licence does not enable shared folders. The licence is
        /// read before the try, so a failure there is not logged by this method's handler.
        /// </summary>
        public MailDeliverySharedFolderList GetSharedFolders()
        {
            MailDeliverySharedFolderList mailSharedFolderList = new MailDeliverySharedFolderList();
            GTLicence gtLicence = this.m_MailSettingsDAO.GetLicence();
			try 
			{
				if (gtLicence.SharedFolders == true)
				{
					lock (mSynchObj)
					{
						using (SQLiteConnection sqliteCon = GetSQLiteConnection())
						{
							using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
							{
                                // The inner join copies the owning folder's IDUserData onto each
                                // shared folder; a shared row whose IDFolder has no folder row is
                                // left out of the result.
                                sqliteCmd.CommandText = "SELECT tblMailDeliverySharedFolder.*,tblMailDeliveryFolder.IDUserData FROM tblMailDeliverySharedFolder INNER JOIN tblMailDeliveryFolder ON tblMailDeliverySharedFolder.IDFolder = tblMailDeliveryFolder.IDFolder;";
								DataTable dataTable = new DataTable();
								using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sqliteCmd))
								{
									dataAdapter.Fill(dataTable);
								}
								foreach (DataRow dr in dataTable.Rows)
								{
									MailDeliverySharedFolder mailSharedFolder = new MailDeliverySharedFolder(dr);
									mailSharedFolderList.Add(mailSharedFolder);
								}
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
		        TraceLogger.WriteException("MailDeliveryFolderDAO::GetSharedFolders", Ex);
				throw Ex;
			}
            return mailSharedFolderList;
        }

        /// <summary>
        /// Inserts a shared folder, following the same rule as CreateUserFolder for a zero or
        /// preset IDSharedFolder. SharedFolderName is UNIQUE in the schema, so reusing a name
        /// fails, rolls back and rethrows.
        /// </summary>
        public void CreateSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder)
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									if (mailDeliverySharedFolder.IDSharedFolder == 0)
									{
										sqliteCmd.CommandText = "INSERT INTO tblMailDeliverySharedFolder" +
											"(IDFolder, SharedFolderName) " +
											"VALUES(@IDFolder,@SharedFolderName);";
										sqliteCmd.Parameters.Add(new SQLiteParameter("@IDFolder", mailDeliverySharedFolder.IDFolder));
										sqliteCmd.Parameters.Add(new SQLiteParameter("@SharedFolderName", mailDeliverySharedFolder.SharedFolderName));
									}
									else
									{
										sqliteCmd.CommandText = "INSERT INTO tblMailDeliverySharedFolder" +
											"(IDSharedFolder,IDFolder, SharedFolderName) " +
											"VALUES(@IDSharedFolder,@IDFolder,@SharedFolderName);";
										sqliteCmd.Parameters.Add(new SQLiteParameter("@IDSharedFolder", mailDeliverySharedFolder.IDSharedFolder));
										sqliteCmd.Parameters.Add(new SQLiteParameter("@IDFolder", mailDeliverySharedFolder.IDFolder));
										sqliteCmd.Parameters.Add(new SQLiteParameter("@SharedFolderName", mailDeliverySharedFolder.SharedFolderName));
									}
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
									if (mailDeliverySharedFolder.IDSharedFolder == 0)
									{
										mailDeliverySharedFolder.IDSharedFolder = GetLastInsertID(sqliteCon);
									}
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								dbTran.Rollback();
				                TraceLogger.WriteException("MailDeliveryFolderDAO::CreateSharedFolder_1", Ex);
								throw Ex;
							}
						}
					}
					// Reached only after a successful commit, because every failure path rethrows
					// first; listeners therefore see the insert with its assigned IDSharedFolder.
					// It runs while the lock is still held.
					OnSharedFolder(EventTypeEnum.Insert, mailDeliverySharedFolder);
				}
			}
			catch (Exception Ex)
			{
		        TraceLogger.WriteException("MailDeliveryFolderDAO::CreateSharedFolder_2", Ex);
				throw Ex;
			}
        }

        public void DeleteSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder)
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "DELETE FROM tblMailDeliverySharedFolder WHERE IDSharedFolder=@IDSharedFolder;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDSharedFolder", mailDeliverySharedFolder.IDSharedFolder));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								dbTran.Rollback();
				                TraceLogger.WriteException("MailDeliveryFolderDAO::DeleteSharedFolder_1", Ex);
								throw Ex;
							}
						}
					}
					// The delete event is sent after commit whether or not a row with that
					// IDSharedFolder existed, because the affected row count is not checked.
					OnSharedFolder(EventTypeEnum.Delete, mailDeliverySharedFolder);
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::DeleteSharedFolder_2", Ex);
				throw Ex;
			}
        }

        /// <summary>
        /// Rewrites the owning folder and the name of one shared folder. The UNIQUE name rule
        /// applies here too, and the update event follows the commit.
        /// </summary>
        public void UpdateSharedFolder(MailDeliverySharedFolder mailDeliverySharedFolder)
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "UPDATE tblMailDeliverySharedFolder " +
										"SET IDFolder=@IDFolder, SharedFolderName=@SharedFolderName " +
										"WHERE IDSharedFolder=@IDSharedFolder;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDSharedFolder", mailDeliverySharedFolder.IDSharedFolder));
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDFolder", mailDeliverySharedFolder.IDFolder));
									sqliteCmd.Parameters.Add(new SQLiteParameter("@SharedFolderName", mailDeliverySharedFolder.SharedFolderName));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								dbTran.Rollback();
				                TraceLogger.WriteException("MailDeliveryFolderDAO::UpdateSharedFolder_1", Ex);
								throw Ex;
							}
						}
					}
					OnSharedFolder(EventTypeEnum.Update, mailDeliverySharedFolder);
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::UpdateSharedFolder_2", Ex);
				throw Ex;
			}
        }

        /// <summary>
        /// Removes everything one user owns in a single transaction: first subscriptions, then the
        /// shared folders of that user's folders, then the folders themselves. A failure in any
        /// step rolls back all three.
        /// </summary>
        public void DeleteAllFolders(int idUser)
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "DELETE FROM tblSubscribedImapFolders WHERE IDUserData=@IDUserData;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", idUser));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}

								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
                                    // Must run before the folder delete below. The subquery finds
                                    // the user's folder IDs in tblMailDeliveryFolder, and once
                                    // those rows are gone it would match nothing and leave the
                                    // shared rows behind. No shared folder events are raised for
                                    // rows removed here.
                                    sqliteCmd.CommandText = "DELETE FROM tblMailDeliverySharedFolder WHERE IDFolder IN (SELECT IDFolder FROM tblMailDeliveryFolder WHERE IDUserData=@IDUserData);";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", idUser));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
                                    sqliteCmd.CommandText = "DELETE FROM tblMailDeliveryFolder WHERE IDUserData=@IDUserData;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", idUser));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								dbTran.Rollback();
				                TraceLogger.WriteException("MailDeliveryFolderDAO::DeleteAllFolders_1", Ex);
								throw Ex;
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::DeleteAllFolders_2", Ex);
				throw Ex;
			}
        }

        /// <summary>
        /// Same three-step cascade as DeleteAllFolders, keyed by IDNamedUser instead of IDUserData,
        /// with the same ordering requirement.
        /// </summary>
        public void DeleteAllNamedUserFolders(int idNamedUser)
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "DELETE FROM tblSubscribedImapFolders WHERE IDNamedUser=@IDNamedUser;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", idNamedUser));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}

								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "DELETE FROM tblMailDeliverySharedFolder WHERE IDFolder IN (SELECT IDFolder FROM tblMailDeliveryFolder WHERE IDNamedUser=@IDNamedUser);";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", idNamedUser));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "DELETE FROM tblMailDeliveryFolder WHERE IDNamedUser=@IDNamedUser;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", idNamedUser));
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								// The rollback is logged and the error rethrown, so the caller
								// can tell whether the cleanup succeeded.
								dbTran.Rollback();
								Logger.LogException("MailDeliveryFolderDAO::DeleteAllNamedUserFolders_1", Ex);
								throw Ex;
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				Logger.LogException("MailDeliveryFolderDAO::DeleteAllNamedUserFolders_2", Ex);
				throw Ex;
			}
        }

        /// <summary>
        /// Returns one user's subscriptions oldest first by IDSubscribedFolder; an unknown user
        /// gives an empty list.
        /// </summary>
        public List<SubscribedImapFolder> GetSubscribedImapFolders(int idUser)
        {
            List<SubscribedImapFolder> imapFolderList = new List<SubscribedImapFolder>();
			try
			{
				using (SQLiteConnection sqliteCon = GetSQLiteConnection())
				{
					using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
					{
						sqliteCmd.CommandText = "SELECT * FROM tblSubscribedImapFolders " +
										"WHERE (IDUserData=@IDUserData) " +
										"ORDER BY IDSubscribedFolder ASC;";
						sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", idUser));
						DataTable dataTable = new DataTable();
						using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sqliteCmd))
						{
							dataAdapter.Fill(dataTable);
						}
						foreach (DataRow dr in dataTable.Rows)
						{
							SubscribedImapFolder imapFolder = new SubscribedImapFolder(dr);
							imapFolderList.Add(imapFolder);
						}
					}
				}
			}
			catch (Exception Ex)
			{
				Logger.LogException("MailDeliveryFolderDAO::GetSubscribedImapFolders", Ex);
				throw Ex;
			}
            return imapFolderList;
        }

        /// <summary>
        /// Named-user variant of GetSubscribedImapFolders, returning rows in the same ascending ID
        /// order.
        /// </summary>
        public List<SubscribedImapFolder> GetNamedUserSubscribedImapFolders(int idNamedUser)
        {
            List<SubscribedImapFolder> imapFolderList = new List<SubscribedImapFolder>();
			try
			{
				using (SQLiteConnection sqliteCon = GetSQLiteConnection())
				{
					using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
					{
						sqliteCmd.CommandText = "SELECT * FROM tblSubscribedImapFolders " +
										"WHERE (IDNamedUser=@IDNamedUser) " +
										"ORDER BY IDSubscribedFolder ASC;";
						sqliteCmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", idNamedUser));
						DataTable dataTable = new DataTable();
						using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sqliteCmd))
						{
							dataAdapter.Fill(dataTable);
						}
						foreach (DataRow dr in dataTable.Rows)
						{
							SubscribedImapFolder imapFolder = new SubscribedImapFolder(dr);
							imapFolderList.Add(imapFolder);
						}
					}
				}
			}
			catch (Exception Ex)
			{
				// Here the exception is logged but not rethrown, so on a failure the caller
				// receives whatever rows were added before it, possibly none, instead of an
				// exception.
				Logger.LogException("MailDeliveryFolderDAO::GetNamedUserSubscribedImapFolders", Ex);
			}
			return imapFolderList;
        }

		/// <summary>
		/// Returns the subscriptions of all users through the out parameter, which is set to an
		/// empty list before the query so it is assigned even on the error path.
		/// </summary>
		public void GetAllSubscribedImapFolders(out List<SubscribedImapFolder> imapFolderList)
        {
            imapFolderList = new List<SubscribedImapFolder>();
			try
			{
				using (SQLiteConnection sqliteCon = GetSQLiteConnection())
				{
					using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
					{
						sqliteCmd.CommandText = "SELECT * FROM tblSubscribedImapFolders ORDER BY IDSubscribedFolder ASC;";
						DataTable dataTable = new DataTable();
						using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sqliteCmd))
						{
							dataAdapter.Fill(dataTable);
						}
						foreach (DataRow dr in dataTable.Rows)
						{
							SubscribedImapFolder imapFolder = new SubscribedImapFolder(dr);
							imapFolderList.Add(imapFolder);
						}
					}
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::GetAllSubscribedImapFolders", Ex);
				throw Ex;
			}
        }

        /// <summary>
        /// Maps a user's folder name to its IDSubscribedFolder. The name comparison is SQLite's
        /// default exact, case-sensitive match. With duplicate rows the lowest ID wins, and when
        /// nothing matches it throws after logging.
        /// </summary>
        public int GetSubscribedImapFolderUIDFromDB(UserData userData, string folderName)
        {
            int folderUID = 0;
			try
            {
				using (SQLiteConnection sqliteCon = GetSQLiteConnection())
                {
					using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
                    {
						sqliteCmd.CommandText = "SELECT * FROM tblSubscribedImapFolders " +
										"WHERE (FolderName=@folderName) " +
                                        "AND (IDUserData=@IDUserData) " +
										"ORDER BY IDSubscribedFolder ASC;";
                        sqliteCmd.Parameters.Add(new SQLiteParameter("@folderName", folderName));
                        sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", userData.IDUserData));
                        DataTable dataTable = new DataTable();
						using (SQLiteDataAdapter dataAdapter = new SQLiteDataAdapter(sqliteCmd))
                        {
                            dataAdapter.Fill(dataTable);
                        }
                        if (dataTable.Rows.Count > 0)
                        {
                            SubscribedImapFolder imapFolder = new SubscribedImapFolder(dataTable.Rows[0]);
                            folderUID = imapFolder.IDSubscribedFolder;
                        }
                        else
                        {
							throw new Exception("Could not Get UID for Folder[" + folderName + "]");
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
				Logger.LogException("MailDeliveryFolderDAO::GetSubscribedImapFolderUIDFromDB", Ex);
				throw Ex;
            }
            return folderUID;
        }

        /// <summary>
        /// Subscribes a folder for a user with no named user, storing 0, the same value the schema
        /// default gives older rows.
        /// </summary>
        public void AddImapFolderSubscription(int idUser, string subscribedFolderName)
        {
            AddImapFolderSubscription(idUser, subscribedFolderName, 0);
        }

        /// <summary>
        /// Inserts a subscription row in its own transaction. Nothing in the table stops the same
        /// user and folder name from being added twice, and GetSubscribedImapFolderUIDFromDB then
        /// returns the earlier row.
        /// </summary>
        public void AddImapFolderSubscription(int idUser, string subscribedFolderName, int idNamedUser)
        {
            try
            {
				using (SQLiteConnection sqliteCon = GetSQLiteConnection())
                {
					sqliteCon.Open();
					using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
                    {
                        try
                        {
							using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
                            {
								sqliteCmd.CommandText = "INSERT INTO tblSubscribedImapFolders" +
                                                        "(IDUserData, IDNamedUser, FolderName) " +
                                                        "values(@IDUserData, @IDNamedUser, @folderName);";
                                sqliteCmd.Parameters.Add(new SQLiteParameter("@IDUserData", idUser));
                                sqliteCmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", idNamedUser));
                                sqliteCmd.Parameters.Add(new SQLiteParameter("@folderName", subscribedFolderName));

                                sqliteCmd.ExecuteNonQuery();
                            }
                            dbTran.Commit();
                        }
                        catch (Exception Ex)
                        {
                            dbTran.Rollback();
							Logger.LogException("MailDeliveryFolderDAO::AddImapFolderSubscription_1", Ex);
                            throw Ex;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
				Logger.LogException("MailDeliveryFolderDAO::AddImapFolderSubscription_2", Ex);
                throw Ex;
            }
        }
		
        /// <summary>
        /// Renames one subscription in place, keyed by the IDSubscribedFolder of the passed object.
        /// Its user and named-user columns are unchanged, so the row keeps its ID and its position
        /// in the ordering.
        /// </summary>
        public void UpdateImapFolderSubscription(SubscribedImapFolder oldSubscribedFolder, string newSubscribedFolderName)
        {
			try
			{
				using (SQLiteConnection sqliteCon = GetSQLiteConnection())
				{
					sqliteCon.Open();
					using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
					{
						try
						{
							using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
							{
								{
									sqliteCmd.CommandText = "UPDATE tblSubscribedImapFolders " +
										"SET FolderName=@FolderName " +
										"WHERE IDSubscribedFolder=@ID;";
									sqliteCmd.Parameters.Add(new SQLiteParameter("@FolderName", newSubscribedFolderName));
									sqliteCmd.Parameters.Add(new SQLiteParameter("@ID", oldSubscribedFolder.IDSubscribedFolder));
									sqliteCmd.ExecuteNonQuery();
								}
							}
							dbTran.Commit();
						}
						catch (Exception Ex)
						{
							dbTran.Rollback();
							Logger.LogException("UpdateImapFolderSubscription_1", Ex);
							throw Ex;
						}
					}
				}
			}
			catch (Exception Ex)
			{
				Logger.LogException("UpdateImapFolderSubscription_2", Ex);
				throw Ex;
			}
		}

        /// <summary>
        /// Removes one subscription by IDSubscribedFolder; only the ID of the passed object is
        /// used.
        /// </summary>
        public void RemoveImapFolderSubscription(SubscribedImapFolder imapFolderToUnsuscribe)
        {
            try
            {
				using (SQLiteConnection sqliteCon = GetSQLiteConnection())
                {
					sqliteCon.Open();
					using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
                    {
                        try
                        {
							using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
                            {
								sqliteCmd.CommandText = "DELETE FROM tblSubscribedImapFolders WHERE IDSubscribedFolder=@ID;";
								sqliteCmd.Parameters.Add(new SQLiteParameter("@ID", imapFolderToUnsuscribe.IDSubscribedFolder));
                                sqliteCmd.ExecuteNonQuery();
                            }
                            dbTran.Commit();
                        }
                        catch (Exception Ex)
                        {
                            dbTran.Rollback();
							TraceLogger.WriteException("MailDeliveryFolderDAO::RemoveImapFolderSubscription_1", Ex);
                            throw Ex;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
				TraceLogger.WriteException("MailDeliveryFolderDAO::RemoveImapFolderSubscription_2", Ex);

                throw Ex;
            }
        }

        #region implementation of BaseDataDAO

		/// <summary>
		/// We cannot use  "CREATE TABLE IF NOT EXISTS" for alter table, need to check if columns exist and DB table structure in
		/// sqlite database created by diff tools will not be checked.  "CREATE TABLE IF NOT EXISTS" will check database setup by diff tools!!
		/// </summary>
        protected override List<string> GetCreateSQL()
        {
            // The list is built before any of it runs, so the ALTER commands come after the CREATE
            // commands, and each ALTER is added only when the table's definition text lacks the
            // column.
            List<string> sqlCommands = new List<string>();
			sqlCommands.Add("CREATE TABLE IF NOT EXISTS tblMailDeliveryFolder(" +
									"IDFolder INTEGER PRIMARY KEY, " +
									"IDUserData INTEGER NOT NULL, " +
									"FolderName TEXT NOT NULL);");

			sqlCommands.Add("CREATE TABLE IF NOT EXISTS tblMailDeliverySharedFolder(" +
						"IDSharedFolder INTEGER PRIMARY KEY, " +
						"IDFolder INTEGER NOT NULL, " +
						"SharedFolderName TEXT UNIQUE NOT NULL);");

			sqlCommands.Add("CREATE TABLE IF NOT EXISTS tblSubscribedImapFolders(" +
						"IDSubscribedFolder INTEGER PRIMARY KEY, " +
						"IDUserData INTEGER NOT NULL, " +
						"FolderName TEXT NOT NULL );");

            // Named Users
            if (GetTableCreateSQL("tblMailDeliveryFolder").IndexOf("IDNamedUser INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                // The test is a case-insensitive search for the text 'IDNamedUser INTEGER' with
                // one space between the words. Existing rows receive 0 from the DEFAULT, which
                // matches what the two-argument AddImapFolderSubscription writes.
                sqlCommands.Add("ALTER TABLE tblMailDeliveryFolder ADD COLUMN IDNamedUser INTEGER DEFAULT 0 NOT NULL;");
            }

            if (GetTableCreateSQL("tblMailDeliverySharedFolder").IndexOf("IDNamedUser INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                sqlCommands.Add("ALTER TABLE tblMailDeliverySharedFolder ADD COLUMN IDNamedUser INTEGER DEFAULT 0 NOT NULL;");
            }

            if (GetTableCreateSQL("tblSubscribedImapFolders").IndexOf("IDNamedUser INTEGER", StringComparison.OrdinalIgnoreCase) == -1)
            {
                sqlCommands.Add("ALTER TABLE tblSubscribedImapFolders ADD COLUMN IDNamedUser INTEGER DEFAULT 0 NOT NULL;");
            }

            return sqlCommands;
        }

        /// <summary>
        /// Names the database file for the base class; all three tables of this class are created
        /// in it.
        /// </summary>
        protected override string GetDatabaseFile()
        {
            return "SystemData.db";
        }

        /// <summary>
        /// Deletes all contents of table tblMailDeliverySharedFolder.
        /// </summary>
        private void ClearMailSharedFolderDeliveryDataTable()
        {
			// Empties the shared folder table in one transaction under the lock, without raising
			// OnSharedFolderEvent for the removed rows.
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "DELETE FROM tblMailDeliverySharedFolder;";
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								dbTran.Rollback();
				                TraceLogger.WriteException("MailDeliveryFolderDAO::ClearMailSharedFolderDeliveryDataTable_1", Ex);
								throw Ex;
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::ClearMailSharedFolderDeliveryDataTable_2", Ex);
				throw Ex;
			}
        }

        /// <summary>
        /// Deletes every row of tblMailDeliveryFolder and leaves shared folder and subscription
        /// rows in place, so the shared rows lose their join partner and drop out of
        /// GetSharedFolders.
        /// </summary>
        private void ClearMailFolderDeliveryDataTable()
        {
			try
			{
				lock (mSynchObj)
				{
					using (SQLiteConnection sqliteCon = GetSQLiteConnection())
					{
						sqliteCon.Open();
						using (SQLiteTransaction dbTran = sqliteCon.BeginTransaction())
						{
							try
							{
								using (SQLiteCommand sqliteCmd = sqliteCon.CreateCommand())
								{
									sqliteCmd.CommandText = "DELETE FROM tblMailDeliveryFolder;";
									sqliteCmd.Prepare();
									sqliteCmd.ExecuteNonQuery();
								}
								dbTran.Commit();
							}
							catch (Exception Ex)
							{
								dbTran.Rollback();
				                TraceLogger.WriteException("MailDeliveryFolderDAO::ClearMailFolderDeliveryDataTable_1", Ex);
								throw Ex;
							}
						}
					}
				}
			}
			catch (Exception Ex)
			{
				TraceLogger.WriteException("MailDeliveryFolderDAO::ClearMailFolderDeliveryDataTable_2", Ex);
				throw Ex;
			}
        }
        #endregion implementation of BaseDataDAO

        #region event broadcasters

        /// <summary>
        /// Sends one event to each subscriber; nothing happens when the event has no subscribers.
        /// </summary>
        public void OnSharedFolder(EventTypeEnum eventType, MailDeliverySharedFolder sharedFolder)
        {
            if (OnSharedFolderEvent != null)
            {
                // Handlers are taken from the invocation list and started one by one, so each runs
                // on its own asynchronous call and a slow handler does not delay the writer or the
                // other handlers.
                Delegate[] e = OnSharedFolderEvent.GetInvocationList();
                foreach (MailDeliverySharedFolderEventHandler handler in e)
                {
                    // A new event args object is made for each handler, each carrying the same
                    // event type and the same shared folder reference.
                    handler.BeginInvoke(this, new MailDeliverySharedFolderEventArgs(eventType, sharedFolder), null, null);
                }
            }
        }

          #endregion event broadcasters

		#region Repository scan
		
		/// <summary>
		/// Listeners to scan state changes and to scan completion; both are raised asynchronously,
		/// handler by handler.
		/// </summary>
		public event MailboxRepositoryScanEventHandler OnMailboxRepositoryScanEvent;
		public event MailboxRepositoryScanCompleteEventHandler OnMailboxRepositoryScanCompleteEvent;


		/// <summary>
		/// Fans out the given scan state to the scan listeners in the same way as OnSharedFolder;
		/// the stored _scanState is not changed.
		/// </summary>
		public void OnMailboxRepositoryScan(MailboxRepositoryScanStatesEnum scanState)
		{
			if (OnMailboxRepositoryScanEvent != null)
			{
                Delegate[] e = OnMailboxRepositoryScanEvent.GetInvocationList();
				foreach (MailboxRepositoryScanEventHandler handler in e)
				{
					handler.BeginInvoke(this, new MailboxRepositoryScanEventArgs(scanState), null, null);
				}
			}
		}

		public void OnMailboxRepositoryScanComplete()
		{
			if (OnMailboxRepositoryScanCompleteEvent != null)
			{
                Delegate[] e = OnMailboxRepositoryScanCompleteEvent.GetInvocationList();
				foreach (MailboxRepositoryScanCompleteEventHandler handler in e)
				{
					// Completion handlers receive null as their event arguments, so they must not
					// read anything from them.
					handler.BeginInvoke(this, null, null, null); 
				}
			}
		}
		
		/// <summary>
		/// Only a Pending state starts a scan: listeners get Initiating and the method returns
		/// true, while any other state returns false with no event. The state stays Pending until
		/// SetMailboxRepositoryScanState is called, so repeated calls before that each raise
		/// Initiating again.
		/// </summary>
		public bool StartMailboxRepositoryScan()
		{
			bool retVal = false;
			Logger.LogEssential(String.Format("StartMailboxRepositoryScan() - {0}", _scanState));
            if (_scanState == MailboxRepositoryScanStatesEnum.Pending)
            {
                OnMailboxRepositoryScan(MailboxRepositoryScanStatesEnum.Initiating);
                retVal = true;
            }
			return retVal;
		}
		
		/// <summary>
		/// Raises the completion event only when the stored state is Stopped; in any other state
		/// nothing is sent.
		/// </summary>
		public bool MailboxRepositoryScanComplete()
		{
			bool retVal = false;
			
			if (_scanState == MailboxRepositoryScanStatesEnum.Stopped) 
			{ 
                OnMailboxRepositoryScanComplete(); 
            }
            
			return retVal;
		}

		/// <summary>
		/// Plain read of the shared scan state, taken without a lock.
		/// </summary>
		public MailboxRepositoryScanStatesEnum GetMailboxRepositoryScanState()
		{
			return _scanState;
		}

		/// <summary>
		/// Plain write of the scan state, with no lock and no event; this setter is the only way
		/// the state changes, and it decides what the start and complete requests do next.
		/// </summary>
		public void SetMailboxRepositoryScanState(MailboxRepositoryScanStatesEnum scanState)
		{
			_scanState = scanState;
		}

		#endregion
    }
 }
