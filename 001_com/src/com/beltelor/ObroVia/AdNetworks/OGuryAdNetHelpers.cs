/*
 * Spaces out OGury "ad fetched" notifications. When an ad has been shown before, the emit is put
 * off until SHOW_AD_EVERY has passed since that showing, using a time context to schedule it.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.AdNetworks {
  [UsedImplicitly]
  public class OGuryAdNetHelpers {
    /// <summary>
    /// The minimum gap between the last shown ad and the next emitted fetch.
    /// </summary>
    public static readonly Duration SHOW_AD_EVERY = 55.seconds();

    public static void onAdLoadedEvt(
      Option<DateTime> lastShown, Fn<DateTime> getNow, Action emitAdFetched, ILog log, ITimeContext timeContext = null
    ) {
      // A null time context is replaced by the default one, so callers may omit it.
      timeContext = timeContext.orDefault();
      // With no ad shown yet there is nothing to wait for, so the fetch is emitted at once.
      if (lastShown.isNone) emitAdFetched();
      else {
        var timeSinceLast = (getNow() - lastShown.__unsafeGetValue).toDuration();
        // Example: last shown 20s ago gives a delay of 35s, which is scheduled; last shown 70s ago
        // gives -15s, which is emitted at once.
        var delay = SHOW_AD_EVERY - timeSinceLast;

        if (delay <= 0.millis()) {
          emitAdFetched();
        } else {
          if (log.isDebug()) log.debug($"Delaying push of {AdNetwork.OGury} ad fetch for {delay}.");
          timeContext.after(delay, () => {
            if (log.isDebug()) log.debug($"Pushing delayed OGuryAdNet ad fetch.");
            emitAdFetched();
          }, "delay ogury push");
        }
      }
    }
  }
}
