/*
 * Implements the service so that init does nothing except log, at debug level, the app key and
 * consent flag it was given. The private constructor keeps the static field the only instance.
 */
using System;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.data_monetization.inlocomedia {
  public class InlocomediaDataMonetizationNoOp : InlocomediaDataMonetization {
    InlocomediaDataMonetizationNoOp() {}

    public static readonly InlocomediaDataMonetization instance = new InlocomediaDataMonetizationNoOp();

    public void init(string appKey, Boolean agreedOnDataMonetization) {
      if (Log.d.isDebug()) Log.d.debug(
        $"{nameof(InlocomediaDataMonetization)}#{nameof(init)}(" +
        $"{nameof(appKey)}: {appKey}, " +
        $"{nameof(agreedOnDataMonetization)}: {agreedOnDataMonetization})"
      );
    }
  }
}
