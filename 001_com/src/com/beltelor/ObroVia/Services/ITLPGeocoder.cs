using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Services {
  /// <summary>Finds the device's country (see ITLPGeocoderExts.geocode).</summary>
  public interface ITLPGeocoder {
    /// <summary>The ISO country code the device reports, None when it knows none.</summary>
    Future<Option<string>> androidCountryCode { get; }
  }
}
