/*
 * Provides two implementations of the same service. The public entry uses a no-op one that only
 * logs. The Android one forwards calls to a Java SDK class. On other platforms it returns at once,
 * and on Android it runs each call on the UI thread through a helper that opens the Java class,
 * invokes one static method and disposes the class handle.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.data_monetization.one_audience {
  public static class OneAudience {
    public static readonly IOneAudience instance = OneAudienceNoOp.instance;
  }

  class OneAudienceNoOp : IOneAudience {
    OneAudienceNoOp() {}

    public static readonly IOneAudience instance = new OneAudienceNoOp();

    public void init(string appKey) {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(OneAudienceNoOp)}#{nameof(init)}");
    }

    public void optOut() {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(OneAudienceNoOp)}#{nameof(optOut)}");
    }
  }

  class OneAudienceAndroid : IOneAudience {
    OneAudienceAndroid() {}

    /// <summary>
    /// The class handle is created inside the UI-thread callback and disposed when the action
    /// returns, so the action must not keep it.
    /// </summary>
    static void withClass(Act<AndroidJavaClass> action) {
      AndroidActivity.runOnUI(() => {
        using (var klass = new AndroidJavaClass("com.oneaudience.sdk.OneAudience")) {
          action(klass);
        }
      });
    }

    public static readonly IOneAudience instance = new OneAudienceAndroid();

    public void optOut() {
      // this method is not supported on some platforms.
      if (Application.platform != RuntimePlatform.Android) return;
      if (Log.d.isDebug()) Log.d.debug($"Opting out of {nameof(IOneAudience)}");
      withClass(klass => {
        klass.CallStatic("optOut");
        if (Log.d.isDebug()) Log.d.debug($"Opted out of {nameof(IOneAudience)}");
      });
    }

    public void init(string appKey) {
      // this method is not supported on some platforms.
      if (Application.platform != RuntimePlatform.Android) return;
      if (Log.d.isDebug()) Log.d.debug($"Activating {nameof(IOneAudience)}");
      withClass(klass => {
        // The current activity's Java object is passed first, ahead of the key.
        klass.CallStatic("init", AndroidActivity.current.java, appKey);
        if (Log.d.isDebug()) Log.d.debug($"{nameof(IOneAudience)} activated.");
      });
    }
  }
}
