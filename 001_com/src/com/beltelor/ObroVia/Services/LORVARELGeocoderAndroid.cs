/*
 * Looks up the device's country code on Android, preferring the telephony country ISO over a
 * location lookup.
 */
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Android.Bindings.com.beltelor.tlplib;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Services {
  public class LORVARELGeocoderAndroid : ITLPGeocoder {
    /// <summary>
    /// With no telephony ISO, the bridge result's right value is flattened into the Option;
    /// otherwise the ISO comes back as an already completed future.
    /// </summary>
    public Future<Option<string>> androidCountryCode => 
      AndroidActivity.current.telephonyManager.phoneCountryIso.fold(
        () => LORVARELBridge.countryCodeFromLastKnownLocation.map(_ => _.rightValue.flatten()), 
        country => Future.successful(F.some(country))
      );
  }
}
