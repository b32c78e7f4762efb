/*
 * A geocoder whose country code future is never completed, so anything waiting on it never
 * receives a value.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Services {
  public class LORVARELGeocoderNoOp : ITLPGeocoder {
    public Future<Option<string>> androidCountryCode { get; } = Future<Option<string>>.unfulfilled;
  }
}
