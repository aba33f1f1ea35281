using System.Collections.Generic;
using System.Linq;
using EncoreClientLibrary.Classes;
using EncoreUtils;
using System.Net.Sockets;
using EncoreClientLibrary.Types;
using System.Net.NetworkInformation;
using System.Data;

namespace EncoreClientLibrary.Types {
  /// <summary>
  /// A list of EncoreAgent objects.
  /// </summary>
  public class EncoreAgentList : EncoreListT<EncoreAgent> {

    #region public functions

    /// <summary>
    /// Add encoreAgent if it doesn't already exist otherwise add endpoints of encoreAgent
    /// to preexisting one
    /// </summary>
    public void AddUnique(EncoreAgent encoreAgent) {
      // On a match, the new endpoints are appended without removing duplicates, so the same
      // endpoint can appear twice.
      EncoreAgent eAgent = FindByID(encoreAgent);
      if (eAgent != null) {
        eAgent.EndPoints.AddRange(encoreAgent.EndPoints);
      } else {
        Add(encoreAgent);
      }
    }

    #endregion




    #region protected functions
    /// <summary>
    /// Find a EncoreAgent by its MachineName.
    /// </summary>
    /// <param name="findObject">EncoreAgent that has MachineName set.</param>
    /// <returns>EncoreAgent corresponding to MachineName or Null.</returns>
    protected override EncoreAgent FindByID(EncoreAgent findObject) {
      // Plain == comparison, so machine names that differ only in case are treated as different
      // agents.
      EncoreAgent eAgentRes = this.
        Where(eaSearch => (eaSearch.MachineName == findObject.MachineName)).
        FirstOrDefault();
      return eAgentRes;
    }
    #endregion

  }// end class
}
