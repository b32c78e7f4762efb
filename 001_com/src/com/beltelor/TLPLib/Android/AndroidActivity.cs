using System;
using com.beltelor.TLPLib.Android.Bindings.android.app;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Android {
  /// <summary>The Unity player's Android activity and facts about the installed app.</summary>
  public static class AndroidActivity {
    static Activity _current;
    static AndroidJavaClass _bridge;

    static AndroidJavaClass bridge => _bridge ?? (_bridge = new AndroidJavaClass("com.beltelor.tlplib.AndroidActivity"));

    public static Activity current {
      get {
        if (_current == null) {
          using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            _current = new Activity(player.GetStatic<AndroidJavaObject>("currentActivity"));
        }
        return _current;
      }
    }

    /// <summary>Runs the action on Android's UI thread.</summary>
    public static void runOnUI(Action action) => current.runOnUIThread(action);

    /// <summary>The referrer the app was installed with; None when there is none or not on Android.</summary>
    public static Option<string> installReferrer {
      get {
        if (Application.platform != RuntimePlatform.Android) return Option<string>.None;
        var referrer = bridge.CallStatic<string>("getInstallReferrer");
        return string.IsNullOrEmpty(referrer) ? Option<string>.None : F.some(referrer);
      }
    }

    public static bool isTablet => bridge.CallStatic<bool>("isTablet");
    public static string versionName => bridge.CallStatic<string>("versionName");
  }
}
