/*
 * Chooses the analytics backend once, when the static class initializes: the Android
 * implementation on Android, and elsewhere a no-op one whose event, session-duration and user-id
 * calls do nothing.
 */
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace com.beltelor.ObroVia.firebase.analytics {
  public static class FirebaseAnalytics {
    public static readonly IFirebaseAnalytics instance =
      Application.platform == RuntimePlatform.Android 
        ? FirebaseAnalyticsAndroid.instance
        : (IFirebaseAnalytics) FirebaseAnalyticsNoOp.instance;
  }

  public class FirebaseAnalyticsNoOp : IFirebaseAnalytics {
    public static readonly IFirebaseAnalytics instance = new FirebaseAnalyticsNoOp();

    public void logEvent(FirebaseEvent data) {}
    public void setMinimumSessionDuration(Duration duration) {}
    public void setSessionTimeoutDuration(Duration duration) {}
    public void setUserId(FirebaseUserId id) {}
  }
}
