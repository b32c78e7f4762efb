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

    /// <summary>The given value until the future completes, then its value mapped.</summary>
    public static IRxVal<B> toRxVal<A, B>(this Future<A> future, B whileNotCompleted, Fn<A, B> mapper) =>
      future.map(mapper).toRxVal(whileNotCompleted);

    /// <summary>The given value until the future completes, then the value of the RxVal it completes with.</summary>
    public static IRxVal<A> toRxVal<A>(this Future<IRxVal<A>> future, A whileNotCompleted) =>
      future.toRxVal(RxVal.cached(whileNotCompleted)).flatMap(rx => rx);

    /// <summary>Completes with the value that the collector takes; never if it takes none.</summary>
    public static Future<B> collect<A, B>(this Future<A> future, Fn<A, Option<B>> collector) =>
      future.flatMap(a => collector(a).fold(Future<B>.unfulfilled, Future<B>.successful));

    /// <summary>Right(value) if the future completes within the time, Left(the time) otherwise.</summary>
    public static Future<Either<Duration, A>> timeout<A>(this Future<A> future, Duration timeout, ITimeContext timeContext = null) {
      if (future.isCompleted) return Future<Either<Duration, A>>.successful(Either<Duration, A>.Right(future.value.get));
      return Future<Either<Duration, A>>.async(p => {
        var timer = timeContext.orDefault().after(timeout, () => p.tryComplete(Either<Duration, A>.Left(timeout)));
        future.onComplete(a => {
          timer.Dispose();
          p.tryComplete(Either<Duration, A>.Right(a));
        });
      });
    }

    /// <summary>Runs the action if the future completes with a Left.</summary>
    public static void onFailure<A, B>(this Future<Either<A, B>> future, Act<A> action) =>
      future.onComplete(e => { if (e.isLeft) action(e.__unsafeGetLeft); });

    /// <summary>Maps the Right inside.</summary>
    public static Future<Either<A, C>> mapT<A, B, C>(this Future<Either<A, B>> future, Fn<B, C> mapper) =>
      future.map(e => e.map(mapper));

    /// <summary>Maps the value inside the Some.</summary>
    public static Future<Option<B>> mapT<A, B>(this Future<Option<A>> future, Fn<A, B> mapper) =>
      future.map(opt => opt.map(mapper));

    /// <summary>The value inside the Some; never completes for None.</summary>
    public static Future<A> extract<A>(this Future<Option<A>> future) =>
      future.flatMap(opt => opt.fold(Future<A>.unfulfilled, Future<A>.successful));

    /// <summary>The future inside the Some; never completes for None.</summary>
    public static Future<A> extract<A>(this Option<Future<A>> futureOpt) =>
      futureOpt.fold(Future<A>.unfulfilled, f => f);

    /// <summary>The Right value; a Left means the future never completes.</summary>
    public static Future<B> dropError<A, B>(this Future<Either<A, B>> future) =>
      future.flatMap(e => e.fold(_ => Future<B>.unfulfilled, Future<B>.successful));

    /// <summary>Completes with the operation when it is done.</summary>
    public static Future<UnityEngine.AsyncOperation> toFuture(this UnityEngine.AsyncOperation op) =>
      op.isDone
        ? Future<UnityEngine.AsyncOperation>.successful(op)
        : Future<UnityEngine.AsyncOperation>.async(p => op.completed += o => p.tryComplete(o));

    /// <summary>A coroutine step that waits until the future completes.</summary>
    public static IEnumerator coroutineWait<A>(this Future<A> future) {
      while (!future.isCompleted) yield return null;
    }
  }
}
