/*
 * Stores named users, their email addresses and their mailbox assignments in the SQLite file named
 * by GetDatabaseFile, and mirrors those addresses as users and identities in a separate RoundCube
 * database reached through _roundCubeDb. Reads each open a connection under the shared mSynchObj
 * lock, fill a DataTable and map rows to ClientNamedUser or ClientNamedUserAssignment, logging and
 * swallowing errors so callers get null, false or a partial list. Assign, Update and Unassign all
 * funnel into the five-argument SaveNamedUser, which runs the user-row change and the email and
 * assignment sync in one transaction and then raises OnNamedUserEvent. Email changes call the
 * RoundCube helpers, which rebuild identities so each address of a named user can send as the
 * others. AuthenticateNamedUser looks a user up by username or email and persists the
 * invalid-login counter through the same save path.
 */
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Properties;
using EncoreClientLibrary.Types;
using EncoreLibrary.SQLDBs;
using EncoreUtils;
using Ixmeren.TraceLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace EncoreClientLibrary.DAO
{
  using EncoreClientNamedUserEventHandler = ClientNamedUser.EncoreClientNamedUserEventHandler;

  /// <summary>
  /// Data access for named users; all SQLite work on the local file is serialized through
  /// mSynchObj, which Monitor-based lock lets the same thread re-enter, so SaveNamedUser can call
  /// GetNamedUserEmails and GetNamedUserAssignments while already holding it.
  /// </summary>
  public class NamedUserDAO : BaseDataDAO, INamedUserDAO, INamedUserOperations
  {
    /// <summary>
    /// Second database, built from HelperUtils.RoundCubeDataBasePath when the instance is created;
    /// its writes go through its own calls and are not part of the transactions opened in
    /// SaveNamedUser, so a rollback there does not undo RoundCube changes.
    /// </summary>
    private SQLiteDatabase _roundCubeDb = new SQLiteDatabase("Data Source=" + HelperUtils.RoundCubeDataBasePath + ";");

    /// <summary>
    /// Protected, so instances come only from a derived class.
    /// </summary>
    protected NamedUserDAO(string baseDir): base(baseDir) { }

    /// <summary>
    /// File name handed to the base class for the named-user tables; the RoundCube data lives
    /// elsewhere.
    /// </summary>
    protected override string GetDatabaseFile()
    {
      return "SystemData.db";
    }

    /// <summary>
    /// Three tables linked by text UniqueID columns rather than foreign keys: emails point at a
    /// user through NamedUserUniqueID, assignments through their UniqueID column, and the user row
    /// points at its primary email through PrimaryEmailUniqueID. COLLATE NOCASE on Username and
    /// EmailAddress makes both their UNIQUE checks and equality lookups case-insensitive, so "Bob"
    /// and "bob" collide.
    /// </summary>
    protected override List<string> GetCreateSQL()
    {
      var createTableSQL = new List<string>();

      // Named User Table
      createTableSQL.Add("CREATE TABLE IF NOT EXISTS tblNamedUserData(" +
                         "IDNamedUser INTEGER PRIMARY KEY, " +
                         "FirstName TEXT NOT NULL, " +
                         "LastName TEXT NOT NULL, " +
                         "Username TEXT COLLATE NOCASE UNIQUE NOT NULL, " +
                         "Password TEXT NOT NULL, " +
                         "UniqueID TEXT NOT NULL, " +
                         "Policy TEXT NOT NULL, " +
                         "PrimaryEmailUniqueID TEXT NOT NULL, " +
                         "InvalidLoginAttempts INTEGER NOT NULL DEFAULT 0);");

      // EmailAddress is unique across all named users, so one address can belong to at most one
      // user.
      createTableSQL.Add("CREATE TABLE IF NOT EXISTS tblNamedUserEmails(" +
                         "IDNamedUserEmail INTEGER PRIMARY KEY, " +
                         "UniqueID TEXT NOT NULL, " +
                         "NamedUserUniqueID TEXT NOT NULL, " +
                         "EmailAddress TEXT COLLATE NOCASE UNIQUE NOT NULL);");

      // Rows here are compared and deleted by the pair UniqueID plus MailboxUsername in
      // SaveNamedUserAssignments.
      createTableSQL.Add("CREATE TABLE IF NOT EXISTS tblNamedUserAssignments(" +
                         "IDNamedUserAssignment INTEGER PRIMARY KEY, " +
                         "UniqueID TEXT NOT NULL, " +
                         "MailboxUsername TEXT NOT NULL);");

      return createTableSQL;
    }

    /// <summary>
    /// The inner join drops any user whose PrimaryEmailUniqueID matches no email row, so such users
    /// never appear here or in the other single-user lookups. On any error the exception is logged
    /// and whatever was collected so far, possibly empty, is returned.
    /// </summary>
    public List<ClientNamedUser> GetNamedUsersList()
    {
      var namedUsersList = new List<ClientNamedUser>();

      try
      {
        lock (mSynchObj)
        {
          using (SQLiteConnection conn = GetSQLiteConnection())
          {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
              cmd.CommandText = "SELECT tblNamedUserData.*, primaryEmail.EmailAddress PrimaryEmail FROM tblNamedUserData \n" +
                                "INNER JOIN tblnameduseremails primaryEmail On primaryEmail.UniqueID = tblNamedUserData.PrimaryEmailUniqueID;";


              // The connection is not opened explicitly; DataAdapter.Fill opens a closed
              // connection for the query and closes it again afterwards.
              DataTable namedUsers = new DataTable();
              using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
              {
                da.Fill(namedUsers);
              }

              foreach (DataRow row in namedUsers.Rows)
              {
                ClientNamedUser namedUser = new ClientNamedUser(row);
                namedUsersList.Add(namedUser);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::GetNamedUsersList", ex);
      }

      return namedUsersList;
    }

    /// <summary>
    /// Finds the user owning any of its addresses, not only the primary one: namedUserEmails
    /// matches the given address, then a second join onto the same email table fetches the primary
    /// address as PrimaryEmail. The match is case-insensitive because of the NOCASE column. Returns
    /// false with namedUser null when nothing matches or an error is logged.
    /// </summary>
    public bool GetNamedUserFromEmailAddress(string email, out ClientNamedUser namedUser)
    {
      bool found = false;

      namedUser = null;

      try
      {
        lock (mSynchObj)
        {
          using (SQLiteConnection conn = GetSQLiteConnection())
          {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
              cmd.CommandText = "SELECT namedUserData.*, primaryEmail.EmailAddress PrimaryEmail FROM tblnameduseremails namedUserEmails \n" +
                                "INNER JOIN tblNamedUserData namedUserData ON namedUserData.UniqueID = namedUserEmails.NamedUserUniqueID \n" +
                                "INNER JOIN tblNamedUserEmails primaryEmail ON primaryEmail.UniqueID = namedUserData.PrimaryEmailUniqueID WHERE namedUserEmails.EmailAddress = @EmailAddress";
              cmd.Parameters.Add(new SQLiteParameter("@EmailAddress", email));

              DataTable users = new DataTable();
              using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
              {
                da.Fill(users);
              }

              // EmailAddress is unique, so at most one row comes back; the loop simply keeps the
              // last row it sees.
              foreach (DataRow row in users.Rows)
              {
                namedUser = new ClientNamedUser(row);
                found = true;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::GetNamedUserFromEmailAddress", ex);
      }

      return found;
    }
    
    /// <summary>
    /// Username is UNIQUE NOCASE, so "ALICE" finds the row stored as "alice" and at most one row is
    /// returned. found stays false, and namedUser null, on no match or on a logged exception.
    /// </summary>
    public bool GetNamedUser(string username, out ClientNamedUser namedUser)
    {
     bool found = false;

      namedUser = null;

      try
      {
        lock (mSynchObj)
        {
          using (SQLiteConnection conn = GetSQLiteConnection())
          {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
              cmd.CommandText = "SELECT tblNamedUserData.*, primaryEmail.EmailAddress AS 'PrimaryEmail' FROM tblNamedUserData \n" +
                                "INNER JOIN tblnameduseremails primaryEmail ON primaryEmail.UniqueID = tblnameduserdata.PrimaryEmailUniqueID WHERE Username = @Username";
              cmd.Parameters.Add(new SQLiteParameter("@Username", username));

              DataTable users = new DataTable();
              using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
              {
                da.Fill(users);
              }

              foreach (DataRow row in users.Rows)
              {
                namedUser = new ClientNamedUser(row);
                found = true;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::GetNamedUser", ex);
     }

     return found;
    }

    /// <summary>
    /// Returns null when no row matches, when the user has no matching primary email row, or when
    /// an error is logged.
    /// </summary>
    public ClientNamedUser GetNamedUserByID(int IDNamedUser)
    {
      ClientNamedUser namedUser = null;

      try
      {
        lock (mSynchObj)
        {
          using (SQLiteConnection conn = GetSQLiteConnection())
          {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
              cmd.CommandText = "SELECT tblNamedUserData.*, primaryEmail.EmailAddress PrimaryEmail FROM tblNamedUserData \n" +
                                "INNER JOIN tblnameduseremails primaryEmail ON primaryEmail.UniqueID = tblNamedUserData.PrimaryEmailUniqueID WHERE IDNamedUser=@IDNamedUser";
              cmd.Parameters.Add(new SQLiteParameter("@IDNamedUser", IDNamedUser));

              DataTable namedUsers = new DataTable();
              using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
              {
                da.Fill(namedUsers);
              }

              foreach (DataRow row in namedUsers.Rows)
              {
                namedUser = new ClientNamedUser(row);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::GetNamedUserByID", ex);
      }

      return namedUser;
    }

    /// <summary>
    /// UniqueID in tblNamedUserData carries no UNIQUE constraint, so if several rows shared one the
    /// last row read would be returned.
    /// </summary>
    public ClientNamedUser GetNamedUserByUniqueID(string uniqueID)
    {
      ClientNamedUser namedUser = null;

      try
      {
        lock (mSynchObj)
        {
          using (SQLiteConnection conn = GetSQLiteConnection())
          {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
              cmd.CommandText = "SELECT tblnameduserdata.*, primaryEmail.EmailAddress PrimaryEmail FROM tblNamedUserData \n" +
                                "INNER JOIN tblnameduseremails primaryEmail ON primaryEmail.UniqueID = tblNamedUserData.PrimaryEmailUniqueID \n" +
                                "WHERE tblNamedUserData.UniqueID=@UniqueID";
              cmd.Parameters.Add(new SQLiteParameter("@UniqueID", uniqueID));

              DataTable namedUsers = new DataTable();
              using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
              {
                da.Fill(namedUsers);
              }

              foreach (DataRow row in namedUsers.Rows)
              {
                namedUser = new ClientNamedUser(row);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::GetNamedUserByUniqueID", ex);
      }

      return namedUser;
    }

    /// <summary>
    /// Returns every address linked to the user through NamedUserUniqueID, primary included; an
    /// empty list means either no addresses or a logged failure.
    /// </summary>
    public List<string> GetNamedUserEmails(string uniqueID)
    {
      var emails = new List<string>();

      try
      {
        lock (mSynchObj)
        {
          using (SQLiteConnection conn = GetSQLiteConnection())
          {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
              cmd.CommandText = "SELECT EmailAddress FROM tblnameduseremails WHERE NamedUserUniqueID=@NamedUserUniqueID;";
              cmd.Parameters.Add(new SQLiteParameter("@NamedUserUniqueID", uniqueID));

              DataTable namedUserEmails = new DataTable();
              using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
              {
                da.Fill(namedUserEmails);
              }

              // Each row is converted in its own try so one bad value is logged and skipped
              // without losing the other addresses.
              foreach (DataRow row in namedUserEmails.Rows)
              {
                try
                {
                  emails.Add( row[0].ToString());
                }
                catch (Exception ex)
                {
                  Logger.LogException("NamedUserDAO::GetNamedUserEmails_1()", ex);
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::GetNamedUserEmails_2()", ex);
      }

      return emails;
    }

    /// <summary>
    /// Ordered by the integer key, which gives insertion order; a row that
    /// ClientNamedUserAssignment cannot build from is logged and left out.
    /// </summary>
    public List<ClientNamedUserAssignment> GetNamedUserAssignments(string uniqueID)
    {
      var assignments = new List<ClientNamedUserAssignment>();

      try
      {
        lock (mSynchObj)
        {
          using (SQLiteConnection conn = GetSQLiteConnection())
          {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
              cmd.CommandText = "SELECT * FROM tblNamedUserAssignments WHERE UniqueID=@UniqueID ORDER BY IDNamedUserAssignment ASC;";
              cmd.Parameters.Add(new SQLiteParameter("@UniqueID", uniqueID));

              DataTable namedUserAssignments = new DataTable();
              using (SQLiteDataAdapter da = new SQLiteDataAdapter(cmd))
              {
                da.Fill(namedUserAssignments);
              }

              foreach (DataRow row in namedUserAssignments.Rows)
              {
                try
                {
                  assignments.Add( new ClientNamedUserAssignment(row));
                }
                catch (Exception ex)
                {
                  Logger.LogException("NamedUserDAO::GetNamedUserAssignments_1()", ex);
                }
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::GetNamedUserAssignments_2()", ex);
      }

      return assignments;
    }
    
    /// <summary>
    /// Encrypts the password on the passed object before inserting, and on success the ref call
    /// writes the new IDNamedUser back into it. The Insert event is raised whether or not the save
    /// succeeded.
    /// </summary>
    public bool AssignNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUserData)
    {
      bool done = false;

      if (namedUser != null)
      {
        Logger.LogEssential("Assigning Named User: " + namedUser.Username);

        namedUser.EncryptPassword();
        done = SaveNamedUser(ref namedUser, EventTypeEnum.Insert, namedUserEmails, namedUserAssignments, assignedOnboardUserData);

        OnNamedUser(EventTypeEnum.Insert, namedUser);
      }

      return done;
    }

    /// <summary>
    /// The stored record and its address list are read before the delete, because afterwards the
    /// rows are gone; the event then carries that stored copy, which is null if no row matched.
    /// </summary>
    public bool UnassignNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments)
    {
      bool done = false;

      if (namedUser != null)
      {
        Logger.LogEssential("Un-Assigning Named User: " + namedUser.Username);

        ClientNamedUser original = GetNamedUserByUniqueID(namedUser.UniqueID);

        var namedUserRoundCubeEmail = GetNamedUserEmails(namedUser.UniqueID);

        // No onboard-user list is passed; the Delete branch of SaveNamedUser ignores the email and
        // assignment lists anyway.
        done = SaveNamedUser(ref namedUser, EventTypeEnum.Delete, namedUserEmails, namedUserAssignments);

        if (done)
        {
          OnNamedUser(EventTypeEnum.Delete, original);

          try
          {
            // Each address that belonged to the user has its RoundCube user and identities removed
            // only after the local delete committed.
            foreach (var email in namedUserRoundCubeEmail)
            {
              DeleteNamedUserEmailFromRoundCube(email);
            }
          }
          catch (Exception ex)
          {
            Logger.LogException("NamedUserDAO::UnassignNamedUser", ex);
            // Any exception here turns the overall result to false even though the local rows are
            // already deleted.
            done = false;
          }
        }
      }

      return done;
    }

    /// <summary>
    /// Same flow as AssignNamedUser with the Update branch; the event is raised regardless of the
    /// result.
    /// </summary>
    public bool UpdateNamedUser(ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUserData)
    {
      bool done = false;

      if (namedUser != null)
      {
        Logger.LogEssential("Updating Named User: " + namedUser.Username);

        namedUser.EncryptPassword();
        done = SaveNamedUser(ref namedUser, EventTypeEnum.Update, namedUserEmails, namedUserAssignments, assignedOnboardUserData);

        OnNamedUser(EventTypeEnum.Update, namedUser);
      }

      return done;
    }

    /// <summary>
    /// Used by AuthenticateNamedUser to persist the login counter: it encrypts the password and
    /// saves the user row only, since null email and assignment lists skip both sync steps.
    /// </summary>
    private bool SaveNamedUser(ref ClientNamedUser namedUser, EventTypeEnum eventType)
    {
      namedUser.EncryptPassword();
      return SaveNamedUser(ref namedUser, eventType, null, null);
    }

    /// <summary>
    /// Passes a null onboard-user list, which makes CreateNamedUserEmailRoundCubeIdentity skip its
    /// work for new addresses.
    /// </summary>
    private bool SaveNamedUser(ref ClientNamedUser namedUser, EventTypeEnum eventType, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments)
    {
      return SaveNamedUser(ref namedUser, eventType, namedUserEmails, namedUserAssignments, null);
    }
    
    /// <summary>
    /// Opens one connection and one transaction for the whole change. Helpers that rethrow
    /// (AddNamedUserToDB, SaveNamedUserToDB) cause a rollback and a false result; the delete
    /// helpers and the email and assignment sync catch their own errors, so their failures are
    /// logged while the transaction still commits and true is returned.
    /// </summary>
    private bool SaveNamedUser(ref ClientNamedUser namedUser, EventTypeEnum eventType, List<ClientNamedUserEmail> namedUserEmails, List<ClientNamedUserAssignment> namedUserAssignments, List<UserData> assignedOnboardUsers)
    {
      bool success = false;

      try
      {
        lock (mSynchObj)
        {
          using (SQLiteConnection conn = GetSQLiteConnection())
          {
            // Opened explicitly here, unlike the read methods, because the transaction needs an
            // open connection.
            conn.Open();
            using (SQLiteTransaction transaction = conn.BeginTransaction())
            {
              try
              {
                switch (eventType)
                {
                  case EventTypeEnum.Insert:
                    {
                        Logger.LogEssential("Adding Named User: " + namedUser.Username);
                        AddNamedUserToDB(conn, ref namedUser);
                        break;
                    }
                  case EventTypeEnum.Update:
                    {
                        SaveNamedUserToDB(conn, namedUser);
                        break;
                    }
                  case EventTypeEnum.Delete:
                    {
                        Logger.LogEssential("Removing Data Named User: " + namedUser.Username);
                        // User row, emails and assignments are all removed by the user's UniqueID
                        // within the same transaction.
                        DeleteNamedUserFromDB(conn, namedUser);

                        Logger.LogEssential("Removing Emails for Named User: " + namedUser.Username);
                        DeleteNamedUserEmails(conn, namedUser);

                        Logger.LogEssential("Removing Assignments for Named User: " + namedUser.Username);
                        DeleteNamedUserAssignments(conn, namedUser);

                        break;
                    }
                }


                // For Insert and Update a null list means leave that part unchanged; an empty list
                // instead goes through the sync with nothing to add.
                if (!eventType.Equals(EventTypeEnum.Delete))
                {
                  if (namedUserEmails != null)
                  {
                    SaveNamedUserEmails(conn, namedUser, namedUserEmails, assignedOnboardUsers);
                  }

                  if (namedUserAssignments != null)
                  {
                    SaveNamedUserAssignments(conn, namedUser, namedUserAssignments);
                  }
                }

                transaction.Commit();
                success = true;
              }
              catch (Exception ex)
              {
                transaction.Rollback();
                Logger.LogException("NamedUserDAO::SaveNamedUser2", ex);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::SaveNamedUser3", ex);
      }

      return success;
    }

    /// <summary>
    /// Takes the user by ref so the generated row id can be stored back on the caller's object
    /// after the insert.
    /// </summary>
    private void AddNamedUserToDB(SQLiteConnection conn, ref ClientNamedUser namedUser)
    {
      try
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          cmd.CommandText = "INSERT INTO tblNamedUserData (FirstName, LastName, Username, Password, UniqueID, Policy, PrimaryEmailUniqueID, InvalidLoginAttempts)\n" +
                            "VALUES (@FirstName, @LastName, @Username, @Password, @UniqueID, @Policy, @PrimaryEmailUniqueID, @InvalidLoginAttempts);";
          cmd.Parameters.Add(new SQLiteParameter("@FirstName", namedUser.FirstName));
          cmd.Parameters.Add(new SQLiteParameter("@LastName", namedUser.LastName));
          cmd.Parameters.Add(new SQLiteParameter("@Username", namedUser.Username));
          cmd.Parameters.Add(new SQLiteParameter("@Password", namedUser.Password));
          cmd.Parameters.Add(new SQLiteParameter("@UniqueID", namedUser.UniqueID));
          cmd.Parameters.Add(new SQLiteParameter("@Policy", namedUser.Policy));
          cmd.Parameters.Add(new SQLiteParameter("@PrimaryEmailUniqueID", namedUser.PrimaryEmailUniqueID));
          cmd.Parameters.Add(new SQLiteParameter("@InvalidLoginAttempts", namedUser.InvalidLoginAttempts));

          cmd.Prepare();
          cmd.ExecuteNonQuery();

          // Reads the rowid of the insert just executed on this connection, which is why it must
          // run on the same conn straight after ExecuteNonQuery.
          namedUser.IDNamedUser = this.GetLastInsertID(conn);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::AddNamedUserToDB", ex);
        // Rethrown so SaveNamedUser rolls back, for example when the username already exists under
        // any letter case.
        throw;
      }
    }
    
    /// <summary>
    /// The row is located by UniqueID, so every other column, including Username, can be changed;
    /// no matching row means nothing is updated and no error is raised.
    /// </summary>
    private void SaveNamedUserToDB(SQLiteConnection conn, ClientNamedUser namedUser)
    {
      try
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          cmd.CommandText = "UPDATE tblNamedUserData SET FirstName=@FirstName, LastName=@LastName, Username=@Username, Password=@Password, \n" +
                            "Policy=@Policy, PrimaryEmailUniqueID=@PrimaryEmailUniqueID, InvalidLoginAttempts=@InvalidLoginAttempts WHERE UniqueID=@UniqueID;";

          cmd.Parameters.Add(new SQLiteParameter("@FirstName", namedUser.FirstName));
          cmd.Parameters.Add(new SQLiteParameter("@LastName", namedUser.LastName));
          cmd.Parameters.Add(new SQLiteParameter("@Username", namedUser.Username));
          cmd.Parameters.Add(new SQLiteParameter("@Password", namedUser.Password));
          cmd.Parameters.Add(new SQLiteParameter("@UniqueID", namedUser.UniqueID));
          cmd.Parameters.Add(new SQLiteParameter("@Policy", namedUser.Policy));
          cmd.Parameters.Add(new SQLiteParameter("@PrimaryEmailUniqueID", namedUser.PrimaryEmailUniqueID));
          cmd.Parameters.Add(new SQLiteParameter("@InvalidLoginAttempts", namedUser.InvalidLoginAttempts));

          cmd.Prepare();
          cmd.ExecuteNonQuery();
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::SaveNamedUserToDB", ex);
        // Rethrown so the surrounding transaction is rolled back.
        throw;
      }
    }

    /// <summary>
    /// Errors are logged but not rethrown, so the email and assignment deletes that follow still
    /// run.
    /// </summary>
    private void DeleteNamedUserFromDB(SQLiteConnection conn, ClientNamedUser namedUser)
    {
      try
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          cmd.CommandText = "DELETE FROM tblNamedUserData WHERE UniqueID=@UniqueID;";

          cmd.Parameters.Add(new SQLiteParameter("@UniqueID", namedUser.UniqueID));

          cmd.Prepare();
          cmd.ExecuteNonQuery();
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::AddNamedUserToDB", ex);
      }
    }

    /// <summary>
    /// Syncs addresses by flags on each item rather than by comparing lists: an item flagged
    /// NewEmail that is not already stored, compared case-insensitively, is inserted; otherwise an
    /// item flagged Deleted is removed. An item that is new but already stored and not Deleted
    /// causes no change. Each item has its own try, so one failure is logged and the rest continue.
    /// </summary>
    private void SaveNamedUserEmails(SQLiteConnection conn, ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails, List<UserData> assignedOnboardUsers)
    {
      var existingEmails = GetNamedUserEmails(namedUser.UniqueID);

      foreach (ClientNamedUserEmail namedUserEmail in namedUserEmails)
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          // Example: stored {a@x}, list items a@x (NewEmail) and b@x (NewEmail): a@x is skipped as
          // already present, b@x is inserted.
          if (namedUserEmail.NewEmail && !existingEmails.Contains(namedUserEmail.EmailAddress, StringComparer.OrdinalIgnoreCase))
          {
            try
            {
              Logger.LogEssential("Adding Email: " + namedUserEmail.EmailAddress + " to named user: " + namedUser.Username);
              cmd.CommandText = "INSERT INTO tblnameduseremails (UniqueID, NamedUserUniqueID, EmailAddress) VALUES (@UniqueID, @NamedUserUniqueID, @EmailAddress)";
              cmd.Parameters.Add(new SQLiteParameter("@NamedUserUniqueID", namedUser.UniqueID));
              cmd.Parameters.Add(new SQLiteParameter("@EmailAddress", namedUserEmail.EmailAddress));

              if (namedUserEmail.NewEmail)
              {
                // RoundCube identities are created before the local insert runs; the passed
                // address list includes every item in the request, deleted ones too.
                CreateNamedUserEmailRoundCubeIdentity(namedUserEmail.EmailAddress, namedUser, assignedOnboardUsers, namedUserEmails.Select(e => e.EmailAddress).ToList());
                // Runs even when assignedOnboardUsers is null, so the new address is still added
                // as an identity under each sibling address's RoundCube user.
                AddIdentityToExistingNamedUserEmails(namedUserEmail.EmailAddress, namedUser, namedUserEmails);
              }

              cmd.Parameters.Add(new SQLiteParameter("@UniqueID", namedUserEmail.UniqueID));

              cmd.Prepare();
              cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
              Logger.LogException("NamedUserDAO::SaveNamedUserEmails_1", ex);
            }
          }
          else if((namedUserEmail.Deleted))
          {
            try
            {
              Logger.LogEssential("Removing Email: " + namedUserEmail.EmailAddress + " from named user: " + namedUser.Username);
              // The row is removed by the email item's own UniqueID, and the RoundCube user and
              // identities for that address are removed before the local delete executes.
              cmd.CommandText = "DELETE FROM tblnameduseremails WHERE UniqueID=@UniqueID";
              DeleteNamedUserEmailFromRoundCube(namedUserEmail.EmailAddress);
              cmd.Parameters.Add(new SQLiteParameter("@UniqueID", namedUserEmail.UniqueID));

              cmd.Prepare();
              cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
              Logger.LogException("NamedUserDAO::SaveNamedUserEmails_2", ex);
            }
          }
        }
      }
    }

    /// <summary>
    /// Works out the change as two set differences using ClientNamedUserAssignmentComparer:
    /// requested minus stored are inserted, stored minus requested are deleted. Example: stored {A,
    /// B}, requested {B, C} gives insert C and delete A, with B untouched. An error stops the
    /// remaining statements and is logged without rethrowing.
    /// </summary>
    private void SaveNamedUserAssignments(SQLiteConnection conn, ClientNamedUser namedUser, List<ClientNamedUserAssignment> namedUserAssignments)
    {
      try
      {
        var existingNamedUserAssignments = GetNamedUserAssignments(namedUser.UniqueID);
        var addedNamedUserAssignments = namedUserAssignments.Except(existingNamedUserAssignments, new ClientNamedUserAssignmentComparer()).ToList();
        var deletedNamedUserAssignments = existingNamedUserAssignments.Except(namedUserAssignments, new ClientNamedUserAssignmentComparer()).ToList();


        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          foreach (ClientNamedUserAssignment assignment in addedNamedUserAssignments)
          {
            Logger.LogEssential("Assigning named user: " + namedUser.Username + " to Mailbox: " + assignment.MailboxUsername);
            cmd.CommandText = "INSERT INTO tblnameduserassignments (UniqueID, MailboxUsername) VALUES (@UniqueID, @MailboxUsername)";
            // The same command object is reused for each row, so the previous iteration's
            // parameters must be cleared first.
            cmd.Parameters.Clear();
            cmd.Parameters.Add(new SQLiteParameter("@UniqueID", assignment.UniqueID));
            cmd.Parameters.Add(new SQLiteParameter("@MailboxUsername", assignment.MailboxUsername));

            cmd.Prepare();
            cmd.ExecuteNonQuery();
          }

        }

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          foreach (ClientNamedUserAssignment assignment in deletedNamedUserAssignments)
          {
            Logger.LogEssential("Un-Assigning named user: " + namedUser.Username + " from Mailbox: " + assignment.MailboxUsername);
            cmd.CommandText = "DELETE FROM tblnameduserassignments WHERE UniqueID = @UniqueID AND MailboxUsername = @MailboxUsername";
            cmd.Parameters.Clear();
            cmd.Parameters.Add(new SQLiteParameter("@UniqueID", assignment.UniqueID));
            cmd.Parameters.Add(new SQLiteParameter("@MailboxUsername", assignment.MailboxUsername));

            cmd.Prepare();
            cmd.ExecuteNonQuery();
          }
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::SaveNamedUserAssignments", ex);
      }
    }

    /// <summary>
    /// Removes all addresses of the user, primary included; errors are logged and not rethrown.
    /// </summary>
    private void DeleteNamedUserEmails(SQLiteConnection conn, ClientNamedUser namedUser)
    {
      try
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          cmd.CommandText = "DELETE FROM tblnameduseremails WHERE NamedUserUniqueID=@NamedUserUniqueID";
          cmd.Parameters.Add(new SQLiteParameter("@NamedUserUniqueID", namedUser.UniqueID));

          cmd.Prepare();
          cmd.ExecuteNonQuery();
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::DeleteNamedUserEmails", ex);
      }
    }

    /// <summary>
    /// Errors are logged and not rethrown, so the transaction still commits.
    /// </summary>
    private void DeleteNamedUserAssignments(SQLiteConnection conn, ClientNamedUser namedUser)
    {
      try
      {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
          cmd.CommandText = "DELETE FROM tblnameduserassignments WHERE UniqueID=@UniqueID";
          cmd.Parameters.Add(new SQLiteParameter("@UniqueID", namedUser.UniqueID));

          cmd.Prepare();
          cmd.ExecuteNonQuery();
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::DeleteNamedUserAssignments", ex);
      }
    }

    /// <summary>
    /// Accepts either a username or any of the user's addresses. The password is compared ignoring
    /// case against the stored Password value, and a match still fails while LockedOut is set.
    /// Success resets a nonzero invalid-login counter; failure increments it and saves. error stays
    /// empty when no user is found or on success.
    /// </summary>
    public bool AuthenticateNamedUser(string username, string password, out string error)
    {
      bool isAuthenticated = false;
      error = String.Empty;
      ClientNamedUser namedUser = null;

      Logger.LogEssential("AuthenticateNamedUser: " + username);

      //Search as Username
      this.GetNamedUser(username, out namedUser);

      //Search as EmailAddress
      if (namedUser == null)
        this.GetNamedUserFromEmailAddress(username, out namedUser);

      if (namedUser != null)
      {
        // With no password match isAuthenticated stays false, so the failure branch below runs.
        if(password.Equals(namedUser.Password, StringComparison.OrdinalIgnoreCase))
          isAuthenticated = !namedUser.LockedOut;

        if (isAuthenticated)
        {
          // The save is skipped when the counter is already zero, avoiding a write on every
          // successful login.
          if (namedUser.InvalidLoginAttempts > 0)
          {
            namedUser.InvalidLoginAttempts = 0;
            SaveNamedUser(ref namedUser, EventTypeEnum.Update);
          }
        }
        else
        {
          namedUser.InvalidLoginAttempts += 1;

          // LockedOut is read after the increment, so a change it causes through the new count is
          // already reflected in the chosen message.
          if (namedUser.LockedOut)
            error = Resources.AccountLockedOut;
          else
            error = Resources.InvalidUserNamePassword;

          SaveNamedUser(ref namedUser, EventTypeEnum.Update);
        }
      }

      return isAuthenticated;
    }

    public event EncoreClientNamedUserEventHandler OnNamedUserEvent;

    /// <summary>
    /// Each subscriber is invoked separately with BeginInvoke, so the caller does not wait for
    /// handlers and a slow or failing handler does not stop the others; EndInvoke is never called,
    /// so handler results and exceptions are not observed here.
    /// </summary>
    public void OnNamedUser(EventTypeEnum eventType, ClientNamedUser namedUser)
    {
      if (OnNamedUserEvent != null)
      {
        foreach (EncoreClientNamedUserEventHandler del in OnNamedUserEvent.GetInvocationList())
        {
          del.BeginInvoke(this, new ClientNamedUser.EncoreClientNamedUserEventArgs(eventType, namedUser), null, null);
        }
      }
    }

    /// <summary>
    /// Looks up the RoundCube user by the lower-cased address and inserts one if none exists,
    /// returning its id. Returns 0 when the lookup or insert throws, and callers pass that 0 on
    /// unchanged.
    /// </summary>
    private long CreateRoundCubeUserIfNotExists(string email)
    {
      long roundCubeUserId = 0;

      try
      {
        var sqlParams = new SqlParameterList();

        sqlParams.Add("@email", email.ToLowerInvariant());

        var findUserCmd = "SELECT user_id FROM users WHERE username = @email";
        var user = _roundCubeDb.ExecuteQuery(findUserCmd, sqlParams);

        // No user for email
        if (user.Rows.Count == 0)
        {
          // The INSERT is positional, so its value list must match the column order of the
          // RoundCube users table.
          var createUserCmd = "INSERT INTO users VALUES (NULL, @email, '127.0.0.1', DATETIME(), NULL, NULL, NULL, NULL, NULL)";
          roundCubeUserId = _roundCubeDb.ExecuteNonQueryGetLastInsertID(createUserCmd, sqlParams);
        }
        else // Email is already a user
        {
          roundCubeUserId = Convert.ToInt32(user.Rows[0]["user_id"]);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::CreateRoundCubeUserIfNotExists()", ex);
      }

      return roundCubeUserId;
    }

    /// <summary>
    /// Acts only when exactly one user row matches the lower-cased address, then deletes that user
    /// and every identity with its user_id.
    /// </summary>
    private void DeleteRoundCubeUserIfExists(string email)
    {
      try
      {
        long roundCubeUserId = 0;
        var sqlParams = new SqlParameterList();

        sqlParams.Add("@email", email.ToLowerInvariant());

        var findUserCmd = "SELECT user_id FROM users WHERE username = @email";
        var user = _roundCubeDb.ExecuteQuery(findUserCmd, sqlParams);

        if (user.Rows.Count == 1)
        {
          roundCubeUserId = Convert.ToInt32(user.Rows[0]["user_id"]);

          // The parameter list is reused, so the @email entry is cleared before the id is added
          // for both deletes.
          sqlParams.Clear();
          sqlParams.Add("@userID", roundCubeUserId);

          var deleteUserCommand = "DELETE FROM users WHERE user_id = @userID";
          _roundCubeDb.ExecuteNonQuery(deleteUserCommand, sqlParams);

          var deleteIdentitiesCommand = "DELETE FROM identities WHERE user_id = @userID";
          _roundCubeDb.ExecuteNonQuery(deleteIdentitiesCommand, sqlParams);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::DeleteRoundCubeUserIfExists()", ex);
      }
    }
    
    /// <summary>
    /// Called with 0 when user creation failed, in which case it deletes identities with user_id 0.
    /// </summary>
    private void DeleteAllIdentitiesForUser(long userId)
    {
      try
      {
        var sqlParams = new SqlParameterList();

        sqlParams.Add("@userID", userId);

        var deleteUserCommand = "DELETE FROM identities WHERE user_id = @userID";
        _roundCubeDb.ExecuteNonQuery(deleteUserCommand, sqlParams);
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::DeleteAllIdentiesForUser()", ex);
      }
    }

    /// <summary>
    /// Removes identities for this address under every RoundCube user; unlike the user lookups the
    /// address is not lower-cased, so matching depends on how identities.email compares.
    /// </summary>
    private void DeleteAssociatedIdentiesForNamedUserEmail(string email)
    {
      try
      {
        var sqlParams = new SqlParameterList();

        sqlParams.Add("@email", email);

        var deleteUserCommand = "DELETE FROM identities WHERE email = @email";
        _roundCubeDb.ExecuteNonQuery(deleteUserCommand, sqlParams);
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::DeleteAssociatedIdentiesForNamedUserEmail()", ex);
      }
    }

    /// <summary>
    /// Gets or creates the user for the address, wipes all its identities and recreates the one for
    /// the address itself, so its identity list is rebuilt from scratch on each new address.
    /// </summary>
    private long CreateRoundCubeUserForNamedUser(string email, string username)
    {
      long roundCubeUserId = CreateRoundCubeUserIfNotExists(email);

      DeleteAllIdentitiesForUser(roundCubeUserId);

      CreateRoundcubeIdentityIfNotExists(email, roundCubeUserId, username);

      return roundCubeUserId;
    }

    /// <summary>
    /// Adds an identity for each address under one RoundCube user, all with the same friendly name.
    /// </summary>
    private void CreateRoundCubeNamedUserIdentities(long userId, string friendlyName, List<string> namedUserEmails)
    {
      foreach (var email in namedUserEmails)
      {
        // Now create identity for email and user
        CreateRoundcubeIdentityIfNotExists(email, userId, friendlyName);
      }
    }

    private void CreateRoundcubeIdentityIfNotExists(string email, long linkedUserId, string friendlyName)
    {
      try
      {
        SqlParameterList sqlParams = new SqlParameterList();

        sqlParams.Add("@linkedUserID", linkedUserId);
        sqlParams.Add("@email", email);

        var checkIdentityCmd = "SELECT * FROM identities WHERE email = @email AND user_id = @linkedUserID";
        var checkIdentityCmdResults = _roundCubeDb.ExecuteQuery(checkIdentityCmd, sqlParams);

        if (checkIdentityCmdResults.Rows.Count == 0)
        {
          sqlParams.Add("@friendlyName", friendlyName);

          // Positional INSERT; its value order must match the columns of the identities table.
          var createIdentityCmd = "INSERT INTO identities VALUES (NULL, @linkedUserID, DATETIME(), 0, 1, @friendlyName, '', @email, '', '', '', 0)";
          _roundCubeDb.ExecuteNonQuery(createIdentityCmd, sqlParams);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::CreateRoundcubeIdentityIfNotExists()", ex);
      }
    }

    /// <summary>
    /// For every address in the list, including the new one, makes sure a RoundCube user exists and
    /// gives it an identity for the new address. Example: list {a@x, b@x} with b@x new gives user
    /// a@x an identity b@x and user b@x an identity b@x.
    /// </summary>
    private void AddIdentityToExistingNamedUserEmails(string email, ClientNamedUser namedUser, List<ClientNamedUserEmail> namedUserEmails)
    {
      foreach (ClientNamedUserEmail emailAddress in namedUserEmails)
      {
        long userId = CreateRoundCubeUserIfNotExists(emailAddress.EmailAddress);
        CreateRoundcubeIdentityIfNotExists(email, userId, namedUser.FullName);
      }
    }

    /// <summary>
    /// Does nothing unless namedUser, assignedOnboardUsers and namedUserEmails are all non-null.
    /// Otherwise it rebuilds the identities of the address's RoundCube user: the address itself,
    /// each onboard user's primary email under that user's name, then every named-user address
    /// under the named user's username.
    /// </summary>
    public void CreateNamedUserEmailRoundCubeIdentity(string email, ClientNamedUser namedUser, List<UserData> assignedOnboardUsers, List<string> namedUserEmails)
    {
      if (namedUser != null && assignedOnboardUsers != null && namedUserEmails != null)
      {
        long userId = CreateRoundCubeUserForNamedUser(email, namedUser.Username);

        foreach (UserData assignedOnboardUser in assignedOnboardUsers)
        {
          CreateRoundcubeIdentityIfNotExists(assignedOnboardUser.PrimaryEmail, userId, assignedOnboardUser.UserName);
        }

        CreateRoundCubeNamedUserIdentities(userId, namedUser.Username, namedUserEmails);
      }
    }


    /// <summary>
    /// Removes the RoundCube user for the address with its identities first, then any identity for
    /// that address held by other users; both helpers already log their own errors.
    /// </summary>
    public void DeleteNamedUserEmailFromRoundCube(string email)
    {
      try
      {
        // First find if email has a roundcube user associated to it.
        DeleteRoundCubeUserIfExists(email);

        // Next remove all identities
        DeleteAssociatedIdentiesForNamedUserEmail(email);
      }
      catch (Exception ex)
      {
        Logger.LogException("NamedUserDAO::DeleteNamedUserEmailFromRoundCube()", ex);
      }
    }
  }
}
