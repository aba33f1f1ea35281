using EncoreClientLibrary.Types;
using System.Runtime.Serialization;

namespace EncoreClientLibrary.Types {
  /// <summary>
  /// Result of checking the outbound recipients of one message against the outbound filters.
  /// </summary>
  [DataContract]
  public class ClientDeliveryInstructions {

    #region properties
    /// <summary>
    ///  If 'TRUE' then the mail should be delivered
    /// </summary>
    [DataMember]
    public bool Deliver {
      get;
      set;
    }

    /// <summary>
    /// Holds every recipient that matched a filter, whether it was allowed or blocked.
    /// </summary>
    [DataMember]
    public RecipientFilter MatchingRecipients {
      get;
      set;
    }

    #endregion

    public ClientDeliveryInstructions() {
    }

  }
}
