/*
 * Picks one geocoder when the class is initialized: the Android version on Android, and a no-op on
 * every other platform.
 */
using UnityEngine;

namespace com.beltelor.ObroVia.Services {
  public static class LORVARELGeocoder {
    public static readonly ITLPGeocoder instance = Application.platform != RuntimePlatform.Android
      ? (ITLPGeocoder) new LORVARELGeocoderNoOp()
      : new LORVARELGeocoderAndroid();
  }
}
