/*
 * Hands scheduling and cancelling straight to the UTNotifications Manager singleton and turns the
 * manager's received-notification callback into an observable stream. The constructor attaches the
 * handler first and then calls Initialize with willHandleReceivedNotifications set. If Initialize
 * returns false, only a warning is logged.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UTNotifications;

namespace com.beltelor.ObroVia.LocalNotifications {
  /// <summary>Local notifications through the UTNotifications plugin's manager.</summary>
  public class LocalNotificationsReal : ILocalNotifications {
    readonly Subject<ReceivedNotification> _receivedNotifications = new Subject<ReceivedNotification>();
    public IObservable<ReceivedNotification> receivedNotifications => _receivedNotifications;

    public LocalNotificationsReal() {
      var manager = Manager.Instance;
      // A received batch is split up, and each notification is pushed on its own in batch order.
      manager.OnNotificationsReceived += received => {
        foreach (var n in received) {
          if (Log.d.isDebug()) Log.d.debug($"Received notification: {n.asString()}");
          _receivedNotifications.push(n);
        }
      };
      var initialized = manager.Initialize(willHandleReceivedNotifications: true);
      if (!initialized) Log.d.warn($"{nameof(LocalNotificationsReal)}: notifications manager did not initialize");
    }

    /// <summary>
    /// Rounds down to whole seconds, so 1500 ms gives 1 and 999 ms gives 0.
    /// </summary>
    static int seconds(Duration d) => d.millis / 1000;
    /// <summary>
    /// When userData is null an empty dictionary is passed, and a missing profile is passed as
    /// null.
    /// </summary>
    static IDictionary<string, string> userData(NotificationBasicParams p) =>
      p.userData ?? new Dictionary<string, string>();
    static string profile(NotificationBasicParams p) => p.notificationProfile.getOrElse((string) null);

    public void schedule(Duration notifyAfter, NotificationBasicParams p) =>
      Manager.Instance.ScheduleNotification(
        seconds(notifyAfter), p.title, p.text, p.id.id, userData(p), profile(p)
      );

    public void cancelAll() => Manager.Instance.CancelAllNotifications();

    public void cancelNotification(LocalNotificationId id) => Manager.Instance.CancelNotification(id.id);
  }
}
