/*
 * Reads the advertising id and the limit-ad-tracking flag from Google Play services through
 * Unity's Java bridge, returning None off Android or on any exception, which it logs.
 */
using System;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.Android {
  /// <summary>The device's advertising id, and whether the player asked to limit ad tracking.</summary>
  public struct AndroidAdvertisingIdClientInfo {
    public readonly string id;
    public readonly bool limitAdTrackingEnabled;

    public AndroidAdvertisingIdClientInfo(string id, bool limitAdTrackingEnabled) {
      this.id = id;
      this.limitAdTrackingEnabled = limitAdTrackingEnabled;
    }

    /// <summary>Asks Google Play services; None off Android or when it can't answer.</summary>
    public static Option<AndroidAdvertisingIdClientInfo> read() {
      // Checked first because AndroidJavaClass only works on an Android player.
      if (Application.platform != RuntimePlatform.Android) return Option<AndroidAdvertisingIdClientInfo>.None;
      try {
        // The using blocks dispose the Java class and info references after both getters are read.
        using (var client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient"))
        using (var info = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", AndroidActivity.current.java)) {
          return F.some(new AndroidAdvertisingIdClientInfo(
            info.Call<string>("getId"), info.Call<bool>("isLimitAdTrackingEnabled")
          ));
        }
      }
      catch (Exception e) {
        // Any Java-side failure surfaces as an exception here and is turned into None instead of
        // reaching the caller.
        Log.d.error($"[{nameof(AndroidAdvertisingIdClientInfo)}] Can't read the advertising id", e);
        return Option<AndroidAdvertisingIdClientInfo>.None;
      }
    }

    public override string ToString() =>
      $"{nameof(AndroidAdvertisingIdClientInfo)}({id}, {nameof(limitAdTrackingEnabled)}: {limitAdTrackingEnabled})";
  }
}
