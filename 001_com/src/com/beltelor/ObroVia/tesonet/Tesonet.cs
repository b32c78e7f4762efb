/*
 * Exposes a shared ITesonet instance backed by a no-op implementation whose init only logs the
 * client id at debug level.
 */
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.tesonet {
  public static class Tesonet {
    public static readonly ITesonet instance = TesonetNoOp.instance;
  }

  public class TesonetNoOp : ITesonet {
    public static readonly ITesonet instance = new TesonetNoOp();
    /// <summary>
    /// The private constructor limits this class to its one static instance.
    /// </summary>
    private TesonetNoOp() {}

    public void init(string clientId) {
      if (Log.d.isDebug()) Log.d.debug(
        $"{nameof(ITesonet)}#{nameof(init)}({nameof(clientId)}: {clientId})"
      );
    }
  }
}
