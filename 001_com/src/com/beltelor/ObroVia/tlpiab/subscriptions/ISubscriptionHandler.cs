using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.tlpiab.subscriptions {
  /// <summary>Keeps track of whether the player holds an active subscription.</summary>
  public interface ISubscriptionHandler {
    IRxVal<bool> subscriptionActive { get; }
    /// <summary>True while the subscription server is being asked.</summary>
    IRxVal<bool> contactingServer { get; }
    /// <summary>None when the answer could not be found out.</summary>
    Future<Option<bool>> checkIfSubscribed();
  }
}
