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

    public ReceivedNotification(
      string title, string text, int id, IDictionary<string, string> userData, string notificationProfile
    ) {
      this.title = title;
      this.text = text;
      this.id = id;
      this.userData = userData;
      this.notificationProfile = notificationProfile;
    }
  }
}
