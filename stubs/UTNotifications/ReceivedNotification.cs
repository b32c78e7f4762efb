// Stand-in for UTNotifications (local notifications for Unity): the notification the app was
// opened from, as the game reads it.
using System.Collections.Generic;

namespace UTNotifications {
  public class ReceivedNotification {
    public readonly string title;
    public readonly string text;
    public readonly int id;
    public readonly IDictionary<string, string> userData;
    public readonly string notificationProfile;
  }
}
