using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Android.Bindings.com.beltelor.tlplib {
  /// <summary>Calls into the game's own Android library.</summary>
  public static class LORVARELBridge {
    /// <summary>
    /// The country code (ISO, upper case) of the device's last known location: None when there
    /// is no known location, an error text when the lookup failed.
    /// </summary>
    public static Future<Either<string, Option<string>>> countryCodeFromLastKnownLocation {
      get {
        if (Application.platform != RuntimePlatform.Android)
          return Future.successful(Either<string, Option<string>>.Left("not on Android"));
        using (var klass = new AndroidJavaClass("com.beltelor.tlplib.LORVARELBridge")) {
          var code = klass.CallStatic<string>("countryCodeFromLastKnownLocation", AndroidActivity.current.java);
          return Future.successful(Either<string, Option<string>>.Right(
            string.IsNullOrEmpty(code) ? Option<string>.None : F.some(code.ToUpperInvariant())
          ));
        }
      }
    }
  }
}
