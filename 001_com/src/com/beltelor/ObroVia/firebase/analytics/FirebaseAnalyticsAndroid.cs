/*
 * Sends analytics events to the Android Firebase Analytics Java object through JNI. The Java
 * instance is fetched once from the current activity, and each event's parameters are copied into
 * an android.os.Bundle before logEvent is called.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace com.beltelor.ObroVia.firebase.analytics {
  /// <summary>Calls com.google.firebase.analytics.FirebaseAnalytics of the Android app.</summary>
  public class FirebaseAnalyticsAndroid : Binding, IFirebaseAnalytics {
    static readonly AndroidJavaClass klass =
      new AndroidJavaClass("com.google.firebase.analytics.FirebaseAnalytics");

    /// <summary>
    /// Built during static initialisation by calling getInstance with the current activity's Java
    /// object.
    /// </summary>
    public static readonly IFirebaseAnalytics instance = new FirebaseAnalyticsAndroid(
      klass.CallStatic<AndroidJavaObject>("getInstance", AndroidActivity.current.java)
    );

    FirebaseAnalyticsAndroid(AndroidJavaObject java) : base(java) { }

    public void logEvent(FirebaseEvent data) {
      var bundle = new AndroidJavaObject("android.os.Bundle");
      foreach (var kv in data.parameters) {
        // Each value is a string, long or double, and the put of the matching type runs for its
        // key.
        foreach (var s in kv.Value.aValue) bundle.Call("putString", kv.Key, s);
        foreach (var l in kv.Value.bValue) bundle.Call("putLong", kv.Key, l);
        foreach (var d in kv.Value.cValue) bundle.Call("putDouble", kv.Key, d);
      }
      java.Call("logEvent", data.name, bundle);
    }
  }
}
