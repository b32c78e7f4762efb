/*
 * Chains a new delayed-init subsystem onto an existing one, so mapping runs after the source
 * subsystem's own tryInit.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Init {
  [PublicAPI]
  public static class IDelayedInitSubsystemExts {
    public static IDelayedInitSubsystem<B> map<A, B>(
      this IDelayedInitSubsystem<A> obj, string nameOfNewSubsystem, Fn<A, Option<B>> mapFunc
    ) {
      return new DelayedInitSubsystem<A, B>(
        obj.tryInit, mapFunc, $"{obj.name}MappedTo{nameOfNewSubsystem}", obj.log, obj.analytics
      );
    }
  }
}
