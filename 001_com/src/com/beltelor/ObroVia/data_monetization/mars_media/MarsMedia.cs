/*
 * Binds the public static entry to a no-op implementation whose activate and deactivate calls only
 * log at debug level. Its private constructor means the static field holds the single instance.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.data_monetization.mars_media {
  public static class MarsMedia {
    public static readonly IMarsMedia instance = MarsMediaNoOp.instance;
  }

  class MarsMediaNoOp : IMarsMedia {
    MarsMediaNoOp() { }

    public static readonly IMarsMedia instance = new MarsMediaNoOp();

    public void activate() {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(MarsMediaNoOp)}#{nameof(activate)}");
    }

    public void deactivate() {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(MarsMediaNoOp)}#{nameof(deactivate)}");
    }
  }
}
