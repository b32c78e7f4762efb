using System;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.TLPLib.Extensions {
  public static class IDisposableTrackerExts {
    /// <summary>Runs the action once, when the tracker disposes of what it tracks.</summary>
    public static void track(this IDisposableTracker tracker, Action onDispose) =>
      tracker.track(new Subscription(onDispose));
  }
}
