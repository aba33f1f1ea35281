using System.Collections.Generic;

namespace EncoreClientLibrary.Types {
  /// <summary>
  /// Maps each recipient address to the outbound filter that matched it.
  /// </summary>
  public class RecipientFilter : Dictionary<string, OutboundFilter> {

    public RecipientFilter() {
    }

  }
}
