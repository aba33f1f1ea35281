/*
 * Keeps one shared mailbag database object for the client, built over a directory that is created
 * if missing. Its saves and deletes also queue an export job when the mail settings ask for it.
 * Because the class lists IMailbagStorageDAO again, interface calls to SaveMailbag and
 * DeleteMailbag reach the new versions here rather than the base ones. The first GetInstance call
 * fixes the settings and directory until ClearMailbagStorageDAO disposes the instance and drops
 * it.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Data.SQLite;
using System.IO;

namespace EncoreClientLibrary.DAO
{
    /// <summary>
    /// Class to support mailbag database
    /// </summary>
	public class ClientMailbagStorageDAO : MailbagStorageDAO, IMailbagStorageDAO
	{
		private static ClientMailbagStorageDAO m_sMailbagStorageDAO;

		protected IMailSettingsDAO m_ifMailSettingsDAO;

		protected ClientMailbagStorageDAO(IMailSettingsDAO ifMailSettings, string baseDir) : base(baseDir)
		{
			m_ifMailSettingsDAO = ifMailSettings;
			CreateTables();
		}

		public static ClientMailbagStorageDAO GetInstance(IMailSettingsDAO ifMailSettings)
		{
			try
			{
				if (m_sMailbagStorageDAO == null)
				{
					string databaseDir = HelperUtils.DataBasePath;

					if (Directory.Exists(databaseDir) == false)
					{
						Directory.CreateDirectory(databaseDir);
					}

					m_sMailbagStorageDAO = new ClientMailbagStorageDAO(ifMailSettings, databaseDir);
				}
			}
			catch (Exception ex)
			{
				TraceLogger.WriteException("MailbagStorageDAO::GetInstance", ex);
				throw ex;
			}

			return m_sMailbagStorageDAO;
		}

		/// <summary>
		/// Builds the instance with no mail settings, so ExportChanges stays false and no export
		/// jobs are made; if an instance already exists, databaseDir is ignored.
		/// </summary>
		public static ClientMailbagStorageDAO GetInstance(string databaseDir)
		{
			try
			{
				if (m_sMailbagStorageDAO == null)
				{
					if (Directory.Exists(databaseDir) == false)
					{
						Directory.CreateDirectory(databaseDir);
					}

					m_sMailbagStorageDAO = new ClientMailbagStorageDAO(null, databaseDir);
				}
			}
			catch (Exception ex)
			{
				TraceLogger.WriteException("MailbagStorageDAO::GetInstance", ex);
				throw ex;
			}

			return m_sMailbagStorageDAO;
		}


		public static void ClearMailbagStorageDAO()
		{
			if (m_sMailbagStorageDAO != null)
			{
				m_sMailbagStorageDAO.Dispose();
			}

			m_sMailbagStorageDAO = null;
		}


		/// <summary>
		/// False when no settings object was given; otherwise it is read from the settings on each
		/// access, so a change applies to the next save or delete.
		/// </summary>
		private bool ExportChanges
		{
			get
			{
				bool bExportChanges = false;

				if (m_ifMailSettingsDAO != null)
				{
					bExportChanges = m_ifMailSettingsDAO.GetExportChanges();
				}

				return bExportChanges;
			}
		}


		/// <summary>
		/// Overload original to generate export job as well
		/// </summary>
		/// <param name="mMailbag"></param>
		public new void SaveMailbag(Mailbag mMailbag)
		{
			// The type is decided before the save, so any ID the save gives a new mailbag
			// (IDMailbag 0) does not turn its job into an Update.
			TaskType taskType = TaskType.Insert;

			if (mMailbag.IDMailbag > 0)
			{
				taskType = TaskType.Update;
			}

			SaveMailbagOnly(mMailbag);

			if (ExportChanges == true)
			{
				// With no job processor instance, the job is skipped after the save has already
				// been done.
				ClientJobProcessor.GetInstance()?.CreateMailbagJob(taskType, mMailbag);
			}
		}


		/// <summary>
		/// Overload original to generate export job as well
		/// </summary>
		/// <param name="mMailbag"></param>
		public new void DeleteMailbag(Mailbag mMailbag)
		{
			DeleteMailbagOnly(mMailbag);

			if (ExportChanges == true)
			{
				ClientJobProcessor.GetInstance()?.CreateMailbagJob(TaskType.Delete, mMailbag);
			}
		}
	}
}
