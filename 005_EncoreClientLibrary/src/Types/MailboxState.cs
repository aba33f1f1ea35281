/*
 * Holds a snapshot of a mailbox: its id, state, time of the last state change, unlock time, and
 * the queued, size and pending counts, as a serialisable data contract. It also defines event
 * arguments that carry one snapshot. All setters are private, so a snapshot is fixed once built.
 * The private constructor sets defaults (Unknown, the current time, DateTime.MinValue and zeros),
 * and the public constructor then overwrites every one of them.
 */
using EncoreUtils;
using System;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types {
  [DataContract]
  public class MailboxState {

    #region public properties

    [DataMember]
    public int IDMailbox {
      get;
      private set;
    }

    [DataMember]
    public MailboxStateEnum State {
      get;
      private set;
    }

    [DataMember]
    public DateTime StateChangeTime {
      get;
      private set;
    }

    [DataMember]
    public DateTime UnlockTime {
      get;
      private set;
    }

    [DataMember]
    public int Queued {
      get;
      private set;
    }

    [DataMember]
    public int Size {
      get;
      private set;
    }

    [DataMember]
    public int Pending {
      get;
      private set;
    }
    #endregion

    #region constructors

    private MailboxState() {
      IDMailbox = 0;
      State = MailboxStateEnum.Unknown;
      StateChangeTime = DateTime.Now;
      UnlockTime = DateTime.MinValue;
      Queued = 0;
      Size = 0;
      Pending = 0;
    }

    public MailboxState(int iIDMailbox, MailboxStateEnum eState, DateTime dtStateChangeTime, DateTime dtUnlockTime, int iQueued, int iSize, int iPending) :
      this() {
      IDMailbox = iIDMailbox;
      State = eState;
      StateChangeTime = dtStateChangeTime;
      UnlockTime = dtUnlockTime;
      Queued = iQueued;
      Size = iSize;
      Pending = iPending;

    }
    #endregion

  }

  public class MailboxStateEventArgs : EventArgs {

    #region public properties

    private MailboxState m_MailboxState;
    public MailboxState MailboxState {
      get { return m_MailboxState; }
    }

    #endregion

    /// <summary>
    /// Keeps the snapshot reference it is given and exposes it read-only; this class derives
    /// straight from EventArgs and carries no event type.
    /// </summary>
    public MailboxStateEventArgs(MailboxState mailboxState) {
      m_MailboxState = mailboxState;
    }
  }
}
