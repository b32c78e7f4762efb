using System;

namespace com.beltelor.TLPLib.Reactive {
  public interface ISubscription : IDisposable {
    bool isSubscribed { get; }
    void unsubscribe();
  }

  public static class ISubscriptionExts {
    /// <summary>Gives the subscription to the tracker and hands it back.</summary>
    public static ISubscription track(this ISubscription sub, dispose.IDisposableTracker tracker) {
      tracker.track(sub);
      return sub;
    }

    /// <summary>One subscription that ends both.</summary>
    public static ISubscription join(this ISubscription a, ISubscription b) =>
      new Subscription(() => {
        a.unsubscribe();
        b.unsubscribe();
      });
  }

  /// <summary>Runs the given action once, on the first unsubscribe.</summary>
  public sealed class Subscription : ISubscription {
    public static readonly ISubscription empty = new Subscription(() => {});

    Action onUnsubscribe;

    public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

    public bool isSubscribed => onUnsubscribe != null;

    public void unsubscribe() {
      var a = onUnsubscribe;
      if (a == null) return;
      onUnsubscribe = null;
      a();
    }

    public void Dispose() => unsubscribe();
  }
}
