/*
 * Exposes one shared Rocq analytics instance, and it is always a no-op implementation whose
 * initialize only writes a debug log line.
 */
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.Init {
  [PublicAPI]
  public static class RocqAnalytics {
    public static readonly IRocqAnalytics instance = new RocqAnalyticsNoOp();
  }

  public class RocqAnalyticsNoOp : IRocqAnalytics {
    public void initialize() {
      // The isDebug check stops the message from being built and logged when debug logging is off.
      if (Log.d.isDebug()) Log.d.debug($"Not initializing Rocq, not enabled or not building for Android.");
    }
  }
}
