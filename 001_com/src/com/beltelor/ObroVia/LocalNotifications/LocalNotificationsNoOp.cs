/*
 * Supplies a local-notification implementation in which posting, one-off and repeating scheduling,
 * and cancelling are all ignored, so callers can use it wherever notifications should have no
 * effect.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Random=UnityEngine.Random;

namespace com.beltelor.ObroVia.LocalNotifications {
  /// <summary>
  /// Stub implementation of ILocalNotifications which does nothing.
  /// </summary>
  public class LocalNotificationsNoOp : ILocalNotifications {
    public void post(NotificationBasicParams p) {}
    public void schedule(Duration notifyAfter, NotificationBasicParams p) {}
    public void scheduleRepeating(Duration notifyAfter, Duration interval, NotificationBasicParams p) {}
    public void cancelAll() {}
    public void cancelNotification(LocalNotificationId id) {}
    /// <summary>
    /// Each instance creates its own empty observable once, so subscribers never get a received
    /// notification.
    /// </summary>
    public IObservable<UTNotifications.ReceivedNotification> receivedNotifications { get; } = Observable.empty<UTNotifications.ReceivedNotification>();
  }
}
