using System;
using System.Collections;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.TLPLib.Concurrent {
  public static class FutureOps {
    /// <summary>None until the future completes, then its value.</summary>
    public static IRxVal<Option<A>> toRxVal<A>(this Future<A> future) {
      var rx = new RxRef<Option<A>>(future.value);
      future.onComplete(a => rx.value = F.some(a));
      return rx;
    }

    /// <summary>The given value until the future completes, then its value.</summary>
    public static IRxVal<A> toRxVal<A>(this Future<A> future, A whileNotCompleted) {
      var rx = new RxRef<A>(future.value.getOrElse(whileNotCompleted));
      future.onComplete(a => rx.value = a);
      return rx;
    }

    /// <summary>Completes with the value that the collector takes; never if it takes none.</summary>
    public static Future<B> collect<A, B>(this Future<A> future, Fn<A, Option<B>> collector) =>
      future.flatMap(a => collector(a).fold(Future<B>.unfulfilled, Future<B>.successful));

    /// <summary>Some(value) if the future completes within the time, None otherwise.</summary>
    public static Future<Option<A>> timeout<A>(this Future<A> future, Duration timeout, ITimeContext timeContext = null) {
      if (future.isCompleted) return Future<Option<A>>.successful(future.value);
      return Future<Option<A>>.async(p => {
        var timer = timeContext.orDefault().after(timeout, () => p.tryComplete(Option<A>.None));
        future.onComplete(a => {
          timer.Dispose();
          p.tryComplete(F.some(a));
        });
      });
    }

    /// <summary>A coroutine step that waits until the future completes.</summary>
    public static IEnumerator coroutineWait<A>(this Future<A> future) {
      while (!future.isCompleted) yield return null;
    }
  }
}
