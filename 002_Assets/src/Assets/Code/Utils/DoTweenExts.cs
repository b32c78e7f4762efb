/*
 * Bridges DOTween tweens into the library's Future and IDisposable types, so code can wait for a
 * tween to finish or cancel it.
 */
using System;
using DG.Tweening;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Utils {
  public static class DoTweenExts {
    public static Future<Unit> toFuture(this Tween tween) {
      Future<Unit> future = Future<Unit>.async(out Promise<Unit> promise);
      // tryComplete keeps a second completion from failing; a tween killed before it completes
      // leaves the future pending.
      tween.OnComplete(
        () => promise.tryComplete(F.unit)
      );
      return future;
    }
  }
  
  public static class DoTweenUtils {
    public static IDisposable toDisposable(this Tween tween) { 
      // Disposing kills the tween.
      return new Subscription(() => tween.Kill());
    }
  }
}
