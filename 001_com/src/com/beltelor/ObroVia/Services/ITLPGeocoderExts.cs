/*
 * Adds geocode to ITLPGeocoder, which resolves the device's country code into a
 * DeviceGeocodingResult. A country code stored in player prefs can override the geocoder, and
 * debug console commands set, clear or show it.
 */
using System.Runtime.CompilerServices;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.ObroVia.Data;

namespace com.beltelor.ObroVia.Services {
  public static class ITLPGeocoderExts {
    static readonly PrefVal<Option<string>> countryCodeOverride =
        PrefVal.player.create(
          "ITLPGeocoderExts_countryCodeOverride",
          F.none<string>(),
          PrefValRW.opt(SerializedRW.str)
        );

    static ITLPGeocoderExts() {
      // Registers the commands each time the console opens. The "us", "in", "br", "uk" and "ru"
      // commands store that code, "reset" clears it and "current" shows it.
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor("ITLPGeocoderExts");
        r.register("reset", () =>
          countryCodeOverride.value = F.none<string>()
        );
        reg("us"); reg("in"); reg("br"); reg("uk"); reg("ru");
        r.register("current", () => countryCodeOverride.value);
        return;

        void reg(string code) => r.register(code, () =>
          countryCodeOverride.value = code.some()
        );
      };
    }

    public static Future<Option<DeviceGeocodingResult>> geocode(
      this ITLPGeocoder geocoder
    ) {
      var countryCodeO = countryCodeOverride.value;
      // When an override is set, the future succeeds at once and the geocoder is never asked. mapT
      // maps inside the option, so a missing country stays None.
      return countryCodeO.fold(() => geocoder.androidCountryCode,
        country => Future.successful(country.some()))
      .mapT(code => new DeviceGeocodingResult(new GeocodeResult(code)));
    }
  }
}
