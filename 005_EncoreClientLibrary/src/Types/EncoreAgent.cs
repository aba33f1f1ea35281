using System.Collections.Generic;
using System.Net;

namespace EncoreClientLibrary.Types {
  /// <summary>
  /// 'Support class' used to contain the information required to connect to a Encore Server.
  /// More specifically this class contains the Encore Agent's machine name, its ipendpoints 
  /// and a field for extra specific info.
  /// </summary>
  public class EncoreAgent {

    #region properties
    public string MachineName { get; set; }
    public string Extra { get; set; }
    public List<IPEndPoint> EndPoints { get; set; }
    #endregion

    #region constructors
    /// <summary>
    /// Initialises all the Properties of an EncoreAgent object.
    /// </summary>
    /// <param name="strMachineName">
    /// The computer's machine name on which the encore admin server
    /// is running on.
    /// </param>
    /// <param name="endPoint">
    /// An ip address and port on which an encore admin server lives.
    /// </param>
    /// <param name="strExtra">Any extra information.</param>
    public EncoreAgent(string strMachineName, IPEndPoint endPoint, string strExtra) {
      MachineName = strMachineName;
      // Starts a new list so the single endpoint can be grown later by EncoreAgentList.AddUnique.
      EndPoints = new List<IPEndPoint>();
      EndPoints.Add(endPoint);
      Extra = strExtra;
    }
    /// <summary>
    /// Initialises all the Properties of an EncoreAgent object.
    /// </summary>
    /// <param name="strMachineName">
    /// The computer's machine name on which the encore admin server
    /// is running on.
    /// </param>
    /// <param name="endPoints">
    /// Ip address and port to find the encore admin server server on.
    /// </param>
    /// <param name="strExtra">Any extra information.</param>
    public EncoreAgent(string strMachineName, List<IPEndPoint> endPoints, string strExtra) {
      MachineName = strMachineName;
      // Stores the caller's list itself rather than a copy, so a later merge in AddUnique also
      // changes the caller's list.
      EndPoints = endPoints;
      Extra = strExtra;
    }
    /// <summary>
    /// Initialises all the Properties of an EncoreAgent object.
    /// </summary>
    /// <param name="strMachineName">
    /// The computer's machine name on which the encore admin server
    /// is running on.
    /// </param>
    /// <param name="endPoint">
    /// An ip address and port on which an encore admin server lives.
    /// </param>
    public EncoreAgent(string strMachineName, IPEndPoint endPoint) {
      // Extra is left null by this constructor.
      MachineName = strMachineName;
      EndPoints = new List<IPEndPoint>();
      EndPoints.Add(endPoint);
    }

    /// <summary>
    /// Initialises all the Properties of an EncoreAgent object.
    /// </summary>
    /// <param name="strMachineName">
    /// The computer's machine name on which the encore admin server
    /// is running on.
    /// </param>
    /// <param name="endPoints">
    /// Ip address and port to find the encore admin server server on.
    /// </param>
    public EncoreAgent(string strMachineName, List<IPEndPoint> endPoints) {
      // Shares the caller's list and leaves Extra null.
      MachineName = strMachineName;
      EndPoints = endPoints;
    }
    #endregion

    #region public functions
    public override string ToString() {
      return MachineName;
    }
    #endregion
  }

}
