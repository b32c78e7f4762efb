/*
 * Exposes a service interface with a single init flag, and a static instance bound to a no-op
 * implementation that only logs that flag at debug level.
 */
using System;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.data_monetization.cuebiq {
  public static class Cuebiq {
    public static readonly ICuebiq instance = new CuebiqNoOp();

    public interface ICuebiq {
      void init(Boolean enabled);
    }

    class CuebiqNoOp : ICuebiq {
      public void init(Boolean enabled) {
        if (Log.d.isDebug()) Log.d.debug($"{nameof(CuebiqNoOp)}#{nameof(init)}({nameof(enabled)}={enabled})");
      }
    }
  }
}
