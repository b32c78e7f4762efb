using System;

namespace com.beltelor.TLPLib.Reactive {
  public interface ISubscription : IDisposable {
    bool isSubscribed { get; }
    void unsubscribe();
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
