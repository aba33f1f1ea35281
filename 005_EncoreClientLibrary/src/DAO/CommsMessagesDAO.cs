/*
 * Stores and queries message records, their recipients, attachments and mailbox links, and
 * communication sessions with their extra name/value data. It also moves aged rows into
 * tblArchive* tables or deletes them. One shared instance is built by GetInstance(database,
 * createTables), and every method then runs its SQL through the SQLDatabaseBase held in
 * mSQLDatabase. Save methods insert when the object's ID is 0, update otherwise, and write the
 * generated ID back. Paged list methods run a total count, then a filtered count, then the row
 * query only if rows would show. Archive and delete methods share helpers that gather ID lists,
 * join them into IN (...) text and act on them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;

using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreUtils;


namespace EncoreClientLibrary.DAO
{
  /// <summary>
  /// Implements ICommsMessagesDAO with a private constructor, so instances come only from the
  /// static GetInstance methods and every caller works through the same SQLDatabaseBase.
  /// </summary>
  public class CommsMessagesDAO : ICommsMessagesDAO
  {
    /// <summary>
    /// Set once by the constructor and never reassigned afterwards; every query method goes through
    /// it, so it must be non-null before any of them runs.
    /// </summary>
    private SQLDatabaseBase mSQLDatabase = null;

    #region SQL Create Statements

    /// <summary>
    /// The table definitions run only when the instance is created with createTables true. IF NOT
    /// EXISTS leaves an existing table and its rows untouched, so running these statements against
    /// an existing database changes nothing.
    /// </summary>
    private string cCreateMessageTableString = "CREATE TABLE IF NOT EXISTS tblMessage " +
      "(IDMessage INTEGER PRIMARY KEY," +
      "MTS_ID TEXT NOT NULL," +
      "Sender TEXT NOT NULL," +
      "Subject TEXT NOT NULL," +
      "Timestamp TEXT NOT NULL," +
      "Size INTEGER NOT NULL," +
      "AttachmentCount INTEGER NOT NULL," +
      "FromMailbox NUMERIC NOT NULL," +
      "HighPriority NUMERIC NOT NULL);";

    /// <summary>
    /// Each attachment row points at its message through IDMessage, so one message can own any
    /// number of attachment rows. GetAttachments and the archive copy both select by that column.
    /// </summary>
    private string cCreateMessageAttachmentTableString = "CREATE TABLE IF NOT EXISTS tblAttachment " +
      "(IDAttachment INTEGER PRIMARY KEY," +
      "IDMessage INTEGER NOT NULL," +
      "AttachmentName TEXT NOT NULL," +
      "Size INTEGER NOT NULL);";

    /// <summary>
    /// Recipients are stored one address per row, keyed to the message by IDMessage.
    /// GetQuarantineMessagesForIDMailboxRoamingUser joins on this table, so a message with several
    /// matching recipient rows yields several joined rows.
    /// </summary>
    private string cCreateMessageRecipientTableString = "CREATE TABLE IF NOT EXISTS tblRecipient " +
      "(IDRecipient INTEGER PRIMARY KEY," +
      "IDMessage INTEGER NOT NULL," +
      "EmailAddress TEXT NOT NULL);";

    /// <summary>
    /// Each row records one communication session for a mailbox. The "last session" lookups order
    /// by IDCommsSession descending, so the highest ID counts as the newest session.
    /// </summary>
    private string cCreateCommSessionTableString = "CREATE TABLE IF NOT EXISTS tblCommSession " +
      "(IDCommsSession INTEGER PRIMARY KEY," +
      "IDMailbox INTEGER NOT NULL," +
      "CircuitType TEXT NOT NULL," +
      "ClientVersion TEXT NOT NULL," +
      "OSVersion TEXT NOT NULL," +
      "MachineName TEXT NOT NULL," +
      "TimeStart TEXT NOT NULL," +
      "TimeEnd TEXT NOT NULL," +
      "AmountTxToVessel INTEGER NOT NULL," +
      "AmountTxFromVessel INTEGER NOT NULL," +
      "SessionTxToVesselState INTEGER NOT NULL," +
      "SessionTxFromVesselState INTEGER NOT NULL);";

    /// <summary>
    /// Link table between sessions and messages, with one row per message carried in a session.
    /// GetListIDMessage reads it when archiving, and GetCommSessionToMessageList reads it when
    /// listing a session's messages.
    /// </summary>
    private string cCreateCommSessionToMessageTableString = "CREATE TABLE IF NOT EXISTS tblCommSessionToMessage " +
      "(ID INTEGER PRIMARY KEY," +
      "IDCommsSession INTEGER NOT NULL," +
      "IDMessage INTEGER NOT NULL);";

    /// <summary>
    /// Links a message to a mailbox with a per-mailbox State, so the same message can sit in
    /// several mailboxes with different states. Most list, archive and delete queries filter on
    /// this table's IDMailbox and State.
    /// </summary>
    private string cCreateMessageToMailboxTableString = "CREATE TABLE IF NOT EXISTS tblMessageToMailbox " +
      "(ID INTEGER PRIMARY KEY," +
      "IDMailbox INTEGER NOT NULL," +
      "IDMessage INTEGER NOT NULL," +
      "FileName TEXT NOT NULL," +
      "CompressionSize INTEGER NOT NULL," +
      "State INTEGER NOT NULL);";

    /// <summary>
    /// Holds free-form Name/Value pairs per session. GetLastCommSessionForMailbox reads the pair
    /// named ClientType from here.
    /// </summary>
    private string cCreateCommSessionAddInfoTableString = "CREATE TABLE IF NOT EXISTS tblCommSessionAddInfo " +
      "(ID INTEGER PRIMARY KEY," +
      "IDCommsSession INTEGER NOT NULL," +
      "Name TEXT NOT NULL," +
      "Value TEXT NOT NULL);";

    #endregion

    #region Singleton Implementation
 
    /// <summary>
    /// Holds the single instance for the whole process. The first GetInstance call with arguments
    /// fills it, and nothing in this class clears it.
    /// </summary>
    private static ICommsMessagesDAO cCommsMessagesDAO = null;

    /// <summary>
    /// Creates the instance only if none exists yet, so the sqlDatabase and createTables of later
    /// calls are ignored and the first caller's database is used by everyone. A constructor
    /// failure, such as a table creation error, is logged and rethrown before the assignment
    /// happens, leaving the field null so a later call can try again.
    /// </summary>
    public static ICommsMessagesDAO GetInstance(SQLDatabaseBase sqlDatabase, bool createTables)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetInstance()");
      try
      {
        if (cCommsMessagesDAO == null)
        {
          cCommsMessagesDAO = new CommsMessagesDAO(sqlDatabase, createTables);
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("CommsMessagesDAO::GetInstance", ex);
        throw ex;
      }

      return cCommsMessagesDAO;
    }

    /// <summary>
    /// Used by callers that run after start-up. It throws instead of creating anything, so the
    /// two-argument overload must have run first.
    /// </summary>
    public static ICommsMessagesDAO GetInstance()
    {
      if (cCommsMessagesDAO == null)
      {
        throw new Exception("CommsMessagesDAO::GetInstance() cCommsMessagesDAO not initialised");
      }
      return cCommsMessagesDAO;
    }

    #endregion

    /// <summary>
    /// Stores the database before creating tables, because CreateSQLTables runs its statements
    /// through mSQLDatabase.
    /// </summary>
    private CommsMessagesDAO(SQLDatabaseBase sqlDatabase, bool createTables)
    {
      using (TraceLogger.LogEntryExit(5, "CommsMessagesDAO()"))
      {
        mSQLDatabase = sqlDatabase;
        if (createTables)
        {
          CreateSQLTables();
        }
      }
    }

    /// <summary>
    /// Sends all create statements to ExecuteCommands as one list, in the order written. A new
    /// table is added by appending its statement to this list.
    /// </summary>
    private void CreateSQLTables()
    {
      List<String> commands = new List<string>
      {
        cCreateMessageTableString,
        cCreateMessageAttachmentTableString,
        cCreateMessageRecipientTableString,
        cCreateCommSessionTableString,
        cCreateCommSessionToMessageTableString,
        cCreateMessageToMailboxTableString,
        cCreateCommSessionAddInfoTableString,
        // add new SQL create table statements here
      };
      mSQLDatabase.ExecuteCommands(commands);
    }

    /// <summary>
    /// Chooses INSERT when IDMessage is 0 and otherwise an UPDATE of the row with that ID; both use
    /// the same field parameters. For example, a new message with IDMessage 0 whose insert
    /// generates ID 42 gets IDMessage set to 42 and returns 42. Saving the same object again then
    /// updates row 42 instead of adding a copy.
    /// </summary>
    public long SaveMessageData(MessageData messageData)
    {
      {
        TraceLogger.WriteLine(5, "CommsMessagesDAO::SaveMessageData()");
        String sqlQuery = String.Empty;
        SqlParameterList sqlParameterList = new SqlParameterList();
        if (messageData.IDMessage == 0)
        {
          {
            sqlQuery = "INSERT INTO tblMessage (MTS_ID,Sender,Subject,TimeStamp,Size,AttachmentCount,FromMailbox,HighPriority)" +
              " VALUES (@MTS_ID,@Sender,@Subject,@TimeStamp,@Size,@AttachmentCount,@FromMailbox,@HighPriority);";
          }
        }
        else
        {
          {
            sqlQuery = "UPDATE tblMessage SET MTS_ID=@MTS_ID,Sender=@Sender,Subject=@Subject,TimeStamp=@TimeStamp,Size=@Size,AttachmentCount=@AttachmentCount,FromMailbox=@FromMailbox,HighPriority=@HighPriority WHERE IDMessage=@IDMessage;";
            // Only the UPDATE's WHERE clause needs the key parameter, so it is added on this
            // branch alone.
            sqlParameterList.Add("@IDMessage", messageData.IDMessage);
          }
        }

        {
          sqlParameterList.Add("@MTS_ID", messageData.MTS_ID);
          sqlParameterList.Add("@Sender", messageData.Sender);
          sqlParameterList.Add("@Subject", messageData.Subject);
          sqlParameterList.Add("@TimeStamp", messageData.TimeStamp);
          sqlParameterList.Add("@Size", messageData.Size);
          sqlParameterList.Add("@AttachmentCount", messageData.AttachmentCount);
          sqlParameterList.Add("@FromMailbox", messageData.FromMailbox);
          sqlParameterList.Add("@HighPriority", messageData.HighPriority);
        }

        {
          // Both statements go through the same call. The returned insert ID is used only when the
          // row was new; for an update, the object's existing ID is returned unchanged.
          long lastInsertId = mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery, sqlParameterList);
          if (messageData.IDMessage == 0)
          {
            messageData.IDMessage = lastInsertId;
          }
          return messageData.IDMessage;
        }
      }
    }

    /// <summary>
    /// Returns false with a null message when no row has the ID; otherwise it builds MessageData
    /// from the first row. Callers must check the return value before using the out argument.
    /// </summary>
    public Boolean GetMessageDataByID(long IDMessage, out MessageData messageData)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetMessageDataByID()");
      Boolean returnValue = false;
      messageData = null;
      String sqlQuery = "SELECT * FROM tblMessage WHERE IDMessage=@IDMessage;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMessage", IDMessage);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        messageData = new MessageData(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Pages through the messages linked to one mailbox in any of the given states. totalNumRecord
    /// counts all such links, and totalNumDisplayRecords counts those that also match filterString.
    /// The returned list holds at most numEntries rows starting at startIndex, or is empty when
    /// nothing matches.
    /// </summary>
    public List<MessageDataForDisplay> GetMessagesByIDMailbox(int idMailbox, List<MessageInMailboxStateEnum> stateList, long startIndex, int numEntries, String orderBy, String sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetMessageDataByIDMailbox()");
      totalNumRecord = 0;
      totalNumDisplayRecords = 0;
      List<MessageDataForDisplay> messageDataList = new List<MessageDataForDisplay>();
      SqlParameterList sqlParameterList = new SqlParameterList();

      Boolean bMultipleStates = false;
      string stateString = string.Empty;
      // Builds one OR group with a numbered parameter per state, so state values never enter the
      // SQL text. For two states the group reads "(State =@State0) OR (State =@State1)", and
      // @State0 and @State1 are added to the list. The list is expected to hold at least one
      // state, because every query wraps this group in AND (...).
      for (int i = 0; i < stateList.Count; i++)
      {
        if (bMultipleStates)
        {
          stateString += " OR ";
        }
        string stateCode = "@State" + i.ToString();

        stateString += "(State =" + stateCode + ")";
        sqlParameterList.Add(stateCode, stateList[i]);
        bMultipleStates = true;
      }
      // This first count ignores filterString and does not join tblMessage, so it reflects every
      // link in the chosen states.
      String sqlQuery = "SELECT COUNT(*) FROM tblMessageToMailbox WHERE IDMailbox=@IDMailbox AND (" + stateString + ");";
      sqlParameterList.Add("@IDMailbox", idMailbox);

      totalNumRecord = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      // A null filterString means no filtering, and the display count equals the total. Any
      // non-null value, even an empty string, runs the filtered count. An empty string becomes the
      // pattern "%%", which matches every non-null value.
      if (filterString == null)
      {
        totalNumDisplayRecords = totalNumRecord;
      }
      else
      {
        sqlQuery = "SELECT Count(*) FROM tblMessageToMailbox INNER JOIN tblMessage USING (IDMessage)";
        sqlQuery += " WHERE (IDMailbox=@IDMailbox) AND (" + stateString + ")";
        sqlQuery += " AND ((Sender LIKE @filterString) OR (Subject LIKE @filterString) OR (TimeStamp LIKE @filterString));";
        // Wrapping the filter in % on both sides lets LIKE match it anywhere in the column. The
        // same parameter list already carries the state and mailbox values.
        sqlParameterList.Add("@filterString", "%" + filterString + "%");
        totalNumDisplayRecords = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      }
      // When the filtered count is 0, the row query is skipped and the empty list is returned.
      if (totalNumDisplayRecords > 0)
      {
        sqlQuery = "SELECT * FROM tblMessageToMailbox INNER JOIN tblMessage USING (IDMessage)";
        sqlQuery += " WHERE (IDMailbox=@IDMailbox) AND (" + stateString + ")";
        if (filterString != null)
        {
          sqlQuery += " AND ((Sender LIKE @filterString) OR (Subject LIKE @filterString) OR (Received LIKE @filterString))";
        }

        // Applies the sort direction to each comma-separated column, so orderBy "Sender,Subject"
        // with sortOrder "DESC" gives "Sender DESC,Subject DESC". orderBy must not be null,
        // because SafeOrderBy passes null through and Split needs a string.
        string orderByClause = string.Empty;
        foreach (string orderByString in SafeOrderBy(orderBy).Split(','))
        {
          if (orderByClause != string.Empty)
          {
            orderByClause += ",";
          }
          orderByClause += String.Format("{0} {1}", orderByString, SafeSortOrder(sortOrder));
        }

        // Uses the two-argument LIMIT offset, count form: startIndex 20 with numEntries 10 returns
        // rows 21 to 30 of the ordered result. Both values are numbers, so they are formatted
        // directly into the text.
        sqlQuery += String.Format(" ORDER BY {0} LIMIT {1}, {2};", orderByClause, startIndex, numEntries);

        // Each row holds the joined link and message columns, and MessageDataForDisplay is built
        // from them.
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows)
        {
          messageDataList.Add(new MessageDataForDisplay(dataRow));
        }
      }
      return messageDataList;
    }


    /// <summary>
    /// For one mailbox, lists the links in State 7 whose message has a recipient address exactly
    /// equal to roamingUser, joined with tblquarantine. The joins can return several rows per link,
    /// such as one per quarantine row. These rows are merged into one display object per link ID.
    /// </summary>
    public List<QuarantineMessageDataForDisplay> GetQuarantineMessagesForIDMailboxRoamingUser(int idMailbox, String roamingUser)
    {
      List<QuarantineMessageDataForDisplay> quarantineMessageList = new List<QuarantineMessageDataForDisplay>();

      String sqlQuery = 
        @"SELECT * FROM tblMessageToMailbox 
                                INNER JOIN tblMessage USING (IDMessage) 
                                INNER JOIN tblquarantine USING (IDMessage)
                                INNER JOIN tblRecipient USING (IDMessage)
                                WHERE tblMessageToMailbox.ID IN (SELECT ID FROM tblMessageToMailbox WHERE IDMailbox=@IDMailbox AND State=7) AND State=7 AND EmailAddress=@EmailAddress";

      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", idMailbox);
      sqlParameterList.Add("@EmailAddress", roamingUser);

      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      // With no rows, the empty list is returned without building the dictionary.
      if (dataTable.Rows.Count > 0)
      {
        Int32 idCount = 0;
        var quarantineMessageDictionary = new Dictionary<Int32, QuarantineMessageDataForDisplay>();
        Int32 id = 0;
        foreach (DataRow dataRow in dataTable.Rows)
        {
          // This first-row branch does the same work as the unseen-ID branch below, since the
          // dictionary is empty at that point. For each ID, the first row seen creates the object,
          // and every row, the first included, adds its reason. Three rows for link 15 therefore
          // give one object with three reasons.
          if (idCount == 0)
          {
            id = Convert.ToInt32(dataRow["ID"]);
            quarantineMessageDictionary.Add(id, new QuarantineMessageDataForDisplay(dataRow));
            quarantineMessageDictionary[id].AddReason(dataRow);
          }
          else
          {
            id = Convert.ToInt32(dataRow["ID"]);
            if (!quarantineMessageDictionary.ContainsKey(id))
            {
              quarantineMessageDictionary.Add(id, new QuarantineMessageDataForDisplay(dataRow));
              quarantineMessageDictionary[id].AddReason(dataRow);
            }
            else
            {
              quarantineMessageDictionary[id].AddReason(dataRow);
            }
          }
          idCount++;
        }
        // The result holds exactly one entry per distinct link ID found in the rows.
        foreach (QuarantineMessageDataForDisplay qmd in quarantineMessageDictionary.Values)
        {
          quarantineMessageList.Add(qmd);
        }
      }
      return quarantineMessageList;
    }

    /// <summary>
    /// Follows the same paging contract as GetMessagesByIDMailbox, but across every non-deleted
    /// mailbox in a mailbox group. With includeSubGroups it also covers all groups below that
    /// group. The counts use the caller's states. The row query also requires State 7, joins
    /// tblquarantine, and merges rows per link ID as GetQuarantineMessagesForIDMailboxRoamingUser
    /// does.
    /// </summary>
    public List<QuarantineMessageDataForDisplay> GetQuarantinedMessagesByIDMailboxGroup(int idMailboxGroup, List<MessageInMailboxStateEnum> stateList, long startIndex, int numEntries, String orderBy, String sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords, bool includeSubGroups = false)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetQuarantinedMessagesByIDMailboxGroup()");
      totalNumRecord = 0;
      totalNumDisplayRecords = 0;
      List<QuarantineMessageDataForDisplay> quarantineMessageList = new List<QuarantineMessageDataForDisplay>();
      SqlParameterList sqlParameterList = new SqlParameterList();

      Boolean bMultipleStates = false;
      string stateString = string.Empty;
      for (int i = 0; i < stateList.Count; i++)
      {
        if (bMultipleStates)
        {
          stateString += " OR ";
        }
        string stateCode = "@State" + i.ToString();

        stateString += "(State =" + stateCode + ")";
        // Casting through MessageStateEnum to Int32 keeps the underlying number, so the parameter
        // holds the state's integer value rather than an enum object.
        sqlParameterList.Add(stateCode, Convert.ToInt32((MessageStateEnum)stateList[i]));
        bMultipleStates = true;
      }

      String sqlQuery;
      if (includeSubGroups)
      {
        // The recursive CTE starts from the requested group and repeatedly adds groups whose
        // IDParent is already in the set, giving the whole subtree. For group 1 with child 2 and
        // grandchild 5 it yields 1, 2 and 5. Mailboxes whose Deleted is not 0 are left out.
        sqlQuery = @"SELECT COUNT(*) 
                           FROM tblMessageToMailbox 
                           WHERE IDMailbox IN 
                                        (SELECT tblMailbox.IDMailbox 
                                         FROM tblMailbox 
                                         WHERE IDMailboxGroup IN ( 
                                           WITH recursive groups AS (
                                              SELECT IDMailboxGroup FROM tblmailboxgroup WHERE idMailboxGroup = @IDMailboxGroup
                                              UNION All
                                              SELECT mbg.IDMailboxGroup FROM tblmailboxgroup as mbg, groups as g
                                              WHERE mbg.IDParent = g.idmailboxgroup
                                            )
                                            SELECT * FROM groups) 
                                          AND Deleted=0) 
                             AND (" + stateString + ");";
      }
      else
      {
        sqlQuery = @"SELECT COUNT(*) 
                           FROM tblMessageToMailbox 
                           WHERE IDMailbox IN (SELECT tblMailbox.IDMailbox FROM tblMailbox WHERE IDMailboxGroup=@IDMailboxGroup AND Deleted=0) 
                             AND (" + stateString + ");";
      }
      // The same parameter list is reused for all three queries, so @IDMailboxGroup, the states
      // and, later, @filterString are present when each query runs.
      sqlParameterList.Add("@IDMailboxGroup", idMailboxGroup);

      totalNumRecord = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      if (filterString == null)
      {
        totalNumDisplayRecords = totalNumRecord;
      }
      else
      {
        // The filtered count joins tblMessage so that Sender, Subject and TimeStamp can be
        // matched. Both variants wrap a GROUP BY(ID) query in an outer count.
        if (includeSubGroups)
        {
          // The inner GROUP BY(ID) gives one row per link row, and the outer COUNT(*) counts
          // those rows.
          sqlQuery = @"SELECT COUNT(*) FROM (SELECT COUNT(*) 
                                FROM tblMessageToMailbox 
                                    INNER JOIN tblMessage USING (IDMessage)
                                WHERE IDMailbox IN 
                                        (SELECT tblMailbox.IDMailbox 
                                         FROM tblMailbox 
                                         WHERE IDMailboxGroup IN ( 
                                           WITH recursive groups AS (
                                              SELECT IDMailboxGroup FROM tblmailboxgroup WHERE idMailboxGroup = @IDMailboxGroup
                                              UNION All
                                              SELECT mbg.IDMailboxGroup FROM tblmailboxgroup as mbg, groups as g
                                              WHERE mbg.IDParent = g.idmailboxgroup
                                            )
                                            SELECT * FROM groups) 
                                          AND Deleted=0) 
                                  AND (" + stateString + @")
                                  AND ((Sender LIKE @filterString) OR (Subject LIKE @filterString) OR (TimeStamp LIKE @filterString))
                                GROUP BY(ID)) AS grouped; ";
        }
        else
        {
          sqlQuery = @"SELECT COUNT(*) FROM (SELECT Count(*) FROM tblMessageToMailbox INNER JOIN tblMessage USING (IDMessage)
                                WHERE ((IDMailbox IN (SELECT tblMailbox.IDMailbox FROM tblMailbox WHERE IDMailboxGroup=@IDMailboxGroup AND Deleted=0)) AND (" + stateString + @"))
                                  AND ((Sender LIKE @filterString) OR (Subject LIKE @filterString) OR (TimeStamp LIKE @filterString))
                                GROUP BY(ID)) AS grouped; ";
        }

        // Added only at this point, after the unfiltered count has already run. It stays in the
        // list for the row query below.
        sqlParameterList.Add("@filterString", "%" + filterString + "%");
        totalNumDisplayRecords = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      }

      // As in the mailbox listing, no row query runs when the filtered count is 0.
      if (totalNumDisplayRecords > 0)
      {
        string orderByClause = string.Empty;
        foreach (string orderByString in SafeOrderBy(orderBy).Split(','))
        {
          if (orderByClause != string.Empty)
          {
            orderByClause += ",";
          }
          orderByClause += String.Format("{0} {1}", orderByString, SafeSortOrder(sortOrder));
        }

        // This fixed condition goes into the ID subquery, while the caller's states are applied in
        // the outer WHERE, so a row must pass both. If no entry in the state list has the value 7,
        // no row can match.
        String stateMsgString = "(State=7)";
        // Returns SQL text only. It names @IDMailboxGroup, which is already in the parameter list,
        // and it receives includeSubGroups so the subquery covers the same groups as the counts.
        string inStateString = GetMessagesInMailboxQuery(stateMsgString, includeSubGroups);

        sqlQuery =
@"
                    SELECT * FROM tblMessageToMailbox 
                        INNER JOIN tblMessage USING (IDMessage) 
                        INNER JOIN tblquarantine USING (IDMessage)
                    WHERE (tblMessageToMailbox.ID IN (" + inStateString + @"))
                    AND (" + stateString + ")";

        if (filterString != null)
        {
          sqlQuery += " AND ((Sender LIKE @filterString) OR (Subject LIKE @filterString) OR (Received LIKE @filterString))";
        }

        // The row query gets only an ORDER BY, using the per-column direction built above.
        sqlQuery += String.Format(" ORDER BY {0};", orderByClause);

        // Rows are grouped per link ID in the same way as in
        // GetQuarantineMessagesForIDMailboxRoamingUser.
        DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
        if (dataTable.Rows.Count > 0)
        {
          Int32 idCount = 0;
          var quarantineMessageDictionary = new Dictionary<Int32, QuarantineMessageDataForDisplay>();
          Int32 id = 0;
          foreach (DataRow dataRow in dataTable.Rows)
          {
            if (idCount == 0)
            {
              id = Convert.ToInt32(dataRow["ID"]);
              quarantineMessageDictionary.Add(id, new QuarantineMessageDataForDisplay(dataRow));
              quarantineMessageDictionary[id].AddReason(dataRow);
            }
            else
            {
              id = Convert.ToInt32(dataRow["ID"]);
              if (!quarantineMessageDictionary.ContainsKey(id))
              {
                quarantineMessageDictionary.Add(id, new QuarantineMessageDataForDisplay(dataRow));
                quarantineMessageDictionary[id].AddReason(dataRow);
              }
              else
              {
                quarantineMessageDictionary[id].AddReason(dataRow);
              }
            }
            idCount++;
          }
          foreach (QuarantineMessageDataForDisplay qmd in quarantineMessageDictionary.Values)
          {
            quarantineMessageList.Add(qmd);
          }
        }
      }

      return quarantineMessageList;
    }

    private string GetMessagesInMailboxQuery(string stateStr, bool includeSubGroups = false)
    {
      string stateString;
      if (includeSubGroups)
      {
        stateString = @"
                SELECT tblMessageToMailbox.ID 
                FROM tblMessageToMailbox 
                WHERE IDMailbox IN 
                    (SELECT tblMailbox.IDMailbox FROM tblMailbox WHERE IDMailboxGroup in (WITH recursive groups AS (
                                              SELECT IDMailboxGroup FROM tblmailboxgroup WHERE idMailboxGroup = @IDMailboxGroup
                                              UNION All
                                              SELECT mbg.IDMailboxGroup FROM tblmailboxgroup as mbg, groups as g
                                              WHERE mbg.IDParent = g.idmailboxgroup
                                            )
                                            SELECT * FROM groups) AND Deleted=0) 
                AND " + stateStr;
      }
      else
      {
        stateString = @"
                SELECT tblMessageToMailbox.ID 
                FROM tblMessageToMailbox 
                WHERE IDMailbox IN 
                    (SELECT tblMailbox.IDMailbox FROM tblMailbox WHERE IDMailboxGroup=@IDMailboxGroup AND Deleted=0) 
                AND " + stateStr;
      }
      return stateString;
    }

    private string GetMessagesInMailboxIndexString(int idMailboxGroup, string stateStr, String orderBy, long startIndex, int numEntries, bool includeSubGroups = false)
    {
      SqlParameterList sqlParameterList = new SqlParameterList();
      string returnValue = "()";
      string sqlQueryId;
      if (includeSubGroups)
      {
        sqlQueryId = @"
                SELECT tblMessageToMailbox.ID 
                FROM tblMessageToMailbox 
                WHERE IDMailbox IN 
                    (SELECT tblMailbox.IDMailbox FROM tblMailbox WHERE IDMailboxGroup in (WITH recursive groups AS (
                                              SELECT IDMailboxGroup FROM tblmailboxgroup WHERE idMailboxGroup = @IDMailboxGroup
                                              UNION All
                                              SELECT mbg.IDMailboxGroup FROM tblmailboxgroup as mbg, groups as g
                                              WHERE mbg.IDParent = g.idmailboxgroup
                                            )
                                            SELECT * FROM groups) AND Deleted=0) 
                AND " + stateStr;
      }
      else
      {
        sqlQueryId = @"
                SELECT tblMessageToMailbox.ID 
                FROM tblMessageToMailbox 
                WHERE IDMailbox IN 
                    (SELECT tblMailbox.IDMailbox FROM tblMailbox WHERE IDMailboxGroup=@IDMailboxGroup AND Deleted=0) 
                AND " + stateStr;
      }

      // Only the cleaned column list is used here; no sort direction is appended.
      sqlQueryId += String.Format(" ORDER BY {0} LIMIT {1},{2};", SafeOrderBy(orderBy), startIndex, numEntries);

      sqlParameterList.Add("@IDMailboxGroup", idMailboxGroup);

      try
      {
        DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQueryId, sqlParameterList);
        if (dataTable.Rows.Count > 0)
        {
          StringBuilder idString = new StringBuilder();
          string comma = "";
          foreach (DataRow dr in dataTable.Rows)
          {
            idString.Append(comma);
            idString.Append(dr["ID"].ToString());
            comma = ",";
          }
          // Each ID is preceded by the comma string, which is empty for the first ID, so the list
          // has no leading or trailing comma.
          returnValue = "(" + idString.ToString() + ")";
        }
      }
      catch (Exception ex)
      {
        Ixmeren.TraceLib.Logger.LogException("CommsMessagesDAO::GetMessagesInMailboxIndexString()", ex);
        returnValue = "()";
      }
      return returnValue;
    }

    /// <summary>
    /// Searches one mailbox's messages by the fields of msgSearchCriteria and pages the result like
    /// the other list methods. Criteria left as DateTime.MinValue or string.Empty count as unset
    /// and add no condition. All conditions are collected in queryReference, which is reused
    /// unchanged as the WHERE clause of both counts and the row query.
    /// </summary>
    public List<MessageDataForDisplay> GetMessagesBySearch(MsgSearchCriteria msgSearchCriteria, long startIndex, int numEntries, String orderBy, String sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords)
    {
      totalNumRecord = 0;
      totalNumDisplayRecords = 0;
      List<MessageDataForDisplay> messageDataList = new List<MessageDataForDisplay>();
      SqlParameterList sqlParameterList = new SqlParameterList();

      // The mailbox restriction appears both here and in each join's ON clause, and both use
      // @IDMailbox.
      string queryReference = "Msg.IDMessage IN (SELECT IDMessage FROM tblMessageToMailbox WHERE IDMailbox=@IDMailbox)";
      sqlParameterList.Add("@IDMailbox", msgSearchCriteria.IDMailBox);

      queryReference += " AND (";
      Boolean bMultipleStates = false;
      // Builds the same numbered-state OR group as GetMessagesByIDMailbox. It uses the MsgToMb
      // alias because both tblMessage and tblMessageToMailbox are in scope.
      for (int i = 0; i < msgSearchCriteria.StateList.Count; i++)
      {
        if (bMultipleStates)
        {
          queryReference += " OR ";
        }
        string stateCode = "@State" + i.ToString();

        queryReference += "(MsgToMb.State =" + stateCode + ")";
        sqlParameterList.Add(stateCode, msgSearchCriteria.StateList[i]);
        bMultipleStates = true;
      }
      queryReference += ")";


      // The tblMessage subquery is added only when at least one of its four conditions is set, so
      // its WHERE is never empty.
      if ((msgSearchCriteria.FromDate != DateTime.MinValue) ||
        (msgSearchCriteria.ToDate != DateTime.MinValue) ||
        (msgSearchCriteria.Subject != string.Empty) ||
        (msgSearchCriteria.SenderEmailAddress != string.Empty))
      {
        queryReference += " AND Msg.IDMessage IN (SELECT MsgData.IDMessage FROM tblMessage AS MsgData WHERE ";
        // bFirstMsgCondition becomes true once a condition has been written, and each later
        // condition then gets AND before it. With only Subject and sender set, the subquery reads
        // "(MsgData.Subject LIKE @Subject) AND (MsgData.Sender LIKE @Sender)". FromDate is
        // inclusive and ToDate exclusive, both applied to Received.
        Boolean bFirstMsgCondition = false;

        if (msgSearchCriteria.FromDate != DateTime.MinValue)//From
        {
          queryReference += "(MsgData.Received >= @FromDate)";
          sqlParameterList.Add("@FromDate", msgSearchCriteria.FromDate);
          bFirstMsgCondition = true;
        }

        if (msgSearchCriteria.ToDate != DateTime.MinValue)//To
        {
          if (bFirstMsgCondition)
          {
            queryReference += " AND ";
          }
          queryReference += "(MsgData.Received < @ToDate)";
          sqlParameterList.Add("@ToDate", msgSearchCriteria.ToDate);
          bFirstMsgCondition = true;
        }

        if (msgSearchCriteria.Subject != string.Empty)//Subject
        {
          if (bFirstMsgCondition)
          {
            queryReference += " AND ";
          }
          queryReference += "(MsgData.Subject LIKE @Subject)";
          sqlParameterList.Add("@Subject", "%" + msgSearchCriteria.Subject + "%");
          bFirstMsgCondition = true;
        }

        if (msgSearchCriteria.SenderEmailAddress != string.Empty)//Sender Email Address
        {
          if (bFirstMsgCondition)
          {
            queryReference += " AND ";
          }
          queryReference += "(MsgData.Sender LIKE @Sender)";
          sqlParameterList.Add("@Sender", "%" + msgSearchCriteria.SenderEmailAddress + "%");
          bFirstMsgCondition = true;
        }

        queryReference += ")";
      }

      // Attachment and recipient criteria match substrings in their own tables through IN
      // subqueries. A message therefore qualifies if any one of its attachments or recipients
      // matches.
      if (msgSearchCriteria.AttachmentName != string.Empty)//hasAttachmentName
      {
        queryReference += " AND Msg.IDMessage IN (SELECT attach.IDMessage FROM tblAttachment AS attach WHERE attach.AttachmentName LIKE @AttachmentName)";
        sqlParameterList.Add("@AttachmentName", "%" + msgSearchCriteria.AttachmentName + "%");
      }

      if (msgSearchCriteria.RecipientEmailAddress != string.Empty)//hasRecipient
      {
        queryReference += " AND Msg.IDMessage IN (SELECT recipient.IDMessage FROM tblRecipient AS recipient WHERE recipient.EmailAddress LIKE @RecipientName)";
        sqlParameterList.Add("@RecipientName", "%" + msgSearchCriteria.RecipientEmailAddress + "%");
      }

      // The mailbox test sits in the join's ON clause; for an inner join this filters the same way
      // as placing it in WHERE.
      String sqlQuery = "SELECT Count(*) FROM tblMessage As Msg INNER JOIN tblMessageToMailbox As MsgToMb ON (Msg.IDMessage=MsgToMb.IDMessage) AND (MsgToMb.IDMailbox=@IDMailbox)";
      sqlQuery += " WHERE " + queryReference + ";";

      totalNumRecord = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      if (filterString == null)
      {
        totalNumDisplayRecords = totalNumRecord;
      }
      else
      {
        // The filter is also placed in the ON clause ahead of WHERE, which for an inner join keeps
        // only rows that satisfy it.
        sqlQuery = "SELECT Count(*) FROM tblMessage As Msg INNER JOIN tblMessageToMailbox As MsgToMb ON (Msg.IDMessage=MsgToMb.IDMessage) AND (MsgToMb.IDMailbox=@IDMailbox)";
        sqlQuery += " AND( (Msg.Sender LIKE @filterString) OR (Msg.Subject LIKE @filterString) OR (Msg.Received LIKE @filterString))";
        sqlQuery += " WHERE " + queryReference + ";";
        sqlParameterList.Add("@filterString", "%" + filterString + "%");
        totalNumDisplayRecords = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      }
      if (totalNumDisplayRecords > 0)
      {
        sqlQuery = "SELECT Msg.*, MsgToMb.* FROM tblMessage As Msg INNER JOIN tblMessageToMailbox As MsgToMb ON (Msg.IDMessage=MsgToMb.IDMessage) AND (MsgToMb.IDMailbox=@IDMailbox)";
        if (filterString != null)
        {
          sqlQuery += " AND( (Msg.Sender LIKE @filterString) OR (Msg.Subject LIKE @filterString) OR (Msg.Received LIKE @filterString) )";
        }
        // Here the cleaned orderBy is used as one string with the direction appended once, so
        // "Sender,Subject" with "DESC" becomes "Sender,Subject DESC" and only the last column is
        // descending.
        sqlQuery += " WHERE " + queryReference + " ORDER BY " + SafeOrderBy(orderBy) + " " + SafeSortOrder(sortOrder) + " LIMIT " + startIndex.ToString() + "," + numEntries.ToString() + ";";
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows)
        {
          messageDataList.Add(new MessageDataForDisplay(dataRow));
        }
      }
      return messageDataList;
    }

    #region MessageToMailbox

    /// <summary>
    /// Inserts when ID is 0, with Created set by the database's CURRENT_TIMESTAMP(). Otherwise it
    /// updates the row and leaves Created as it was. State is stored as its integer value, and a
    /// new row's generated ID is written back and returned.
    /// </summary>
    public long SaveMessageToMailbox(MessageToMailbox messageToMailbox)
    {
      {
        TraceLogger.WriteLine(5, "CommsMessagesDAO::SaveMessageToMailbox()");
        String sqlQuery = String.Empty;
        SqlParameterList sqlParameterList = new SqlParameterList();


        if (messageToMailbox.ID == 0)
        {
          sqlQuery = "INSERT INTO tblMessageToMailbox (Created,IDMailbox,IDMessage,FileName,CompressionSize,State,AlteredBy,RemoteMachine)" +
            " VALUES (CURRENT_TIMESTAMP(),@IDMailbox,@IDMessage,@FileName,@CompressionSize,@State,@AlteredBy,@RemoteMachine);";
        }
        else
        {
          sqlQuery = "UPDATE tblMessageToMailbox SET IDMailbox=@IDMailbox,IDMessage=@IDMessage,FileName=@FileName,CompressionSize=@CompressionSize,State=@State,AlteredBy=@AlteredBy,RemoteMachine=@RemoteMachine WHERE ID=@ID;";
          sqlParameterList.Add("@ID", messageToMailbox.ID);
        }

        sqlParameterList.Add("@IDMailbox", messageToMailbox.IDMailbox);
        sqlParameterList.Add("@IDMessage", messageToMailbox.IDMessage);
        sqlParameterList.Add("@FileName", messageToMailbox.FileName);
        sqlParameterList.Add("@CompressionSize", messageToMailbox.CompressionSize);
        sqlParameterList.Add("@State", (int)messageToMailbox.State);
        sqlParameterList.Add("@AlteredBy", messageToMailbox.AlteredBy);
        sqlParameterList.Add("@RemoteMachine", messageToMailbox.RemoteMachine);

        long lastInsertId = mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery, sqlParameterList);
        if (messageToMailbox.ID == 0)
        {
          messageToMailbox.ID = lastInsertId;
        }
        return messageToMailbox.ID;
      }
    }

    /// <summary>
    /// Reads one link row by its own primary key, returning false and a null out argument when it
    /// is missing.
    /// </summary>
    public Boolean GetMessageToMailBoxByID(long id, out MessageToMailbox messageToMailbox)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetMessageToMailBoxByID()");
      Boolean returnValue = false;
      messageToMailbox = null;
      String sqlQuery = "SELECT * FROM tblMessageToMailbox WHERE ID=@ID;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@ID", id);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        messageToMailbox = new MessageToMailbox(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Matches on IDMessage only. A message linked to several mailboxes has several rows, and with
    /// no ORDER BY, whichever row the database returns first is used.
    /// </summary>
    public Boolean GetMessageToMailBoxByMessageID(long id, out MessageToMailbox messageToMailbox)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetMessageToMailBoxByID()");
      Boolean returnValue = false;
      messageToMailbox = null;
      String sqlQuery = "SELECT * FROM tblMessageToMailbox WHERE IDMessage=@ID;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@ID", id);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        messageToMailbox = new MessageToMailbox(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Narrows the message lookup to rows with the stored file name. The first such row is used.
    /// </summary>
    public Boolean GetMessageToMailBoxByMessageIDAndFilename(long id, string filename, out MessageToMailbox messageToMailbox)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetMessageToMailBoxByMessageIDAndFilename()");
      Boolean returnValue = false;
      messageToMailbox = null;
      String sqlQuery = "SELECT * FROM tblMessageToMailbox WHERE IDMessage=@ID AND Filename=@Filename;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@ID", id);
      sqlParameterList.Add("@Filename", filename);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        messageToMailbox = new MessageToMailbox(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Returns every link in one mailbox with exactly the given state, as an empty list when there
    /// are none.
    /// </summary>
    public List<MessageToMailbox> GetMessageToMailBoxListByMailboxIDAndState(int idMailbox, MessageInMailboxStateEnum state)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetMessageToMailBoxListByMailboxIDAndState()");
      List<MessageToMailbox> messageToMailboxList = new List<MessageToMailbox>();
      SqlParameterList sqlParameterList = new SqlParameterList();
      String sqlQuery = "SELECT * FROM tblMessageToMailbox WHERE (IDMailbox=@IDMailbox) AND (State=@State);";
      sqlParameterList.Add("@IDMailbox", idMailbox);
      sqlParameterList.Add("@State", (int)state);
      foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows )
      {
        messageToMailboxList.Add(new MessageToMailbox(dataRow));
      }
      return messageToMailboxList;
    }

    /// <summary>
    /// Returns the link ID for a mailbox and message pair, or 0 when no row exists. Any exception
    /// is logged and also yields 0, including a failed cast when the scalar is not a boxed long.
    /// The result 0 therefore covers both cases.
    /// </summary>
    public long GetMessageToMailBoxIDByIDMailboxAndIDMessage(int idMailbox, long idMessage)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetMessageToMailBoxIDByIDMailboxAndIDMessage({0}, {1})", idMailbox, idMessage);
      SqlParameterList sqlParameterList = new SqlParameterList();
      string sqlQuery = "SELECT tblMessageToMailbox.ID FROM tblMessageToMailbox WHERE (IDMailbox=@IDMailbox) AND (IDMessage=@IDMessage);";
      sqlParameterList.Add("@IDMailbox", idMailbox);
      sqlParameterList.Add("@IDMessage", idMessage);
      long idMessageToMailbox = 0;
      try
      {
        object returnValue = mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList);
        if (returnValue != null)
        {
          idMessageToMailbox = (long)returnValue;
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("CommsMessagesDAO::GetMessageToMailBoxIDByIDMailboxAndIDMessage", ex);
      }
      return idMessageToMailbox;
    }

    /// <summary>
    /// Performs the same lookup keyed by message and file name instead of mailbox. Missing rows and
    /// errors both return 0, and it traces at level 1 rather than 5.
    /// </summary>
    public long GetMessageToMailBoxIDByFilename(string filename, long idMessage)
    {
      TraceLogger.WriteLine(1, "CommsMessagesDAO::GetMessageToMailBoxIDByFilename({0}, {1})", filename, idMessage);
      SqlParameterList sqlParameterList = new SqlParameterList();
      string sqlQuery = "SELECT tblMessageToMailbox.ID FROM tblMessageToMailbox WHERE IDMessage = @IDMessage AND Filename = @Filename;";
      sqlParameterList.Add("@IDMessage", idMessage);
      sqlParameterList.Add("@Filename", filename);
      long idMessageToMailbox = 0;
      try
      {
        object returnValue = mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList);
        if (returnValue != null)
        {
          idMessageToMailbox = (long)returnValue;
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("CommsMessagesDAO::GetMessageToMailBoxIDByFilename", ex);
      }
      return idMessageToMailbox;
    }


    #endregion 

    /// <summary>
    /// Inserts when IDRecipient is 0 and updates otherwise, writing a new row's generated ID back,
    /// as SaveMessageData does.
    /// </summary>
    public long SaveRecipient(MsgRecipient recipient)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::SaveRecipient()");
      String sqlQuery = String.Empty;
      SqlParameterList sqlParameterList = new SqlParameterList();
      if (recipient.IDRecipient == 0)
      {
        sqlQuery = "INSERT INTO tblRecipient (IDMessage,EmailAddress) VALUES (@IDMessage,@EmailAddress);";
      }
      else
      {
        sqlQuery = "UPDATE tblRecipient SET IDMessage=@IDMessage,EmailAddress=@EmailAddress WHERE IDRecipient=@IDRecipient;";
        sqlParameterList.Add("@IDRecipient", recipient.IDRecipient);
      }
      sqlParameterList.Add("@IDMessage", recipient.IDMessage);
      sqlParameterList.Add("@EmailAddress", recipient.EmailAddress);

      long lastInsertId = mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery, sqlParameterList);
      if (recipient.IDRecipient == 0)
      {
        recipient.IDRecipient = lastInsertId;
      }
      return recipient.IDRecipient;
    }


    /// <summary>
    /// Looks up a single recipient by its own ID, returning false and null when it is absent.
    /// </summary>
    public Boolean GetRecipientByID(long idRecipient, out MsgRecipient recipient)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetRecipientByID()");
      Boolean returnValue = false;
      recipient = null;
      String sqlQuery = "SELECT * FROM tblRecipient WHERE IDRecipient=@IDRecipient;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDRecipient", idRecipient);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        recipient = new MsgRecipient(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Returns every recipient row of one message, or an empty list when it has none.
    /// </summary>
    public List<MsgRecipient> GetRecipients(long idMessage)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetRecipients()");
      List<MsgRecipient> recipientList = new List<MsgRecipient>();
      String sqlQuery = "SELECT * FROM tblRecipient WHERE IDMessage=@IDMessage;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMessage", idMessage);
      foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows )
      {
        recipientList.Add(new MsgRecipient(dataRow));
      }
      return recipientList;
    }

    /// <summary>
    /// Inserts when IDAttachment is 0 and updates otherwise. A new attachment gets the generated ID
    /// written back and returned.
    /// </summary>
    public long SaveAttachment(MsgAttachment attachment)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::SaveAttachment()");
      String sqlQuery = String.Empty;
      SqlParameterList sqlParameterList = new SqlParameterList();
      if (attachment.IDAttachment == 0)
      {
        sqlQuery = "INSERT INTO tblAttachment (IDMessage, AttachmentName, Size) VALUES (@IDMessage, @AttachmentName, @Size);";
      }
      else
      {
        sqlQuery = "UPDATE tblAttachment SET IDMessage=@IDMessage, AttachmentName=@AttachmentName, Size=@Size WHERE IDAttachment=@IDAttachment;";
        sqlParameterList.Add("@IDAttachment", attachment.IDAttachment);
      }
      sqlParameterList.Add("@IDMessage", attachment.IDMessage);
      sqlParameterList.Add("AttachmentName", attachment.AttachmentName);
      sqlParameterList.Add("Size", attachment.Size);
      long lastInsertId = mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery, sqlParameterList);
      if (attachment.IDAttachment == 0)
      {
        attachment.IDAttachment = lastInsertId;
      }
      return attachment.IDAttachment;
    }

    /// <summary>
    /// Looks up a single attachment by its own ID, returning false and null when it is absent.
    /// </summary>
    public Boolean GetAttachmentByID(long idAttachment, out MsgAttachment attachment)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetAttachmentByID()");
      Boolean returnValue = false;
      attachment = null;
      String sqlQuery = "SELECT * FROM tblAttachment WHERE IDAttachment=@IDAttachment;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDAttachment", idAttachment);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        attachment = new MsgAttachment(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Returns every attachment row of one message, or an empty list when it has none.
    /// </summary>
    public List<MsgAttachment> GetAttachments(long idMessage)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetAttachments()");
      List<MsgAttachment> attachmentList = new List<MsgAttachment>();
      String sqlQuery = "SELECT * FROM tblAttachment WHERE IDMessage=@IDMessage;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMessage", idMessage);
      foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows )
      {
        attachmentList.Add(new MsgAttachment(dataRow));
      }
      return attachmentList;
    }

    /// <summary>
    /// Convenience overload that discards the first-connection flag; the initial true is
    /// overwritten by the out call.
    /// </summary>
    public long SaveCommSession(CommsSession commSession)
    {
      bool boolPreviouslyConnected = true;
      return SaveCommSession(commSession, out boolPreviouslyConnected);
    }

    /// <summary>
    /// Always inserts a new session row, whatever IDCommsSession holds, and stores the generated ID
    /// on the object. First it checks tblMailboxFirstConnect. If the mailbox has no row there, a
    /// row holding the new session ID and TimeEnd is written, recording the mailbox's first
    /// session. boolPreviouslyConnected tells the caller which case happened.
    /// </summary>
    public long SaveCommSession(CommsSession commSession, out bool boolPreviouslyConnected)
    {
      using( TraceLogger.LogEntryExit(3, "CommsMessagesDAO::SaveCommSession()"))
      {
        String sqlQuery = String.Empty;
        String sqlQuery2 = String.Empty;
        SqlParameterList sqlParameterList = new SqlParameterList();

        // check to see if mailbox has previously connected
        boolPreviouslyConnected = PreviouslyConnected(commSession.IDMailbox);

        sqlQuery = "INSERT INTO tblCommSession (IDMailbox,CircuitType,ClientVersion,OSVersion,MachineName,ClientTimeStart,TimeStart,TimeEnd,AmountTxToVessel,AmountTxFromVessel,SessionTxFromVesselState,SessionTxToVesselState) VALUES (@IDMailbox,@CircuitType,@ClientVersion,@OSVersion,@MachineName,@ClientTimeStart,@TimeStart,@TimeEnd,@AmountTxToVessel,@AmountTxFromVessel,@SessionTxFromVesselState,@SessionTxToVesselState);";

        sqlParameterList.Add("@IDMailbox", commSession.IDMailbox);
        sqlParameterList.Add("@CircuitType", commSession.CircuitType);
        sqlParameterList.Add("@ClientVersion", commSession.ClientVersion);
        sqlParameterList.Add("@OSVersion", commSession.OSVersion);
        sqlParameterList.Add("@MachineName", commSession.MachineName);
        sqlParameterList.Add("@ClientTimeStart", commSession.ClientTimeStart);
        sqlParameterList.Add("@TimeStart", commSession.TimeStart);
        sqlParameterList.Add("@TimeEnd", commSession.TimeEnd);
        sqlParameterList.Add("@AmountTxToVessel", commSession.AmountTxToVessel);
        sqlParameterList.Add("@AmountTxFromVessel", commSession.AmountTxFromVessel);
        sqlParameterList.Add("@SessionTxFromVesselState", (int)commSession.SessionTxFromVesselState);
        sqlParameterList.Add("@SessionTxToVesselState", (int)commSession.SessionTxToVesselState);

        // The first-connect row needs the new session ID, so it can only be written after this
        // insert.
        commSession.IDCommsSession = mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery, sqlParameterList);
        if (!boolPreviouslyConnected)
        {
          sqlQuery2 = "INSERT INTO tblMailboxFirstConnect VALUES (NULL, @IDSession, @IDMailbox, @SessionDate);";

          // The parameter list from the session insert is reused, so @IDMailbox is already present
          // for the second statement.
          sqlParameterList.Add("@IDSession", commSession.IDCommsSession);
          sqlParameterList.Add("@SessionDate", commSession.TimeEnd);
          // save to database but don't return an id value as this is not the table of interest!
          mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery2, sqlParameterList);
        }

        return commSession.IDCommsSession;
      }
    }

    /// <summary>
    /// Looks up one session by its ID, returning false and null when it is absent.
    /// </summary>
    public Boolean GetCommSessionByID(long idCommsSession, out CommsSession commSession)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetCommSessionByID()");
      Boolean returnValue = false;
      commSession = null;
      String sqlQuery = "SELECT * FROM tblCommSession WHERE IDCommsSession=@IDCommsSession;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDCommsSession", idCommsSession);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        commSession = new CommsSession(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Pages one mailbox's sessions. The filter matches TimeEnd or CircuitType as substrings, and
    /// ordering uses one cleaned column string with a single direction, as in GetMessagesBySearch.
    /// </summary>
    public List<CommsSession> GetCommSessionsByMailBoxID(int idMailBox, long startIndex, int numEntries, String orderBy, String sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetCommSessionsByMailBoxID()");
      totalNumRecord = 0;
      totalNumDisplayRecords = 0;
      List<CommsSession> commSessionList = new List<CommsSession>();
      String sqlQuery = "SELECT Count(*) FROM tblCommSession WHERE IDMailbox=@IDMailbox;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", idMailBox);
      totalNumRecord = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      if (filterString == null)
      {
        totalNumDisplayRecords = totalNumRecord;
      }
      else
      {
        sqlQuery = "SELECT Count(*) FROM tblCommSession WHERE (IDMailbox=@IDMailbox)";
        sqlQuery += " AND( (TimeEnd LIKE @filterString) OR (CircuitType LIKE @filterString) )";
        sqlQuery += ";";
        sqlParameterList.Add("@filterString", "%" + filterString + "%");
        totalNumDisplayRecords = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      }
      if (totalNumDisplayRecords > 0)
      {
        sqlQuery = "SELECT * FROM tblCommSession WHERE IDMailbox=@IDMailbox";
        if (filterString != null)
        {
          sqlQuery += " AND( (TimeEnd LIKE @filterString) OR (CircuitType LIKE @filterString) )";
        }
        sqlQuery += " ORDER BY " + SafeOrderBy(orderBy) + " " + SafeSortOrder(sortOrder) + " LIMIT " + startIndex.ToString() + "," + numEntries.ToString() + ";";
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows )
        {
          commSessionList.Add(new CommsSession(dataRow));
        }
      }
      return commSessionList;
    }

    /// <summary>
    /// Inserts or updates a session-to-message link, keyed on ID, with 0 meaning a new row.
    /// </summary>
    public long SaveCommSessionToMessage(CommsSessionToMessage commSessionToMessage)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::SaveCommSessionToMessage()");
      String sqlQuery = String.Empty;
      SqlParameterList sqlParameterList = new SqlParameterList();
      if (commSessionToMessage.ID == 0)
      {
        sqlQuery = "INSERT INTO tblCommSessionToMessage (IDCommsSession,IDMessage) VALUES (@IDCommsSession,@IDMessage);";
      }
      else
      {
        sqlQuery = "UPDATE tblCommSessionToMessage SET IDCommsSession=@IDCommsSession,IDMessage=@IDMessage WHERE ID=@ID;";
        sqlParameterList.Add("@ID", commSessionToMessage.ID);
      }
      sqlParameterList.Add("@IDCommsSession", commSessionToMessage.IDCommsSession);
      sqlParameterList.Add("@IDMessage", commSessionToMessage.IDMessage);
      long lastInsertId = mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery, sqlParameterList);
      if (commSessionToMessage.ID == 0)
      {
        commSessionToMessage.ID = lastInsertId;
      }
      return commSessionToMessage.ID;
    }

    public Boolean GetCommSessionToMessageByID(long id, out CommsSessionToMessage commSessionToMessage)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetCommSessionToMessageByID()");
      Boolean returnValue = false;
      commSessionToMessage = null;
      String sqlQuery = "SELECT * FROM tblCommSessionToMessage WHERE ID=@ID;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@ID", id);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        commSessionToMessage = new CommsSessionToMessage(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Lists the messages carried in one session, and the total counts the session's link rows. The
    /// RIGHT JOIN keeps every message of the session even when no message-to-mailbox row exists for
    /// the session's mailbox; the joined columns are then NULL. With a filter, the WHERE on Sender
    /// and Subject drops such rows, since LIKE on NULL is not true.
    /// </summary>
    public List<MessageDataForDisplay> GetCommSessionToMessageList(long idCommsSession, long startIndex, int numEntries, String orderBy, String sortOrder, string filterString, out long totalNumRecord, out long totalNumDisplayRecords)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetCommSessionToMessageList()");
      totalNumRecord = 0;
      totalNumDisplayRecords = 0;
      List<MessageDataForDisplay> messageDataList = new List<MessageDataForDisplay>();
      SqlParameterList sqlParameterList = new SqlParameterList();
      String sqlQuery = "SELECT Count(*) FROM tblCommSessionToMessage WHERE IDCommsSession=@IDCommsSession;";
      sqlParameterList.Add("@IDCommsSession", idCommsSession);
      totalNumRecord = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      if (filterString == null)
      {
        totalNumDisplayRecords = totalNumRecord;
      }
      else
      {
        sqlQuery = "SELECT Count(*) FROM tblMessage INNER JOIN tblMessageToMailbox USING(IDMessage)";
        // Matching on both IDMessage and IDMailbox ties each message to the link for the session's
        // own mailbox, not to the message's links in other mailboxes.
        sqlQuery += " RIGHT JOIN (SELECT IDMessage, IDMailbox FROM tblCommSession INNER JOIN tblCommSessionToMessage USING (IDCommsSession) WHERE IDCommsSession=@IDCommsSession) As Comms USING(IDMessage, IDMailbox)";
        sqlQuery += " WHERE ((Sender LIKE @filterString) OR (Subject LIKE @filterString) OR (TimeStamp LIKE @filterString));";
        sqlParameterList.Add("@filterString", "%" + filterString + "%");
        totalNumDisplayRecords = Convert.ToInt64(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      }
      if (totalNumDisplayRecords > 0)
      {
        sqlQuery = "SELECT * FROM tblMessage INNER JOIN tblMessageToMailbox USING(IDMessage)";
        sqlQuery += " RIGHT JOIN (SELECT IDMessage, IDMailbox FROM tblCommSession INNER JOIN tblCommSessionToMessage USING (IDCommsSession) WHERE IDCommsSession=@IDCommsSession) As Comms USING(IDMessage, IDMailbox)";
        if (filterString != null)
        {
          sqlQuery += " WHERE ((Sender LIKE @filterString) OR (Subject LIKE @filterString) OR (Received LIKE @filterString))";
        }
        sqlQuery += String.Format(" ORDER BY {0} {1};", SafeOrderBy(orderBy), SafeSortOrder(sortOrder));
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows)
        {
          messageDataList.Add(new MessageDataForDisplay(dataRow));
        }
      }
      return messageDataList;
    }

    /// <summary>
    /// Inserts or updates a session name/value pair, keyed on ID, with 0 meaning a new row and the
    /// generated ID written back.
    /// </summary>
    public long SaveCommsSessionAddInfo(CommsSessionAddInfo commSessionAddInfo)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::SaveCommsSessionAddInfo()");
      String sqlQuery = String.Empty;
      SqlParameterList sqlParameterList = new SqlParameterList();
      if (commSessionAddInfo.ID == 0)
      {
        sqlQuery = "INSERT INTO tblCommSessionAddInfo (IDCommsSession,Name,Value) VALUES (@IDCommsSession,@Name,@Value);";
      }
      else
      {
        sqlQuery = "UPDATE tblCommSessionAddInfo SET IDCommsSession=@IDCommsSession,Name=@Name,Value=@Value WHERE ID=@ID;";
        sqlParameterList.Add("@ID", commSessionAddInfo.ID);
      }
      sqlParameterList.Add("@IDCommsSession", commSessionAddInfo.IDCommsSession);
      sqlParameterList.Add("@Name", commSessionAddInfo.Name);
      sqlParameterList.Add("@Value", commSessionAddInfo.Value);
      long lastInsertId = mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery, sqlParameterList);
      if (commSessionAddInfo.ID == 0)
      {
        commSessionAddInfo.ID = lastInsertId;
      }
      return commSessionAddInfo.ID;
    }

    /// <summary>
    /// Returns every name/value pair stored for one session, or an empty list when there are none.
    /// </summary>
    public List<CommsSessionAddInfo> GetCommsSessionAddInfo(long idCommsSession)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetCommSessionsByMailBoxID()");
      List<CommsSessionAddInfo> addInfoList = new List<CommsSessionAddInfo>();
      String sqlQuery = "SELECT * FROM tblCommSessionAddInfo WHERE IDCommsSession=@IDCommsSession;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDCommsSession", idCommsSession);
      foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows)
      {
        addInfoList.Add(new CommsSessionAddInfo(dataRow));
      }
      return addInfoList;
    }

    /// <summary>
    /// Looks up one name/value pair by its ID, returning false and null when it is absent.
    /// </summary>
    public Boolean GetCommSessionAddInfoByID(long id, out CommsSessionAddInfo commSessionAddInfo)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetCommSessionAddInfoByID()");
      Boolean returnValue = false;
      commSessionAddInfo = null;
      String sqlQuery = "SELECT * FROM tblCommSessionAddInfo WHERE ID=@ID;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@ID", id);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        commSessionAddInfo = new CommsSessionAddInfo(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Returns true only when tblMailboxFirstConnect holds at least one row for the mailbox. Any
    /// error is swallowed and reported as false, which SaveCommSession treats as a first
    /// connection.
    /// </summary>
    public Boolean PreviouslyConnected(int idMailbox)
    {
      Boolean returnValue = false;
      String sqlQuery = "SELECT COUNT(*) FROM tblMailboxFirstConnect WHERE IDMailbox=@IDMailbox;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", idMailbox);
      try
      {
        if (Convert.ToInt32(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList)) > 0)
        {
          returnValue = true;
        }
      }
      catch
      {
      }
      return returnValue;
    }

    /// <summary>
    /// Picks the mailbox's session with the highest IDCommsSession. The LEFT OUTER JOIN adds the
    /// value of its ClientType pair as a ClientType column, NULL when the session has no such pair,
    /// so sessions without one are still found.
    /// </summary>
    public Boolean GetLastCommSessionForMailbox(int idMailbox, out CommsSession lastCommSession)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetLastCommSessionForMailbox()");
      Boolean returnValue = false;
      lastCommSession = null;
      String sqlQuery = @"SELECT cs.*, csai.value AS ClientType FROM tblCommSession cs 
                                LEFT OUTER JOIN tblCommSessionAddInfo csai ON cs.IDCommsSession = csai.IDCommsSession AND csai.NAME = 'ClientType'
                                WHERE IDMailbox = @IDMailbox
                                ORDER BY cs.IDCommsSession DESC LIMIT 1; ";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", idMailbox);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        lastCommSession = new CommsSession(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    public Boolean GetLastSuccessfulCommSessionForMailbox(int idMailbox, out CommsSession lastSuccessfulCommSession)
    {
      TraceLogger.WriteLine(5, "CommsMessagesDAO::GetLastSuccessfulCommSessionForMailbox()");
      Boolean returnValue = false;
      lastSuccessfulCommSession = null;
      // A session counts as successful here when both transfer state columns are non-zero. The
      // newest such session by ID is returned.
      String sqlQuery = "SELECT * FROM tblCommSession WHERE IDMailbox=@IDMailbox AND SessionTxToVesselState<>0 AND SessionTxFromVesselState<>0 ORDER BY IDCommsSession DESC LIMIT 1;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", idMailbox);
      DataTable dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      if (dataTable.Rows.Count > 0)
      {
        lastSuccessfulCommSession = new CommsSession(dataTable.Rows[0]);
        returnValue = true;
      }
      return returnValue;
    }

    /// <summary>
    /// Dry run of DeleteData: it reads the same candidate sessions and message links and logs their
    /// counts, but changes nothing. Link candidates are looked up only when at least one session
    /// qualified.
    /// </summary>
    public void DeleteDataSafeMode(bool bFromArchive, int iIDMailbox, DateTime dtLimit, int iMaxRows)
    {
      List<long> idCommsSessionList = GetListIDCommsSession(bFromArchive, iIDMailbox, dtLimit, iMaxRows);
      if (idCommsSessionList.Count > 0)
      {
        string tablePrefix = string.Empty;
        if (bFromArchive)
        {
          tablePrefix = "Archive";
        }
        TraceLogger.WriteLine(1, "DeleteData[SAFEMODE]: {0} row(s) from tblCommSession for deletion", idCommsSessionList.Count);
        List<long> idMessageList = new List<long>();
        List<long> idList = new List<long>();
        GetMessageToMailboxCandidates(bFromArchive, iIDMailbox, dtLimit, iMaxRows, ref idMessageList, ref idList);
        if (idList.Count > 0)
        {
          TraceLogger.WriteLine(1, "DeleteData[SAFEMODE]: {0} tbl{1}MessageToMailbox row(s) for deletion", idList.Count, tablePrefix);
        }
      }
    }

    /// <summary>
    /// Deletes up to iMaxRows sessions of the mailbox created before dtLimit. It then deletes up to
    /// iMaxRows message links whose message is older than dtLimit and whose State is 0, 1, 2 or 6.
    /// bFromArchive switches both steps to the tblArchive* tables. Message rows themselves stay;
    /// DeleteOldMessages later removes messages that have no links left.
    /// </summary>
    public void DeleteData(bool bFromArchive, int iIDMailbox, DateTime dtLimit, int iMaxRows)
    {
      List<long> idCommsSessionList = GetListIDCommsSession(bFromArchive, iIDMailbox, dtLimit, iMaxRows);
      int rowCount = 0;
      string tablePrefix = string.Empty;
      if (bFromArchive)
      {
        tablePrefix = "Archive";
      }
      // The delete runs only for a non-empty list, because the IDs are joined into an IN (...)
      // list.
      if (idCommsSessionList.Count > 0)
      {
        rowCount = DeleteCommsSessions(bFromArchive, iIDMailbox, idCommsSessionList);
        TraceLogger.WriteLine(1, "DeleteData: {0} row(s) from tblCommSession deleted", rowCount);
      }
      List<long> idMessageList = new List<long>();
      List<long> idList = new List<long>();
      // This link step does not depend on the session step and runs even when no session
      // qualified.
      GetMessageToMailboxCandidates(bFromArchive, iIDMailbox, dtLimit, iMaxRows, ref idMessageList, ref idList);
      if (idList.Count > 0)
      {
        rowCount = DeleteMessageToMailbox(bFromArchive, idList);
        TraceLogger.WriteLine(1, "DeleteData: {0} tbl{1}MessageToMailbox row(s) delete", idList.Count, tablePrefix);
      }
    }

    /// <summary>
    /// Dry run of ArchiveData's first phase. It gathers the same session and message IDs and logs
    /// how many rows would be copied, using COUNT(*) queries only.
    /// </summary>
    public void ArchiveDataSafeMode(int iIDMailbox, DateTime dtLimit, int iMaxRows)
    {
      List<long> idCommsSessionList = GetListIDCommsSession(false, iIDMailbox, dtLimit, iMaxRows);
      if (idCommsSessionList.Count > 0)
      {
        int rowCount = 0;
        SqlParameterList sqlParameterList = new SqlParameterList();
        string idCommsSessionString = string.Join(",", idCommsSessionList);
        List<long> idMessageList = GetListIDMessage(idCommsSessionList);
        List<long> idMessageToArchiveList = GetListIDMessageRemoveArchived(idMessageList);
        string idMessageString = string.Join(",", idMessageList);
        string idMessageToArchiveString = string.Join(",", idMessageToArchiveList);
        TraceLogger.WriteLine(1, "ArchiveData[SAFEMODE]: {0} row(s) from tblCommSession to archive", idCommsSessionList.Count);
        // The IDs are joined into the SQL text rather than passed as parameters, so the parameter
        // list stays empty for these counts.
        string sqlQuery = string.Format("SELECT COUNT(*) FROM tblCommSessionAddInfo WHERE IDCommsSession IN ({0})", idCommsSessionString);
        rowCount = Convert.ToInt32(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
        TraceLogger.WriteLine(1, "ArchiveData[SAFEMODE]: {0} row(s) from tblCommSessionAddInfo to archive", rowCount);
        TraceLogger.WriteLine(1, "ArchiveData[SAFEMODE]: {0} row(s) from tblMessage to archive", idMessageToArchiveList.Count);
        sqlQuery = string.Format("SELECT COUNT(*) FROM tblAttachment WHERE IDMessage IN ({0})", idMessageToArchiveString);
        rowCount = Convert.ToInt32(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
        TraceLogger.WriteLine(1, "ArchiveData[SAFEMODE]: {0} row(s) from tblAttachment to archive", rowCount);
        sqlQuery = string.Format("SELECT COUNT(*) FROM tblRecipient WHERE IDMessage IN ({0})", idMessageToArchiveString);
        rowCount = Convert.ToInt32(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
        TraceLogger.WriteLine(1, "ArchiveData[SAFEMODE]: {0} row(s) from tblRecipient to archive", rowCount);
        sqlQuery = string.Format("SELECT COUNT(*) FROM tblMessageToMailbox WHERE IDMessage IN ({0}) AND IDMailbox={1}", idMessageString, iIDMailbox);
        rowCount = Convert.ToInt32(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
        TraceLogger.WriteLine(1, "ArchiveData[SAFEMODE]: {0} row(s) from tblMessageToMailbox to archive", rowCount);
        TraceLogger.WriteLine(1, "ArchiveData[SAFEMODE]: {0} row(s) from tblCommSessionToMessage to archive", idCommsSessionList.Count);
      }
    }

    /// <summary>
    /// Archives one mailbox in two phases. In the first, up to iMaxRows sessions created before
    /// dtLimit are copied into tblArchive* tables with their add-info, messages, attachments,
    /// recipients, the mailbox's links to those messages and the session-message links. The
    /// sessions and those mailbox links are then deleted. In the second, older message links in
    /// states 0, 1, 2 or 6 are copied and deleted the same way. Deletes run after the copy
    /// statements, and a throwing copy stops the method first.
    /// </summary>
    public void ArchiveData(int iIDMailbox, DateTime dtLimit, int iMaxRows)
    {
      int rowCount = 0;
      SqlParameterList sqlParameterList = new SqlParameterList();
      string sqlQuery = string.Empty;
      List<long> idCommsSessionList = GetListIDCommsSession(false, iIDMailbox, dtLimit, iMaxRows);
      if (idCommsSessionList.Count > 0)
      {
        string idCommsSessionString = string.Join(",", idCommsSessionList);
        List<long> idMessageList = GetListIDMessage(idCommsSessionList);
        List<long> idMessageToArchiveList = GetListIDMessageRemoveArchived(idMessageList);
        string idMessageString = string.Join(",", idMessageList);
        string idMessageToArchiveString = string.Join(",", idMessageToArchiveList);

        // INSERT ... SELECT * copies columns by position, so each archive table must have the same
        // columns, in the same order, as its source.
        sqlQuery = string.Format("INSERT INTO tblArchiveCommSession (SELECT * FROM tblCommSession WHERE IDCommsSession IN ({0}))", idCommsSessionString);
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
        TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblCommSession archived", idCommsSessionList.Count);

        sqlQuery = string.Format("INSERT INTO tblArchiveCommSessionAddInfo (SELECT * FROM tblCommSessionAddInfo WHERE IDCommsSession IN ({0}))", idCommsSessionString);
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
        TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblCommSessionAddInfo archived", rowCount);

        // Message, attachment and recipient rows are copied only for messages not yet in
        // tblArchiveMessage, so a message shared by several sessions is copied once. For example,
        // with messages 100, 101 and 102 where 101 is already archived, rows are copied for 100
        // and 102 only.
        if (idMessageToArchiveList.Count > 0)
        {
          sqlQuery = string.Format("INSERT INTO tblArchiveMessage (SELECT * FROM tblMessage WHERE IDMessage IN ({0}))", idMessageToArchiveString);
          rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
          TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblMessage archived", rowCount);

          sqlQuery = string.Format("INSERT INTO tblArchiveAttachment (SELECT * FROM tblAttachment WHERE IDMessage IN ({0}))", idMessageToArchiveString);
          rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
          TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblAttachment archived", rowCount);

          sqlQuery = string.Format("INSERT INTO tblArchiveRecipient (SELECT * FROM tblRecipient WHERE IDMessage IN ({0}))", idMessageToArchiveString);
          rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
          TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblRecipient archived", rowCount);
        }

        // Links use the full message list, restricted to this mailbox, because each mailbox's link
        // is a separate row even when the message itself is already archived.
        if (idMessageList.Count > 0)
        {
          sqlQuery = string.Format("INSERT INTO tblArchiveMessageToMailbox (SELECT * FROM tblMessageToMailbox WHERE IDMessage IN ({0}) AND IDMailbox={1})", idMessageString, iIDMailbox);
          rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
          TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblMessageToMailbox archived (1)", rowCount);
        }

        sqlQuery = string.Format("INSERT INTO tblArchiveCommSessionToMessage (SELECT * FROM tblCommSessionToMessage WHERE IDCommsSession IN ({0}))", idCommsSessionString);
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
        TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblCommSessionToMessage archived", rowCount);

        // Session rows are removed from the live table only after every copy statement for them
        // has run.
        rowCount = DeleteCommsSessions(false, iIDMailbox, idCommsSessionList);
        TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblCommSession deleted", rowCount);

        if (idMessageList.Count > 0)
        {
          sqlQuery = string.Format("DELETE FROM tblMessageToMailbox WHERE IDMessage IN ({0}) AND IDMailbox={1}", idMessageString, iIDMailbox);
          rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
          TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblMessageToMailbox deleted (1)", rowCount);
        }
      }

      List<long> candidateIDMessageList = new List<long>();
      List<long> candidateIDList = new List<long>();
      GetMessageToMailboxCandidates(false, iIDMailbox, dtLimit, iMaxRows, ref candidateIDMessageList, ref candidateIDList);
      // The second phase again skips messages already archived, including any copied in the first
      // phase.
      List<long> candidateIDMessageToArchiveList = GetListIDMessageRemoveArchived(candidateIDMessageList);
      string candidateIDMessageToArchiveString = string.Join(",", candidateIDMessageToArchiveList);
      if (candidateIDMessageToArchiveList.Count > 0)
      {
        sqlQuery = string.Format("INSERT INTO tblArchiveMessage (SELECT * FROM tblMessage WHERE IDMessage IN ({0}))", candidateIDMessageToArchiveString);
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
        TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblMessage archived", rowCount);
      }
      // These links are copied and deleted by their own ID, still checked against the mailbox.
      if (candidateIDList.Count > 0)
      {
        string candidateIDString = string.Join(",", candidateIDList);
        sqlQuery = string.Format("INSERT INTO tblArchiveMessageToMailbox (SELECT * FROM tblMessageToMailbox WHERE ID IN ({0}) AND IDMailbox={1})", candidateIDString, iIDMailbox);
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
        TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblMessageToMailbox archived (2)", rowCount);

        sqlQuery = string.Format("DELETE FROM tblMessageToMailbox WHERE ID IN ({0}) AND IDMailbox={1}", candidateIDString, iIDMailbox);
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
        TraceLogger.WriteLine(1, "ArchiveData: {0} row(s) from tblMessageToMailbox deleted (2)", rowCount);
      }
    }

    /// <summary>
    /// Records one row of archive or delete totals for a mailbox, storing bDeleted as given.
    /// </summary>
    public void AddArchiveStats(bool bDeleted, int iIDMailbox, int iTotalFiles, long lTotalBytes, long lTotalTime)
    {
      String sqlQuery = "INSERT INTO tblArchiveStats (Deleted, IDMailbox, TotalFiles, TotalBytes, TotalTime) VALUES (@Deleted, @IDMailbox, @TotalFiles, @TotalBytes, @TotalTime);";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@Deleted", bDeleted);
      sqlParameterList.Add("@IDMailbox", iIDMailbox);
      sqlParameterList.Add("@TotalFiles", iTotalFiles);
      sqlParameterList.Add("@TotalBytes", lTotalBytes);
      sqlParameterList.Add("@TotalTime", lTotalTime);
      mSQLDatabase.ExecuteNonQueryGetLastInsertID(sqlQuery, sqlParameterList);
    }

    /// <summary>
    /// With bDeleteRows true, deletes up to iMaxRows stats rows created before dtLimit and returns
    /// the affected count; otherwise it only counts them. Errors are logged and 0 is returned.
    /// </summary>
    public int DeleteArchiveStats(DateTime dtLimit, bool bDeleteRows, int iMaxRows)
    {
      int rowCount = 0;
      try
      {
        SqlParameterList sqlParameterList = new SqlParameterList();
        sqlParameterList.Add("@Created", dtLimit);
        string whereClause = "WHERE Created<@Created";
        if (bDeleteRows)
        {
          string sqlDelete = string.Format("DELETE FROM tblArchiveStats {0} LIMIT {1}", whereClause, iMaxRows);
          rowCount = mSQLDatabase.ExecuteNonQuery(sqlDelete, sqlParameterList);
        }
        else
        {
          string sqlCount = string.Format("SELECT COUNT(*) FROM tblArchiveStats {0} LIMIT {1}", whereClause, iMaxRows);
          rowCount = Convert.ToInt32(mSQLDatabase.ExecuteScalar(sqlCount, sqlParameterList));
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("DeleteLocalJobs", ex);
      }
      return rowCount;
    }

    /// <summary>
    /// Deletes the listed sessions from the live or archive table, but only rows that also belong
    /// to iIDMailbox. Callers pass a non-empty list. It returns the affected row count, or 0 after
    /// logging an error.
    /// </summary>
    private int DeleteCommsSessions(bool bFromArchive, int iIDMailbox, List<long> llIDCommsSession)
    {
      int rowCount = 0;
      try
      {
        string tableName = "tblCommSession";
        if (bFromArchive)
        {
          tableName = "tblArchiveCommSession";
        }
        SqlParameterList sqlParameterList = new SqlParameterList();
        sqlParameterList.Add("@IDMailbox", iIDMailbox);
        // The IDs are longs formatted into the text, so only numbers and commas go into the IN
        // list.
        string sqlQuery = string.Format("DELETE FROM {0} WHERE IDMailbox=@IDMailbox AND IDCommsSession IN ({1})", tableName, string.Join(",", llIDCommsSession));
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery, sqlParameterList);
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("DeleteCommsSessions", ex);
      }
      return rowCount;
    }

    /// <summary>
    /// Counts a mailbox's links in one state whose message TimeStamp is before dtLimit, in the live
    /// or archive tables. An error yields 0 without logging.
    /// </summary>
    public int ReportOldMessages(bool bFromArchive, int iIDMailbox, DateTime dtLimit, MessageInMailboxStateEnum eState)
    {
      int rowCount = 0;
      string messageToMailboxTable = "tblMessageToMailbox";
      string messageTable = "tblMessage";
      if (bFromArchive)
      {
        messageToMailboxTable = "tblArchiveMessageToMailbox";
        messageTable = "tblArchiveMessage";
      }
      string sqlQuery = string.Format("SELECT COUNT(*) FROM {0} LEFT JOIN {1} USING (IDMessage) WHERE IDMailbox=@IDMailbox AND TimeStamp<@TimeStamp AND State=@State", messageToMailboxTable, messageTable);
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", iIDMailbox);
      sqlParameterList.Add("@TimeStamp", dtLimit);
      sqlParameterList.Add("@State", (int)eState);
      try
      {
        rowCount = Convert.ToInt32(mSQLDatabase.ExecuteScalar(sqlQuery, sqlParameterList));
      }
      catch (Exception)
      {
      }
      return rowCount;
    }

    /// <summary>
    /// Returns up to iMaxRows session IDs of the mailbox created before dtLimit, oldest first, so
    /// repeated runs work through the backlog from the oldest end. A row whose ID cannot be
    /// converted is skipped, and a failed query is logged and gives an empty list.
    /// </summary>
    private List<long> GetListIDCommsSession(bool bFromArchive, int iIDMailbox, DateTime dtLimit, int iMaxRows)
    {
      string tableName = "tblCommSession";
      if (bFromArchive)
      {
        tableName = "tblArchiveCommSession";
      }
      List<long> idCommsSessionList = new List<long>();
      string sqlQuery = string.Format("SELECT IDCommsSession FROM {0} WHERE IDMailbox=@IDMailbox AND Created<@Created ORDER BY Created ASC LIMIT {1}", tableName, iMaxRows);
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", iIDMailbox);
      sqlParameterList.Add("@Created", dtLimit);
      try
      {
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows)
        {
          long idCommsSession = 0;
          try
          {
            idCommsSession = Convert.ToInt64(dataRow["IDCommsSession"]);
            idCommsSessionList.Add(idCommsSession);
          }
          catch
          {
          }
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("GetListIDCommsSession", ex);
      }
      return idCommsSessionList;
    }

    /// <summary>
    /// Collects the message IDs linked to the given sessions, and the session list must be
    /// non-empty. A message carried by several of the sessions appears once per link. A failed
    /// query is logged and gives an empty list.
    /// </summary>
    private List<long> GetListIDMessage(List<long> llCommsSession)
    {
      List<long> idMessageList = new List<long>();
      // Runs without a parameter list, because the IDs are formatted directly into the SQL.
      string sqlQuery = string.Format("SELECT IDMessage FROM tblCommSessionToMessage WHERE IDCommsSession IN ({0})", string.Join(",", llCommsSession));
      try
      {
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery).Rows)
        {
          long idMessage = 0;
          try
          {
            idMessage = Convert.ToInt64(dataRow["IDMessage"]);
            idMessageList.Add(idMessage);
          }
          catch
          {
          }
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("GetListIDMessage", ex);
      }
      return idMessageList;
    }

    /// <summary>
    /// Returns a copy of the input without the IDs already present in tblArchiveMessage, leaving
    /// the input list unchanged. For example, [100, 101, 101, 102] with 101 archived gives [100,
    /// 102]. An empty input skips the query, and a query failure is logged and the full copy
    /// returned.
    /// </summary>
    private List<long> GetListIDMessageRemoveArchived(List<long> llIDMessage)
    {
      List<long> idMessageList = new List<long>(llIDMessage);
      if (llIDMessage.Count > 0)
      {
        string sqlQuery = string.Format("SELECT IDMessage FROM tblArchiveMessage WHERE IDMessage IN ({0})", string.Join(",", llIDMessage));
        try
        {
          foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery).Rows)
          {
            long idMessage = 0;
            try
            {
              idMessage = Convert.ToInt64(dataRow["IDMessage"]);
              if (idMessageList.Contains(idMessage))
              {
                // RemoveAll drops every occurrence, so a repeated ID is removed entirely.
                idMessageList.RemoveAll(x => x == idMessage);
              }
            }
            catch
            {
            }
          }
        }
        catch (Exception ex)
        {
          TraceLogger.WriteException("GetListIDMessage", ex);
        }
      }
      return idMessageList;
    }

    /// <summary>
    /// Appends to the caller's two lists the IDMessage and ID of up to iMaxRows mailbox links in
    /// State 0, 1, 2 or 6 whose message TimeStamp is before dtLimit, oldest message first. Because
    /// of the LEFT JOIN, a link without a message row has a NULL TimeStamp, which fails the
    /// comparison, so it is left out.
    /// </summary>
    private void GetMessageToMailboxCandidates(bool bFromArchive, int iIDMailbox, DateTime dtLimit, int iMaxRows, ref List<long> liIDMessage, ref List<long> liID)
    {
      string messageToMailboxTable = "tblMessageToMailbox";
      string messageTable = "tblMessage";
      if (bFromArchive)
      {
        messageToMailboxTable = "tblArchiveMessageToMailbox";
        messageTable = "tblArchiveMessage";
      }
      string sqlQuery = string.Format("SELECT IDMessage, ID FROM {0} LEFT JOIN {1} USING (IDMessage) WHERE IDMailbox=@IDMailbox AND TimeStamp<@TimeStamp AND State IN (0, 1, 2, 6) ORDER BY TimeStamp ASC LIMIT {2}", messageToMailboxTable, messageTable, iMaxRows);
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", iIDMailbox);
      sqlParameterList.Add("@TimeStamp", dtLimit);
      try
      {
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows)
        {
          long idMessage = 0;
          long id = 0;
          try
          {
            // Each column is converted in its own try, so a bad IDMessage does not stop the link
            // ID from being added. The two lists can then differ in length.
            idMessage = Convert.ToInt64(dataRow["IDMessage"]);
            liIDMessage.Add(idMessage);
          }
          catch
          {
          }
          try
          {
            id = Convert.ToInt64(dataRow["ID"]);
            liID.Add(id);
          }
          catch
          {
          }
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("GetMessageToMailboxCandidates", ex);
      }
    }

    /// <summary>
    /// Deletes links by ID from the live or archive table and returns the affected count, or 0
    /// after logging an error. The list must be non-empty.
    /// </summary>
    private int DeleteMessageToMailbox(bool bFromArchive, List<long> lID)
    {
      int rowCount = 0;
      try
      {
        string tableName = "tblMessageToMailbox";
        if (bFromArchive)
        {
          tableName = "tblArchiveMessageToMailbox";
        }
        string idString = string.Join(",", lID);
        string sqlQuery = string.Format("DELETE FROM {0} WHERE ID IN ({1});", tableName, idString);
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery);
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("DeleteMessageToMailbox", ex);
      }
      return rowCount;
    }

    /// <summary>
    /// Deletes messages by ID from the live or archive table, leaving their attachments and
    /// recipients alone. The list must be non-empty; on error, 0 is returned after logging.
    /// </summary>
    private int DeleteMessages(bool bFromArchive, List<long> llIDMessage)
    {
      int rowCount = 0;
      try
      {
        string tableName = "tblMessage";
        if (bFromArchive)
        {
          tableName = "tblArchiveMessage";
        }
        string idMessageString = string.Join(",", llIDMessage);
        string sqlQuery = string.Format("DELETE FROM {0} WHERE IDMessage IN ({1});", tableName, idMessageString);
        rowCount = mSQLDatabase.ExecuteNonQuery(sqlQuery);
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("DeleteMessages", ex);
      }
      return rowCount;
    }

    /// <summary>
    /// Removes up to iMaxRows messages older than dtLimit that no longer have any mailbox link, in
    /// the live or archive tables.
    /// </summary>
    public void DeleteOldMessages(bool bFromArchive, DateTime dtLimit, int iMaxRows)
    {
      List<long> orphanedMessageList = GetOrphanedMessages(bFromArchive, dtLimit, iMaxRows);
      string tablePrefix = string.Empty;
      if (bFromArchive)
      {
        tablePrefix = "Archive";
      }
      if (orphanedMessageList.Count > 0)
      {
        int rowCount = DeleteMessages(bFromArchive, orphanedMessageList);
        TraceLogger.WriteLine(1, "OrphanedData: {0} row(s) from tbl{1}Message deleted", rowCount, tablePrefix);
      }
    }

    /// <summary>
    /// The LEFT JOIN with b.IDMessage IS NULL keeps only messages that have no row in the link
    /// table. Ordering by TimeStamp takes the oldest orphans first, and an error is logged and
    /// returns what was collected.
    /// </summary>
    private List<long> GetOrphanedMessages(bool bFromArchive, DateTime dtLimit, int iMaxRows)
    {
      List<long> idMessageList = new List<long>();
      try
      {
        string messageTable = "tblMessage";
        string messageToMailboxTable = "tblMessageToMailbox";
        if (bFromArchive)
        {
          messageTable = "tblArchiveMessage";
          messageToMailboxTable = "tblArchiveMessageToMailbox";
        }
        SqlParameterList sqlParameterList = new SqlParameterList();
        string sqlQuery = string.Format("SELECT a.IDMessage FROM {0} a LEFT JOIN {1} b ON a.IDMessage = b.IDMessage WHERE b.IDMessage IS NULL AND TimeStamp<@TimeStamp ORDER BY TimeStamp ASC LIMIT {2}", messageTable, messageToMailboxTable, iMaxRows);
        sqlParameterList.Add("@TimeStamp", dtLimit);
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows)
        {
          long idMessage = 0;
          try
          {
            idMessage = Convert.ToInt64(dataRow["IDMessage"]);
            idMessageList.Add(idMessage);
          }
          catch
          {
          }
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("GetMessagesNotToDelete", ex);
      }
      return idMessageList;
    }

    /// <summary>
    /// Returns the mailbox's sessions that carried the given message, found through
    /// tblCommSessionToMessage. Errors are logged and give an empty list.
    /// </summary>
    public List<CommsSession> GetCommsSessions(int iIDMailbox, long lIDMessage)
    {
      List<CommsSession> commSessionList = new List<CommsSession>();
      String sqlQuery = "SELECT * FROM tblCommSession WHERE IDCommsSession IN (SELECT IDCommsSession FROM tblCommSessionToMessage WHERE IDMessage=@IDMessage) AND IDMailbox=@IDMailbox;";
      SqlParameterList sqlParameterList = new SqlParameterList();
      sqlParameterList.Add("@IDMailbox", iIDMailbox);
      sqlParameterList.Add("@IDMessage", lIDMessage);
      try
      {
        foreach (DataRow dataRow in mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList).Rows)
        {
          commSessionList.Add(new CommsSession(dataRow));
        }
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("GetCommsSessions", ex);
      }
      return commSessionList;
    }

    /// <summary>
    /// DateTime.MinValue to DateTime.MaxValue covers every Created value except MaxValue itself,
    /// since the upper bound is exclusive. The empty header means no header filter.
    /// </summary>
    public DataTable GetMonitoredHeaders()
    {
      return GetMonitoredHeaders(DateTime.MinValue, DateTime.MaxValue, string.Empty);
    }

    public DataTable GetMonitoredHeaders(string strHeader)
    {
      return GetMonitoredHeaders(DateTime.MinValue, DateTime.MaxValue, strHeader);
    }

    public DataTable GetMonitoredHeaders(DateTime dtStart, DateTime dtEnd)
    {
      return GetMonitoredHeaders(dtStart, dtEnd, string.Empty);
    }

    /// <summary>
    /// Returns rows with Created from dtStart inclusive to dtEnd exclusive. It returns null when
    /// the query throws, so callers must handle null.
    /// </summary>
    public DataTable GetMonitoredHeaders(DateTime dtStart, DateTime dtEnd, string strHeader)
    {
      DataTable dataTable = null;
      try
      {
        String sqlQuery = "SELECT * FROM tblMonitoredHeaders WHERE (Created >= @CreatedStart AND Created < @CreatedEnd)";
        SqlParameterList sqlParameterList = new SqlParameterList();
        sqlParameterList.Add("@CreatedStart", dtStart);
        sqlParameterList.Add("@CreatedEnd", dtEnd);
        // Only string.Empty skips the header condition; a null header is not treated as empty and
        // still adds Header=@Header.
        if (strHeader != string.Empty)
        {
          sqlQuery += " AND Header=@Header";
          sqlParameterList.Add("@Header", strHeader);
        }
        dataTable = mSQLDatabase.ExecuteQuery(sqlQuery, sqlParameterList);
      }
      catch (Exception ex)
      {
        TraceLogger.WriteException("GetMonitoredHeaders", ex);
      }
      return dataTable;
    }

    /// <summary>
    /// Removes every character that is not a word character (letter, digit or underscore), dot,
    /// comma or space, so "Subject DESC;--" becomes "Subject DESC". Null is returned as null.
    /// </summary>
    private static string SafeOrderBy(string orderBy)
    {
      if (orderBy == null)
      {
        return null;
      }
      return Regex.Replace(orderBy, @"[^\w\., ]", string.Empty);
    }

    /// <summary>
    /// Keeps only ASCII letters, so "desc;" becomes "desc", and any letter sequence passes, not
    /// just ASC or DESC. Null stays null, which String.Format and string concatenation turn into an
    /// empty direction.
    /// </summary>
    private static string SafeSortOrder(string sortOrder)
    {
      if (sortOrder == null)
      {
        return null;
      }
      return Regex.Replace(sortOrder, @"[^A-Za-z]", string.Empty);
    }
  }
}
