using System.Data.SQLite;
using System.IO;

namespace WebMail
{
	/// <summary>
	/// Opens the site's database: the custom connection string of the settings, or webmail.db in the data folder.
	/// </summary>
	internal static class DbConnector
	{
		public static ICalendarDB Open()
		{
			Settings settings = new SettingsCreator().Create();
			string connectionString = settings.Common.UseCustomConnectionString
				? settings.Common.DbCustomConnectionString
				: "Data Source=" + Path.Combine(settings.DataFolder, "webmail.db") + ";";
			// The service that provisions the site names folders Windows-style; SQLite opens the path as given.
			if (Path.DirectorySeparatorChar == '/')
			{
				connectionString = connectionString.Replace('\\', '/');
			}
			// SQLiteDBWorker keeps its own transactions: a connection joining an ambient one (a WCF call may run in
			// one) would hold its lock until that one ends.
			SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder(connectionString);
			builder.Enlist = false;
			return new SQLiteDBWorker(new SQLiteConnection(builder.ConnectionString));
		}
	}

	public static class AdminPanelUtils
	{
		/// <summary>
		/// Creates the tables the site works on (CreateTables.sql) where they do not exist yet.
		/// </summary>
		public static void CreateTables()
		{
			string script;
			using (Stream stream = typeof(AdminPanelUtils).Assembly.GetManifestResourceStream("WebMail.CreateTables.sql"))
			using (StreamReader reader = new StreamReader(stream))
			{
				script = reader.ReadToEnd();
			}
			if (!DbConnector.Open().ExecuteNonQuery(script, null))
			{
				throw new WebMailDatabaseException("The tables of the site could not be created.");
			}
		}
	}
}
