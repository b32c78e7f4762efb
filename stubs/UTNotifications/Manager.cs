// Stand-in for UTNotifications (local notifications for Unity): the manager that posts, schedules
// and cancels notifications. The stand-in has no system to show them: they are kept in a list (a
// notification with the same id replaces the earlier one) and go nowhere, and none is received.
using System;
using System.Collections.Generic;

namespace UTNotifications {
  public class Manager {
    public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);

    // A notification as it was posted or scheduled.
    class Notification {
      public readonly int id;
      public readonly string title, text, notificationProfile;
      public readonly IDictionary<string, string> userData;
      public readonly DateTime triggerAt;
      public readonly int intervalSeconds;

      public Notification(
        int id, string title, string text, IDictionary<string, string> userData, string notificationProfile,
        DateTime triggerAt, int intervalSeconds
      ) {
        this.id = id;
        this.title = title;
        this.text = text;
        this.userData = userData;
        this.notificationProfile = notificationProfile;
        this.triggerAt = triggerAt;
        this.intervalSeconds = intervalSeconds;
      }
    }

    public static Manager Instance { get; } = new Manager();

    Manager() { }

    public event OnNotificationsReceivedHandler OnNotificationsReceived;

    readonly List<Notification> notifications = new List<Notification>();

    public bool Initialize(bool willHandleReceivedNotifications) {
      return true;
    }

    public void ScheduleNotification(
      int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData,
      string notificationProfile
    ) => add(new Notification(
      id, title, text, userData, notificationProfile, DateTime.Now.AddSeconds(triggerInSeconds), 0
    ));

    public void CancelNotification(int id) => notifications.RemoveAll(n => n.id == id);

    public void CancelAllNotifications() => notifications.Clear();

    void add(Notification notification) {
      CancelNotification(notification.id);
      notifications.Add(notification);
    }
  }
}
