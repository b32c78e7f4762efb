using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Reactive {
  public static class RxValOps {
    static Fn<Action, IDisposable> onChangeOfAll(params Fn<Action, IDisposable>[] sources) => onChange => {
      var disposables = sources.Select(s => s(onChange)).ToArray();
      return new Subscription(() => { foreach (var d in disposables) d.Dispose(); });
    };

    /// <summary>The mapper runs once for each new value of the source, not at every read.</summary>
    public static IRxVal<B> map<A, B>(this IRxVal<A> rx, Fn<A, B> mapper) {
      var mapped = Option<Tpl<A, B>>.None;
      return new RxVal<B>(() => {
        var a = rx.value;
        if (!mapped.exists(t => EqualityComparer<A>.Default.Equals(t._1, a))) mapped = F.some(F.t(a, mapper(a)));
        return mapped.get._2;
      }, RxVal.onChangeOf(rx));
    }

    /// <summary>The value of the RxVal that the current value maps to.</summary>
    public static IRxVal<B> flatMap<A, B>(this IRxVal<A> rx, Fn<A, IRxVal<B>> mapper) =>
      new RxVal<B>(() => mapper(rx.value).value, onChange => {
        var inner = new DisposableTracker();
        var outer = new DisposableTracker();
        rx.subscribe(outer, a => {
          inner.Dispose();
          mapper(a).subscribe(inner, _ => onChange());
          onChange();
        });
        return new Subscription(() => {
          outer.Dispose();
          inner.Dispose();
        });
      });

    /// <summary>None while there is no value, else the value of the RxVal that it maps to.</summary>
    public static IRxVal<Option<B>> optFlatMap<A, B>(this IRxVal<Option<A>> rx, Fn<A, IRxVal<B>> mapper) =>
      rx.flatMap(opt => opt.fold(RxVal.cached(Option<B>.None), a => mapper(a).map(F.some)));

    public static IRxVal<Tpl<A, B>> zip<A, B>(this IRxVal<A> a, IRxVal<B> b) => a.zip(b, F.t);

    public static IRxVal<R> zip<A, B, R>(this IRxVal<A> a, IRxVal<B> b, Fn<A, B, R> zipper) =>
      new RxVal<R>(() => zipper(a.value, b.value), onChangeOfAll(RxVal.onChangeOf(a), RxVal.onChangeOf(b)));

    public static IRxVal<Tpl<A, B, C>> zip<A, B, C>(this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c) =>
      a.zip(b, c, F.t);

    public static IRxVal<R> zip<A, B, C, R>(this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c, Fn<A, B, C, R> zipper) =>
      new RxVal<R>(
        () => zipper(a.value, b.value, c.value),
        onChangeOfAll(RxVal.onChangeOf(a), RxVal.onChangeOf(b), RxVal.onChangeOf(c))
      );

    public static IRxVal<R> zip<A, B, C, D, R>(
      this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c, IRxVal<D> d, Fn<A, B, C, D, R> zipper
    ) => new RxVal<R>(
      () => zipper(a.value, b.value, c.value, d.value),
      onChangeOfAll(RxVal.onChangeOf(a), RxVal.onChangeOf(b), RxVal.onChangeOf(c), RxVal.onChangeOf(d))
    );

    /// <summary>One value from the values of all of them.</summary>
    public static IRxVal<B> traverse<A, B>(this IEnumerable<IRxVal<A>> rxs, Fn<IEnumerable<A>, B> mapper) {
      var list = rxs.ToArray();
      return new RxVal<B>(
        () => mapper(list.Select(rx => rx.value).ToArray()),
        onChangeOfAll(list.Select(rx => RxVal.onChangeOf(rx)).ToArray())
      );
    }

    /// <summary>Whether any of them is true, as it changes.</summary>
    public static IRxVal<bool> anyOf(this IEnumerable<IRxVal<bool>> e, bool recalculateImmediately = false) =>
      e.traverse(values => values.Any(v => v));

    /// <summary>A value that never changes.</summary>
    public static IRxVal<A> cached<A>(this A a) => RxVal.cached(a);

    /// <summary>Subscribes to the changes only, not the current value.</summary>
    public static ISubscription subscribeWithoutEmit<A>(this IRxVal<A> rx, IDisposableTracker tracker, Act<A> onEvent) {
      var emitted = false;
      var sub = rx.subscribe(tracker, a => { if (emitted) onEvent(a); });
      emitted = true;
      return sub;
    }

    /// <summary>(previous, current) for the current value (with no previous) and every change.</summary>
    public static IObservable<Tpl<Option<A>, A>> changesOpt<A>(this IRxVal<A> rx) =>
      new Observable<Tpl<Option<A>, A>>(obs => {
        var last = Option<A>.None;
        return rx.subscribe(NoOpDisposableTracker.instance, a => {
          var prev = last;
          last = F.some(a);
          obs.push(F.t(prev, a));
        });
      });

    /// <summary>None if there is no RxVal, Some of its value otherwise.</summary>
    public static IRxVal<Option<A>> extract<A>(this Option<IRxVal<A>> rxOpt) =>
      rxOpt.fold(RxVal.cached(Option<A>.None), rx => rx.map(F.some));

    /// <summary>The same value, without the setter.</summary>
    public static IRxVal<A> asVal<A>(this IRxRef<A> rx) => rx;

    /// <summary>Runs the function for each value; what it made for the previous value is disposed of first.</summary>
    public static ISubscription bind<A>(this IRxVal<A> rx, IDisposableTracker tracker, Fn<A, IDisposable> f) {
      IDisposable current = null;
      var sub = rx.subscribe(tracker, a => {
        current?.Dispose();
        current = f(a);
      });
      var result = new Subscription(() => {
        sub.unsubscribe();
        current?.Dispose();
        current = null;
      });
      tracker.track(result);
      return result;
    }

  }
}
