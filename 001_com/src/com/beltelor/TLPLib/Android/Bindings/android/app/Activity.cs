using System;
using com.beltelor.TLPLib.Android.Bindings.android.content;
using com.beltelor.TLPLib.Android.Bindings.android.telephony;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.android.app {
  public class Activity : Context {
    public Activity(AndroidJavaObject java) : base(java) { }

    public void runOnUIThread(Action action) => java.Call("runOnUiThread", new AndroidJavaRunnable(action));

    TelephonyManager _telephonyManager;
    public TelephonyManager telephonyManager =>
      _telephonyManager ?? (_telephonyManager = new TelephonyManager(java.cjo("getSystemService", "phone")));
  }
}
