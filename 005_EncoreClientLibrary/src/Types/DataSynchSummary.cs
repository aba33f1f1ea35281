using System.Runtime.Serialization;
using EncoreClientLibrary.Classes;

namespace EncoreClientLibrary.Types {
  /// <summary>
  /// Number of updates available for one named list.
  /// </summary>
  [DataContract]
  public class DataSynchSummary {

    #region public properties

    /// <summary>
    /// Gets the name of the list this %DataSynchSummary object summarises the updates for.
    /// </summary>
    [DataMember]
    public string ListName {
      get;
      protected set;
    }

    /// <summary>
    /// Gets the number of updates that are available in the list this %DataSynchSummary object summarises the updates for.
    /// </summary>
    [DataMember]
    public int TotalNumOfUpdates {
      get;
      protected set;
    }

    #endregion

    #region constructors

    public DataSynchSummary(string listName, int totalNumOfUpdates) {
      ListName = listName;
      TotalNumOfUpdates = totalNumOfUpdates;
    }
    #endregion

  }
}
