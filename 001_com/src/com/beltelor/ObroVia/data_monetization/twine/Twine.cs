/*
 * Binds the public static entry to a no-op implementation. Its init takes test mode, tag, token
 * and optional profile and queue settings, but like deactivate it ignores every argument and only
 * writes a debug log.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.data_monetization.twine {
  public static class Twine {
    public static readonly ITwine instance = new TwineNoOp();
  }

  class TwineNoOp : ITwine {
    public void init(bool enableTestMode, string tag, string token, Option<int> birthYear, Option<Gender> gender, Option<string> emailOpt, Option<bool> wifiOnly, Option<int> signalQueueSize) {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(TwineNoOp)}#{nameof(init)}");
    }

    public void deactivate() {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(TwineNoOp)}#{nameof(deactivate)}");
    }
  }
}
