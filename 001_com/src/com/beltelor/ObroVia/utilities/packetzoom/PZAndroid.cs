/*
 * Forwards PacketZoom calls by name to a static Java bridge class; off Android it does nothing but
 * write a debug log.
 */
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.utilities.packetzoom {
  /// <summary>The PacketZoom network library, through the game's Android bridge; Android only.</summary>
  public static class PZAndroid {
    const string BRIDGE = "com.beltelor.obrovia.packetzoom.PZAndroid";

    public static void EnableDebugLogs() => callStatic("enableDebugLogs");

    public static void Init(string appId, string apiKey) => callStatic("init", appId, apiKey);

    /// <summary>
    /// A new AndroidJavaClass is made for each call and disposed once the call returns; args go
    /// through unchanged as the Java method's parameters.
    /// </summary>
    static void callStatic(string method, params object[] args) {
      if (Application.platform != RuntimePlatform.Android) {
        if (Log.d.isDebug()) Log.d.debug($"[{nameof(PZAndroid)}] {method}: not on Android");
        return;
      }
      using (var bridge = new AndroidJavaClass(BRIDGE)) bridge.CallStatic(method, args);
    }
  }
}
