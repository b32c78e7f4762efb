using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.LocalNotifications {
  /// <summary>Notifications the device shows while the game is not running.</summary>
  public interface ILocalNotifications {
    void schedule(Duration notifyAfter, NotificationBasicParams p);
    void cancelAll();
    void cancelNotification(LocalNotificationId id);
    /// <summary>The notifications the player opened the game from.</summary>
    IObservable<UTNotifications.ReceivedNotification> receivedNotifications { get; }
  }
}
