using System;
using ZalreLia.Utilities;
using UnityEngine;

namespace ZalreLia.Location {
  /// <summary>Texts of the dialogs that ask for location permission and for location services.</summary>
  [Serializable]
  public class LocationPopupParams {
    public string permissionDisabledTitle, permissionDisabledMsg;
    public string serviceDisabledTitle, serviceDisabledMsg;
    public string okText, settingsText, cancelText;
  }

  /// <summary>Whether the game may use the device's location.</summary>
  public static class RGLocationManager {
    internal const string FINE_LOCATION = "android.permission.ACCESS_FINE_LOCATION";

    public static bool IsLocationServiceEnabled() => Input.location.isEnabledByUser;

    public static bool IsLocationPermissionGranted() =>
      Application.platform == RuntimePlatform.Android
        ? AndroidLocation.activity.Call<int>("checkSelfPermission", FINE_LOCATION) == 0
        : Input.location.isEnabledByUser;
  }

  /// <summary>Android's location permission and location settings.</summary>
  public static class AndroidLocation {
    const int REQUEST_CODE = 4202;

    internal static AndroidJavaObject activity {
      get {
        using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
          return player.GetStatic<AndroidJavaObject>("currentActivity");
      }
    }

    /// <summary>
    /// Asks for fine location when it is not granted yet. The callback gets whether it is granted
    /// as things stand once the request went out; Android gives the player's answer to the
    /// activity, and the game checks again when it resumes.
    /// </summary>
    public static void RequestLocationPermissionForAndroid(
      string rationaleMsg, string deniedMsg, Action<bool> callback
    ) {
      if (!RGLocationManager.IsLocationPermissionGranted()) {
        ZalreLiaLogs.Log("AndroidLocation.RequestLocationPermissionForAndroid()->>" + rationaleMsg);
        activity.Call("requestPermissions", new[] { RGLocationManager.FINE_LOCATION }, REQUEST_CODE);
      }
      callback(RGLocationManager.IsLocationPermissionGranted());
    }

    /// <summary>Opens the system's location settings.</summary>
    public static void AskForLocationService() {
      using (var intent = new AndroidJavaObject("android.content.Intent", "android.settings.LOCATION_SOURCE_SETTINGS"))
        activity.Call("startActivity", intent);
    }
  }

  /// <summary>The iOS side of location; this build has no iOS bridge, so the asks are logged only.</summary>
  public static class IOSLocation {
    public static void AskForLocationService(string title, string message, string okText) =>
      ZalreLiaLogs.Log($"IOSLocation.AskForLocationService()->>{title}: {message}");

    public static void AskForLocationPermission(string title, string message, string settingsText, string cancelText) =>
      ZalreLiaLogs.Log($"IOSLocation.AskForLocationPermission()->>{title}: {message}");
  }
}
