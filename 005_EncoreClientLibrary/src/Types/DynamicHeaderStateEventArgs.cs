/*
 * Records the state of one dynamic header, keyed by the database id of its message header, as a
 * serialisable data contract, and wraps it in event arguments. Setters are private, so a state
 * cannot change after construction; the protected constructor gives id 0 and NotSet, which the
 * public one overwrites. The event arguments always pass EventTypeEnum.NotSet as their event type.
 */
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types {
  [DataContract]
  public class DynamicHeaderState {

    #region public properties

    /// <summary>
    /// Unique database identifier for the associated MessageHeader
    /// </summary>
    [DataMember]
    public int MessageHeaderID {
      get;
      private set;
    }

    /// <summary>
    /// The current state of the Dynamic Header.
    /// </summary>
    [DataMember]
    public DynamicStateEnum DynamicState {
      get;
      private set;
    }

    #endregion

    #region constructors

    protected DynamicHeaderState() {
      MessageHeaderID = 0;
      DynamicState = DynamicStateEnum.NotSet;
    }

    public DynamicHeaderState(int iMessageHeaderID, DynamicStateEnum eDynamicState) :
      this() {
      MessageHeaderID = iMessageHeaderID;
      DynamicState = eDynamicState;
    }
    #endregion

  }

  public class DynamicHeaderStateEventArgs : EncoreEventArgsT<DynamicHeaderState> {
    public DynamicHeaderStateEventArgs(DynamicHeaderState dynamicHeaderState) :
      base(EventTypeEnum.NotSet, dynamicHeaderState) { }
  }



}
