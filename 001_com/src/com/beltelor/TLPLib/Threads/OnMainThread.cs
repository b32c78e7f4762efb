using System;
using com.beltelor.TLPLib.Concurrent;

namespace com.beltelor.TLPLib.Threads {
  public static class OnMainThread {
    /// <summary>Runs the action on the main thread (on the next frame); for callbacks that come from
    /// other threads and touch engine objects.</summary>
    public static void run(Action action) => ASync.OnMainThread(action);
  }
}
