using com.beltelor.TLPLib.Data;

namespace Assets.Code.Init.LocalNotification {
  /// <summary>The player's choice of getting local notifications, kept between starts.</summary>
  public static class Settings {
    public static readonly PrefVal<bool> localNotificationsEnabled =
      PrefVal.player.boolean("local-notifications-enabled", true);
  }
}
