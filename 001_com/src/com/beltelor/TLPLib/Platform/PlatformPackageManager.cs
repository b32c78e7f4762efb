using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Platform {
  /// <summary>Opens other apps installed on the device.</summary>
  public interface IPackageManager {
    /// <summary>Starts the app with the given bundle identifier; Some(error) when it could not.</summary>
    Option<string> openApp(string bundleIdentifier);
  }

  public static class PlatformPackageManager {
    /// <summary>The package manager of the platform the app runs on.</summary>
    public static IPackageManager packageManager =>
      Application.platform == RuntimePlatform.Android
        ? (IPackageManager) AndroidPackageManager.instance
        : NoPackageManager.instance;

    class AndroidPackageManager : IPackageManager {
      public static readonly AndroidPackageManager instance = new AndroidPackageManager();

      public Option<string> openApp(string bundleIdentifier) {
        var activity = AndroidActivity.current.java;
        using (var packageManager = activity.Call<AndroidJavaObject>("getPackageManager"))
        using (var intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleIdentifier)) {
          if (intent == null) return F.some($"No app with bundle identifier '{bundleIdentifier}' to open");
          activity.Call("startActivity", intent);
          return Option<string>.None;
        }
      }
    }

    /// <summary>Platforms that cannot open other apps.</summary>
    class NoPackageManager : IPackageManager {
      public static readonly NoPackageManager instance = new NoPackageManager();

      public Option<string> openApp(string bundleIdentifier) =>
        F.some($"Can't open '{bundleIdentifier}': opening other apps is not supported on {Application.platform}");
    }
  }
}
