using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Ads {
  /// <summary>
  /// A Java listener implemented in C#. Java calls it on its own thread; the callbacks are handed
  /// on to Unity's main thread.
  /// </summary>
  public abstract class BaseAdListener : AndroidJavaProxy {
    protected BaseAdListener(string javaInterface) : base(javaInterface) { }
    protected BaseAdListener(AndroidJavaClass javaInterface) : base(javaInterface) { }

    /// <summary>Reads the handler when the call arrives, so a handler set later still gets it.</summary>
    protected void invoke<A>(Fn<Act<A>> handler, A a) => ASync.OnMainThread(() => {
      var h = handler();
      if (h != null) h(a);
    });
  }

  public interface IStandardBanner {
    void load();
    void setVisibility(bool visible);
    void destroy();
  }

  public interface IStandardInterstitial {
    void load();
    bool ready { get; }
    void show();
  }

  public interface IStandardRewarded {
    void load();
    bool ready { get; }
    void show();
    /// <summary>The ad was closed; true if the user watched it to the end.</summary>
    event Action<bool> adWatched;
  }
}
