/*
 * Wraps the Unity player's activity, hands C# actions to its runOnUiThread, and caches its
 * telephony manager binding.
 */
using System;
using com.beltelor.TLPLib.Android.Bindings.android.content;
using com.beltelor.TLPLib.Android.Bindings.android.telephony;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.android.app {
  public class Activity : Context {
    public Activity(AndroidJavaObject java) : base(java) { }

    /// <summary>A java.lang.Runnable that runs a C# action.</summary>
    class Runnable : AndroidJavaProxy {
      readonly Action action;
      public Runnable(Action action) : base("java.lang.Runnable") { this.action = action; }
    }

    /// <summary>
    /// The action goes to Java wrapped in a new Runnable proxy on each call.
    /// </summary>
    public void runOnUIThread(Action action) => java.Call("runOnUiThread", new Runnable(action));

    TelephonyManager _telephonyManager;
    /// <summary>
    /// Asks for the "phone" system service on first read; later reads reuse the same binding.
    /// </summary>
    public TelephonyManager telephonyManager =>
      _telephonyManager ?? (_telephonyManager = new TelephonyManager(java.cjo("getSystemService", "phone")));
  }
}
