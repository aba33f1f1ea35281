/*
 * Defines mailbags, which are named groups within a mailbox whose limits and flags are kept in a
 * settings store, and a list that searches and filters them. Each typed setting reads and writes a
 * fixed key in MailbagSettings and falls back to a default when the key is absent, so
 * MailbagSettings must not be null; both constructors create one. A mailbag is built either new
 * with a fresh Guid or from a database row. MatchMailbags selects the mailbags whose size rule or
 * high-priority rule accepts a given message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using System.Data;

namespace EncoreClientLibrary.Types {
  /// <summary>
  /// A List object of a Mailbag.
  /// </summary>
  public class MailbagList : List<Mailbag> {

    public MailbagList(Mailbag[] mailbagArray)
      : base(mailbagArray) {
    }

    public MailbagList()
      : base() {
    }

    /// <summary>
    /// Search the MailbagList for the matching reference attribute.
    /// </summary>
    /// <param name="strUniqueID">The MailbagUniqueID of the mailbag that you want to find.</param>
    /// <returns>The Mailbag matching the reference attribute or null.</returns>
    public Mailbag FindByUniqueID(string strUniqueID) {
      // Compares the Guid's default string form, which is lowercase and hyphenated with no braces,
      // so the argument must be in that exact form to match; returns the first match or null.
      Mailbag mailbagFound = this
        .Where(mFind => (mFind.UniqueID.ToString() == strUniqueID))
        .FirstOrDefault();

      return mailbagFound;
    }

    /// <summary>
    /// Find the matching mailbags for the message
    /// </summary>
    /// <param name="mpMessage">Parameters of the message to match.</param>
    /// <returns>The mailbags matching at least one criterion.</returns>
    public MailbagList MatchMailbags(MessageParameters mpMessage) {
      MailbagList listMatches = new MailbagList();
      // The two rules are combined with OR, and a mailbag with both rules switched off never
      // matches. Example: LimitMessageSize on, MaxMessageSize 10240, and a 12000-byte message that
      // is not high priority means the mailbag is skipped; if HighPriorityMessages is also on and
      // the message is high priority, the mailbag is added anyway.
      foreach(Mailbag mBag in this) {
        bool bAddToMatches = false;
        // Check message sizes
        if(mBag.LimitMessageSize) {
          if(mpMessage.MessageSize <= mBag.MaxMessageSize) {
            bAddToMatches = true;
          }
        }

        // Check high priorityness
        if(mBag.HighPriorityMessages) {
          if(mpMessage.HighPriority) {
            bAddToMatches = true;
          }
        }

        // If matches at least one criteria then add
        if(bAddToMatches) {
          listMatches.Add(mBag);
        }
      }

      return listMatches;
    }

  }// end class

  [DataContract]
  public class Mailbag {

    #region properties

    [DataMember]
    public int IDMailbag {
      get;
      set;
    }

    [DataMember]
    public int IDMailbox {
      get;
      set;
    }

    /// <summary>
    /// Unique mailbag identifier, common with EncoreAdmin4 
    /// </summary>
    [DataMember]
    public Guid UniqueID {
      get;
      set;
    }

    [DataMember]
    public String MailbagName {
      get;
      set;
    }

    [DataMember]
    public SettingsStore MailbagSettings {
      get;
      set;
    }


    /// <summary>
    /// These settings properties are not data members, so they travel only inside MailbagSettings
    /// when serialised; a default such as 200 applies only while the store has no value for the
    /// key.
    /// </summary>
    public int MaxMessages {
      get { return MailbagSettings.GetInt32("MaxMessages", 200); }
      set { MailbagSettings.SetValue("MaxMessages", value); }
    }

    public int MaxMailbagSize {
      get { return MailbagSettings.GetInt32("MaxMailbagSize", 10485760); }
      set { MailbagSettings.SetValue("MaxMailbagSize", value); }
    }

    public bool LimitMessageSize {
      get { return MailbagSettings.GetBool("LimitMessageSize", false); }
      set { MailbagSettings.SetValue("LimitMessageSize", value); }
    }

    public int MaxMessageSize {
      get { return MailbagSettings.GetInt32("MaxMessageSize", 10240); }
      set { MailbagSettings.SetValue("MaxMessageSize", value); }
    }

    public bool HighPriorityMessages {
      get { return MailbagSettings.GetBool("HighPriorityMessages", false); }
      set { MailbagSettings.SetValue("HighPriorityMessages", value); }
    }

    public bool ExcludeMail4CrewMessages {
      get { return MailbagSettings.GetBool("ExcludeMail4CrewMessages", false); }
      set { MailbagSettings.SetValue("ExcludeMail4CrewMessages", value); }
    }

    public bool ExcludeRaftMessages {
      get { return MailbagSettings.GetBool("ExcludeRaftMessages", false); }
      set { MailbagSettings.SetValue("ExcludeRaftMessages", value); }
    }

    public bool ExcludeSentinelMessages {
      get { return MailbagSettings.GetBool("ExcludeSentinelMessages", false); }
      set { MailbagSettings.SetValue("ExcludeSentinelMessages", value); }
    }

    public bool ExcludeAttachments {
      get { return MailbagSettings.GetBool("ExcludeAttachments", false); }
      set { MailbagSettings.SetValue("ExcludeAttachments", value); }
    }

    #endregion

    #region constructors

    public Mailbag()
      : base() {
      IDMailbag = 0;
      IDMailbox = 0;
      // Each new mailbag gets a fresh Guid, and the DataRow constructor keeps it when the row's
      // UniqueID cannot be read.
      UniqueID = Guid.NewGuid();
      MailbagName = string.Empty;
      MailbagSettings = new SettingsStore();
    }

    public Mailbag(DataRow drData)
      : this() {
      // IDMailbag and MailbagName must be readable, or the constructor throws. A missing column,
      // DBNull or bad text for IDMailbox or UniqueID is swallowed, which leaves IDMailbox at 0 and
      // keeps the fresh Guid.
      IDMailbag = Convert.ToInt32(drData["IDMailbag"]);
      try {
        IDMailbox = Convert.ToInt32(drData["IDMailbox"]);
      } catch { }

      try {
        UniqueID = new Guid(Convert.ToString(drData["UniqueID"]));
      } catch { }

      MailbagName = Convert.ToString(drData["MailbagName"]);
    }
    #endregion

    #region public functions
    public override string ToString() {
      return MailbagName;
    }
    #endregion

  }// end class
}
