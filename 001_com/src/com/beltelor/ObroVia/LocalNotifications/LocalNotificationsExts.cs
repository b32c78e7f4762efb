/*
 * Adds an extension that renders a received notification as one bracketed line for logging, with
 * the id, the quoted profile, title and text, and the user data in its debug form.
 */
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.LocalNotifications {
  public static class LocalNotificationsExts {
    public static string asString(this UTNotifications.ReceivedNotification n) {
      return $"{"ReceivedNotification"}["
        + $"{"id"}: {n.id}, "
        + $"{"notificationProfile"}: '{n.notificationProfile}', "
        + $"{"title"}: '{n.title}', "
        + $"{"text"}: '{n.text}', "
        + $"{"userData"}: {n.userData.asDebugString()}"
        + "]";
    }
  }
}
