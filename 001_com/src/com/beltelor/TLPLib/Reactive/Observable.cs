using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Reactive {
  public interface IObserver<in A> {
    void push(A value);
  }

  public interface IObservable<out A> {
    /// <summary>Calls onEvent for every event until the returned subscription (also given to the tracker)
    /// is disposed of.</summary>
    ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent);

    /// <summary>The events, mapped.</summary>
    IObservable<B> map<B>(Fn<A, B> mapper) => ObservableOps.map(this, mapper);
  }

  /// <summary>An observable whose events come from a function that subscribes to its sources.</summary>
  public class Observable<A> : IObservable<A> {
    public static readonly IObservable<A> empty = new Observable<A>(_ => Subscription.empty);

    readonly List<Act<A>> observers = new List<Act<A>>();
    readonly Fn<IObserver<A>, ISubscription> subscribeToSource;
    ISubscription sourceSubscription;

    protected Observable() {}

    /// <summary>subscribeToSource is called when the first subscriber comes; what it returns is
    /// disposed of when the last one goes.</summary>
    public Observable(Fn<IObserver<A>, ISubscription> subscribeToSource) {
      this.subscribeToSource = subscribeToSource;
    }

    protected void submit(A value) {
      foreach (var observer in observers.ToArray()) observer(value);
    }

    public virtual ISubscription subscribe(IDisposableTracker tracker, Act<A> onEvent) {
      Act<A> entry = a => onEvent(a);
      observers.Add(entry);
      var sub = new Subscription(() => {
        observers.Remove(entry);
        if (observers.Count == 0 && sourceSubscription != null) {
          var s = sourceSubscription;
          sourceSubscription = null;
          s.unsubscribe();
        }
      });
      tracker.track(sub);
      if (subscribeToSource != null && sourceSubscription == null) {
        sourceSubscription = subscribeToSource(new ObserverFn(this));
      }
      return sub;
    }

    sealed class ObserverFn : IObserver<A> {
      readonly Observable<A> obs;
      public ObserverFn(Observable<A> obs) { this.obs = obs; }
      public void push(A value) => obs.submit(value);
    }
  }

  /// <summary>An observable you push events into.</summary>
  public class Subject<A> : Observable<A>, IObserver<A> {
    public void push(A value) => submit(value);
  }

  public static class Observable {
    public static IObservable<A> empty<A>() => Observable<A>.empty;

    static readonly Lazy<IObservable<Unit>> _everyFrame = new Lazy<IObservable<Unit>>(() =>
      new Observable<Unit>(obs => {
        var disposable = Concurrent.ASync.EveryFrame(() => {
          obs.push(F.unit);
          return true;
        });
        return new Subscription(disposable.Dispose);
      })
    );
    /// <summary>An event every frame, while someone listens.</summary>
    public static IObservable<Unit> everyFrame => _everyFrame.Value;

    /// <summary>The events of all the given observables.</summary>
    public static IObservable<A> joinAll<A>(IEnumerable<IObservable<A>> observables) {
      var list = new List<IObservable<A>>(observables);
      return new Observable<A>(obs => {
        var tracker = new DisposableTracker();
        foreach (var o in list) o.subscribe(tracker, obs.push);
        return new Subscription(tracker.Dispose);
      });
    }
  }
}
