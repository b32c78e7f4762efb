using UnityEngine;

namespace com.beltelor.TLPLib.Utilities {
  /// <summary>The platform the app runs for: Android, iOS, or any other player.</summary>
  public enum AppTargetPlatform { ANDROID, IOS, OTHER }

  public static class AppUtils {
    public static AppTargetPlatform targetPlatform {
      get {
        switch (Application.platform) {
          case RuntimePlatform.Android: return AppTargetPlatform.ANDROID;
          case RuntimePlatform.IPhonePlayer: return AppTargetPlatform.IOS;
          default: return AppTargetPlatform.OTHER;
        }
      }
    }
  }
}
