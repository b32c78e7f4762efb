/*
 * Provides a factory that builds a DelayedInitSubsystem from a source reader and a mapping step,
 * which can each yield no value, plus name, log and analytics.
 */
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine.Assertions;

namespace com.beltelor.ObroVia.Init {
  public static class DelayedInitSubsystem {
    [PublicAPI]
    public static IDelayedInitSubsystem<MapResult> create<Source, MapResult>(
      Fn<Option<Source>> readSource, Fn<Source, Option<MapResult>> mapper,
      string name, ILog log, LORVARELAnalytics analytics
    ) {
      // Type arguments are passed explicitly, so callers get the concrete subsystem typed only by
      // its interface.
      return new DelayedInitSubsystem<Source, MapResult>(
        readSource, mapper, name, log, analytics
      );
    }
  }
}
