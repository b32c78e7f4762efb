/*
 * Models a value that may arrive later as a struct of three kinds. Unfulfilled is the default and
 * never completes. Successful holds its value inline. Heap points to a FutureImpl, which is
 * completed once through its Promise side and then runs its waiting listeners. map, flatMap and
 * filter run at once on a successful future and wait on a heap one through a new heap future. An
 * unfulfilled future stays unfulfilled through all of them. The static Future class builds futures
 * from delays and coroutines, and combines lists of futures through these same onComplete calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.TLPLib.Concurrent {
  /// <summary>The completing side of a <see cref="Future{A}"/>.</summary>
  public interface Promise<in A> {
    /// <summary>Completes the future; throws if it was completed before.</summary>
    void complete(A v);
    /// <summary>Completes the future unless it was completed before; tells which one it was.</summary>
    bool tryComplete(A v);
  }

  /// <summary>A future kept on the heap: it gets completed through its <see cref="Promise{A}"/> side.</summary>
  public sealed class FutureImpl<A> : Promise<A> {
    /// <summary>
    /// Actions waiting for completion; the list is emptied when the value arrives.
    /// </summary>
    readonly List<Act<A>> listeners = new List<Act<A>>();
    Option<A> _value;

    public Option<A> value => _value;

    public void complete(A v) {
      if (!tryComplete(v)) throw new InvalidOperationException($"Trying to complete future with {v} but it is already completed with {_value}");
    }

    /// <summary>
    /// The value is stored before the listeners run, so a listener that reads value or calls
    /// onComplete sees the future as completed. The listeners are iterated over a copy because the
    /// list is cleared first.
    /// </summary>
    public bool tryComplete(A v) {
      if (_value.isSome) return false;
      _value = F.some(v);
      var copy = listeners.ToArray();
      listeners.Clear();
      foreach (var listener in copy) listener(v);
      return true;
    }

    /// <summary>
    /// Once the future is completed, the action runs right away and there is nothing to cancel.
    /// </summary>
    public ISubscription onComplete(Act<A> action) {
      if (_value.isSome) {
        action(_value.__unsafeGetValue);
        return Subscription.empty;
      }
      listeners.Add(action);
      return new Subscription(() => listeners.Remove(action));
    }
  }

  /// <summary>A value that is there now, will be there later, or never.</summary>
  public readonly struct Future<A> {
    /// <summary>
    /// Unfulfilled is 0, so default(Future&lt;A&gt;) and new Future&lt;A&gt;() are unfulfilled.
    /// </summary>
    enum Kind : byte { Unfulfilled, Successful, Heap }

    readonly Kind kind;
    readonly A successfulValue;
    readonly FutureImpl<A> heap;

    Future(A value) {
      kind = Kind.Successful;
      successfulValue = value;
      heap = null;
    }

    Future(FutureImpl<A> heap) {
      kind = Kind.Heap;
      successfulValue = default;
      this.heap = heap;
    }

    public static readonly Future<A> unfulfilled = new Future<A>();
    public static Future<A> successful(A value) => new Future<A>(value);

    /// <summary>A future and the promise that completes it.</summary>
    public static Future<A> async(out Promise<A> promise) {
      var impl = new FutureImpl<A>();
      promise = impl;
      return new Future<A>(impl);
    }

    /// <summary>The body gets the promise and the future it completes.</summary>
    public static Future<A> async(Act<Promise<A>, Future<A>> body) {
      var future = async(out Promise<A> promise);
      body(promise, future);
      return future;
    }

    public static Future<A> async(Act<Promise<A>> body) {
      var future = async(out Promise<A> promise);
      body(promise);
      return future;
    }

    public Option<A> value {
      get {
        switch (kind) {
          case Kind.Successful: return F.some(successfulValue);
          case Kind.Heap: return heap.value;
          default: return Option<A>.None;
        }
      }
    }

    public bool isCompleted => value.isSome;

    public void onComplete(Act<A> action) => onCompleteCancellable(action);

    /// <summary>Like onComplete, but disposing of the result drops the action.</summary>
    public ISubscription onCompleteCancellable(Act<A> action) {
      // On an unfulfilled future the action is never called.
      switch (kind) {
        case Kind.Successful:
          action(successfulValue);
          return Subscription.empty;
        case Kind.Heap:
          return heap.onComplete(action);
        default:
          return Subscription.empty;
      }
    }

    /// <summary>As onCompleteCancellable, with the subscription kept by the tracker.</summary>
    public ISubscription onCompleteCancellable(dispose.IDisposableTracker tracker, Act<A> action) {
      var sub = onCompleteCancellable(action);
      tracker.track(sub);
      return sub;
    }

    /// <summary>
    /// For a heap future, mapper runs only when this future completes. For example, a heap future
    /// later completed with 2 and mapped with x =&gt; x * 3 completes with 6 at that moment.
    /// </summary>
    public Future<B> map<B>(Fn<A, B> mapper) {
      switch (kind) {
        case Kind.Successful: return Future<B>.successful(mapper(successfulValue));
        case Kind.Heap:
          var self = this;
          return Future<B>.async(p => self.onComplete(a => p.complete(mapper(a))));
        default: return Future<B>.unfulfilled;
      }
    }

    /// <summary>
    /// In the heap case the result takes the inner future's value when it arrives. An unfulfilled
    /// inner future leaves the result unfulfilled forever.
    /// </summary>
    public Future<B> flatMap<B>(Fn<A, Future<B>> mapper) {
      switch (kind) {
        case Kind.Successful: return mapper(successfulValue);
        case Kind.Heap:
          var self = this;
          return Future<B>.async(p => self.onComplete(a => mapper(a).onComplete(p.complete)));
        default: return Future<B>.unfulfilled;
      }
    }

    /// <summary>Completes once both this and the other one have, with the two values joined.</summary>
    public Future<C> zip<B, C>(Future<B> other, Fn<A, B, C> joiner) =>
      flatMap(a => other.map(b => joiner(a, b)));

    /// <summary>
    /// A value that fails the predicate leaves the result unfulfilled forever rather than failing
    /// it.
    /// </summary>
    public Future<A> filter(Fn<A, bool> predicate) {
      switch (kind) {
        case Kind.Successful: return predicate(successfulValue) ? this : unfulfilled;
        case Kind.Heap:
          var self = this;
          return Future<A>.async(p => self.onComplete(a => { if (predicate(a)) p.complete(a); }));
        default: return this;
      }
    }

    public override string ToString() => kind == Kind.Unfulfilled ? "Future(unfulfilled)" : $"Future({value})";
  }

  public static class Future {
    public static Future<A> successful<A>(A value) => Future<A>.successful(value);
    public static Future<A> unfulfilled<A>() => Future<A>.unfulfilled;
    public static Future<A> async<A>(out Promise<A> promise) => Future<A>.async(out promise);
    public static Future<A> a<A>(Act<Promise<A>> body) => Future<A>.async(body);

    /// <summary>Completes with the value after the given time.</summary>
    public static Future<A> delay<A>(Data.Duration duration, Fn<A> createValue, ITimeContext timeContext = null) =>
      Future<A>.async(p => timeContext.orDefault().after(duration, () => p.complete(createValue())));
    public static Future<A> delay<A>(Data.Duration duration, A value, ITimeContext timeContext = null) =>
      delay(duration, () => value, timeContext);

    /// <summary>Completes when the coroutine finishes.</summary>
    public static Future<Unit> fromCoroutine(IEnumerator enumerator) =>
      Future<Unit>.async(p => ASync.StartCoroutine(enumerator).onFinish(() => p.complete(F.unit)));

    public static Future<Unit> fromCoroutine(Coroutine coroutine) =>
      Future<Unit>.async(p => coroutine.onFinish(() => p.complete(F.unit)));

    /// <summary>
    /// The cast makes overload resolution pick the IEnumerable extension below instead of calling
    /// this method again.
    /// </summary>
    public static Future<A[]> sequence<A>(params Future<A>[] futures) => sequence((IEnumerable<Future<A>>) futures);

    /// <summary>The first of the futures to complete.</summary>
    public static Future<A> firstOf<A>(this IEnumerable<Future<A>> enumerable) {
      // The input is enumerated once up front, so a lazy sequence is not walked again.
      var futures = new List<Future<A>>(enumerable);
      return Future<A>.async(p => {
        // Only the first completion counts, and later ones are ignored by tryComplete. An empty
        // input never completes.
        foreach (var future in futures) future.onComplete(a => p.tryComplete(a));
      });
    }

    /// <summary>The first Right of the futures; Left of the collected Lefts when every one of them is a Left.</summary>
    public static Future<Either<C, B>> firstOfSuccessfulCollect<A, B, C>(
      this IEnumerable<Future<Either<A, B>>> enumerable, Fn<IEnumerable<A>, C> collectErrors
    ) {
      var futures = new List<Future<Either<A, B>>>(enumerable);
      // With no futures, the result is a Left of an empty error list.
      if (futures.Count == 0) return Future<Either<C, B>>.successful(Either<C, B>.Left(collectErrors(new A[0])));
      return Future<Either<C, B>>.async(p => {
        var errors = new A[futures.Count];
        // Counts the futures that have not completed yet; each completion lowers it, whether Right
        // or Left.
        var left = futures.Count;
        for (var idx = 0; idx < futures.Count; idx++) {
          var i = idx;
          futures[idx].onComplete(e => {
            left--;
            if (e.isRight) p.tryComplete(Either<C, B>.Right(e.__unsafeGetRight));
            else {
              // Errors are stored by input position, not by completion order.
              errors[i] = e.__unsafeGetLeft;
              // A Left result is built only when the last future to complete is a Left. If an
              // earlier Right already completed the promise, this tryComplete does nothing.
              if (left == 0) p.tryComplete(Either<C, B>.Left(collectErrors(errors)));
            }
          });
        }
      });
    }

    /// <summary>All the values, in order, once every future completed.</summary>
    public static Future<A[]> sequence<A>(this IEnumerable<Future<A>> enumerable) {
      var futures = new List<Future<A>>(enumerable);
      var results = new A[futures.Count];
      // With no futures, the result is an empty array, already completed.
      if (futures.Count == 0) return Future<A[]>.successful(results);
      return Future<A[]>.async(p => {
        var left = futures.Count;
        for (var idx = 0; idx < futures.Count; idx++) {
          var i = idx;
          // Already completed futures run this callback inside the async body. For example, with
          // [heap f0, successful 7], results[1] becomes 7 at once and left drops to 1. The array
          // is then completed when f0 arrives.
          futures[idx].onComplete(a => {
            results[i] = a;
            left--;
            if (left == 0) p.complete(results);
          });
        }
      });
    }
  }
}
