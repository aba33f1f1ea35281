/*
 * A typed list of DynamicHeaders objects that can start empty or be filled from an array.
 */
using System.Collections.Generic;
using EncoreUtils;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Types {
  /// <summary>
  /// A List of DynamicHeaders objects.
  /// </summary>
  public class DynamicHeadersList : List<DynamicHeaders> {
    public DynamicHeadersList(DynamicHeaders[] dynamicHeadersArray)
      : base(dynamicHeadersArray) {
    }
    public DynamicHeadersList()
      : base() {
    }
  }
}
