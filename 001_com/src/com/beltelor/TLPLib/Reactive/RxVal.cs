using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Reactive {
  /// <summary>A value that changes over time. Subscribing gets the current value first, then every
  /// change.</summary>
  public interface IRxVal<out A> : IObservable<A>, Data.Val<A> {
    new A value { get; }

    /// <summary>The value, mapped.</summary>
    new IRxVal<B> map<B>(Fn<A, B> mapper) => RxValOps.map(this, mapper);
  }

  /// <summary>An <see cref="IRxVal{A}"/> that can be set.</summary>
  public interface IRxRef<A> : IRxVal<A>, Data.Ref<A> {
    new A value { get; set; }
  }

  /// <summary>A value computed from a getter, with a function that registers a callback to run whenever
  /// the sources may have changed. Subscribers hear of a new value only when it differs from the last.</summary>
  public class RxVal<A> : IRxVal<A> {
    readonly Fn<A> getter;
    readonly Fn<Action, IDisposable> onSourcesChange;
    int _subscribers;

    public RxVal(Fn<A> getter, Fn<Action, IDisposable> onSourcesChange) {
      this.getter = getter;
      this.onSourcesChange = onSourcesChange;
    }

    public A value => getter();

    public ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      var last = getter();
      var comparer = EqualityComparer<A>.Default;
      _subscribers++;
      onEvent(last);
      // The sources tell of their current values while being subscribed to; the value was just
      // given, so those are not changes.
      var subscribing = true;
      var changes = onSourcesChange(() => {
        if (subscribing) return;
        var current = getter();
        if (comparer.Equals(current, last)) return;
        last = current;
        onEvent(current);
      });
      subscribing = false;
      var sub = new Subscription(() => {
        _subscribers--;
        changes.Dispose();
      });
      tracker.track(sub);
      return sub;
    }

    public override string ToString() => $"RxVal({value})";
  }

  public static class RxVal {
    /// <summary>A value that never changes.</summary>
    public static IRxVal<A> cached<A>(A value) => new RxVal<A>(() => value, _ => new Subscription(() => {}));
    public static IRxVal<A> a<A>(A value) => cached(value);

    /// <summary>Registers the callback on each source, for <see cref="RxVal{A}"/> built on them.</summary>
    public static Fn<Action, IDisposable> onChangeOf<X>(IObservable<X> source) => onChange => {
      var tracker = new DisposableTracker();
      source.subscribe(tracker, _ => onChange());
      return tracker;
    };

  }

  /// <summary>A settable value; setting a value equal to the current one tells nobody.</summary>
  public class RxRef<A> : Observable<A>, IRxRef<A> {
    readonly IEqualityComparer<A> comparer;
    A _value;

    public RxRef(A initial, IEqualityComparer<A> comparer = null) {
      _value = initial;
      this.comparer = comparer ?? EqualityComparer<A>.Default;
    }

    public A value {
      get => _value;
      set {
        if (comparer.Equals(_value, value)) return;
        _value = value;
        submit(value);
      }
    }

    public override ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      var sub = base.subscribe(tracker, onEvent);
      onEvent(_value);
      return sub;
    }

    public override string ToString() => $"RxRef({_value})";
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A value) => new RxRef<A>(value);
    /// <summary>With the comparer that tells whether a new value is a change (null: the default one).</summary>
    public static IRxRef<A> a<A>(A value, IEqualityComparer<A> comparer) => new RxRef<A>(value, comparer);
  }
}
