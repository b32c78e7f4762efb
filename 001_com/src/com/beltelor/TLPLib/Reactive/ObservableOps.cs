using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Reactive {
  public static class ObservableOps {
    /// <summary>Subscribes until the game object is destroyed.</summary>
    public static ISubscription subscribe<A>(this IObservable<A> observable, GameObject gameObject, Act<A> onEvent) =>
      observable.subscribe(gameObject.asDisposableTracker(), onEvent);

    /// <summary>As subscribe; the name tells the subscription apart when debugging.</summary>
    public static ISubscription subscribe<A>(this IObservable<A> observable, IDisposableTracker tracker, Act<A> onEvent, string name) =>
      observable.subscribe(tracker, onEvent);

    /// <summary>Subscribes until the returned subscription is disposed of.</summary>
    public static ISubscription subscribe<A>(this IObservable<A> observable, Act<A> onEvent) =>
      observable.subscribe(NoOpDisposableTracker.instance, onEvent);

    /// <summary>Calls back on the first event only.</summary>
    public static ISubscription subscribeForOneEvent<A>(this IObservable<A> observable, IDisposableTracker tracker, Act<A> cb) {
      ISubscription sub = null;
      var done = false;
      sub = observable.subscribe(tracker, a => {
        if (done) return;
        done = true;
        sub?.unsubscribe();
        cb(a);
      });
      if (done) sub.unsubscribe();
      return sub;
    }

    public static IObservable<B> map<A, B>(this IObservable<A> o, Fn<A, B> mapper) =>
      new Observable<B>(obs => o.subscribe(NoOpDisposableTracker.instance, a => obs.push(mapper(a))));

    public static IObservable<A> filter<A>(this IObservable<A> o, Fn<A, bool> predicate) =>
      new Observable<A>(obs => o.subscribe(NoOpDisposableTracker.instance, a => { if (predicate(a)) obs.push(a); }));

    public static IObservable<B> collect<A, B>(this IObservable<A> o, Fn<A, Option<B>> collector) =>
      new Observable<B>(obs => o.subscribe(NoOpDisposableTracker.instance, a => {
        var b = collector(a);
        if (b.isSome) obs.push(b.__unsafeGetValue);
      }));

    public static IObservable<B> flatMap<A, B>(this IObservable<A> o, Fn<A, IObservable<B>> mapper) =>
      new Observable<B>(obs => {
        var inner = new DisposableTracker();
        var outer = o.subscribe(NoOpDisposableTracker.instance, a => mapper(a).subscribe(inner, obs.push));
        return new Subscription(() => {
          outer.unsubscribe();
          inner.Dispose();
        });
      });

    /// <summary>For each event, the value of its future once that completes.</summary>
    public static IObservable<B> flatMap<A, B>(this IObservable<A> o, Fn<A, Future<B>> mapper) =>
      new Observable<B>(obs => {
        var inner = new DisposableTracker();
        var outer = o.subscribe(NoOpDisposableTracker.instance, a => mapper(a).onCompleteCancellable(inner, obs.push));
        return new Subscription(() => {
          outer.unsubscribe();
          inner.Dispose();
        });
      });

    /// <summary>The events of both.</summary>
    public static IObservable<A> join<A>(this IObservable<A> o, IObservable<A> other) =>
      new[] { o, other }.joinAll();

    public static IObservable<A> joinAll<A>(this IEnumerable<IObservable<A>> observables) =>
      Observable.joinAll(observables);

    /// <summary>(previous, current) for every event after the first.</summary>
    public static IObservable<Tpl<A, A>> changes<A>(this IObservable<A> o) =>
      new Observable<Tpl<A, A>>(obs => {
        var last = Option<A>.None;
        return o.subscribe(NoOpDisposableTracker.instance, a => {
          if (last.isSome) obs.push(F.t(last.__unsafeGetValue, a));
          last = F.some(a);
        });
      });

    /// <summary>The events whose change from the previous event passes the predicate.</summary>
    public static IObservable<A> changes<A>(this IObservable<A> o, Fn<A, A, bool> predicate) =>
      o.changes().filter(t => predicate(t._1, t._2)).map(t => t._2);

    /// <summary>The events that differ from the one before.</summary>
    public static IObservable<A> changedValues<A>(this IObservable<A> o) =>
      o.changes().filter(t => !EqualityComparer<A>.Default.Equals(t._1, t._2)).map(t => t._2);

    /// <summary>An event, then none until the duration (in game time) has passed.</summary>
    public static IObservable<A> onceEvery<A>(this IObservable<A> o, Data.Duration duration) =>
      new Observable<A>(obs => {
        var nextAllowed = float.MinValue;
        return o.subscribe(NoOpDisposableTracker.instance, a => {
          var now = Time.time;
          if (now < nextAllowed) return;
          nextAllowed = now + duration.seconds;
          obs.push(a);
        });
      });

    /// <summary>The events, with their values dropped.</summary>
    public static IObservable<Unit> discardValue<A>(this IObservable<A> o) => o.map(_ => F.unit);

    /// <summary>Completes with the given value on the first event.</summary>
    public static Future<B> toFuture<A, B>(this IObservable<A> o, B value) => o.toFuture().map(_ => value);

    /// <summary>Completes with the first event.</summary>
    public static Future<A> toFuture<A>(this IObservable<A> o) => o.toFuture(1);

    /// <summary>Completes with the n-th event.</summary>
    public static Future<A> toFuture<A>(this IObservable<A> o, int count) =>
      Future<A>.async(p => {
        var seen = 0;
        ISubscription sub = null;
        var done = false;
        sub = o.subscribe(NoOpDisposableTracker.instance, a => {
          if (done) return;
          seen++;
          if (seen < count) return;
          done = true;
          sub?.unsubscribe();
          p.complete(a);
        });
        if (done) sub.unsubscribe();
      });

    public static Future<A> toFuture<A>(this IObservable<A> o, uint count) => o.toFuture((int) count);

    /// <summary>The last event, starting from the initial value.</summary>
    public static IRxVal<A> toRxVal<A>(this IObservable<A> o, A initial) {
      var rx = new RxRef<A>(initial);
      o.subscribe(NeverDisposeDisposableTracker.instance, a => rx.value = a);
      return rx;
    }

    public static IRxVal<B> toRxVal<A, B>(this IObservable<A> o, B initial, Fn<A, B> mapper) =>
      o.map(mapper).toRxVal(initial);

    /// <summary>Once both have had an event, an event for each new event of either, with the last of the other.</summary>
    public static IObservable<R> zip<A, B, R>(this IObservable<A> o, IObservable<B> other, Fn<A, B, R> zipper) =>
      new Observable<R>(obs => {
        var lastA = Option<A>.None;
        var lastB = Option<B>.None;
        var tracker = new DisposableTracker();
        o.subscribe(tracker, a => {
          lastA = F.some(a);
          if (lastB.isSome) obs.push(zipper(a, lastB.__unsafeGetValue));
        });
        other.subscribe(tracker, b => {
          lastB = F.some(b);
          if (lastA.isSome) obs.push(zipper(lastA.__unsafeGetValue, b));
        });
        return new Subscription(tracker.Dispose);
      });
  }
}
