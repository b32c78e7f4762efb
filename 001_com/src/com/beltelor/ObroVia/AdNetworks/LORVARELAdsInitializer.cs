using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.lorvarel_adnet.views;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using GenerationAttributes;
using UnityEngine;
using static com.beltelor.TLPLib.Functional.F;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// Holds the entry point for building LORVARELAds and a one-byte serializer for OperationMode.
  /// </summary>
  public static class LORVARELAdsInitializer {
    /// <summary>
    /// Returns None for every set of arguments; none of the configuration, analytics, views or
    /// operation mode passed in is read.
    /// </summary>
    public static Option<LORVARELAds> initialize(
      LORVARELConfig configuration, LORVARELAnalytics analytics, ITiming timing, ILog log, AdTargetingData targetingData,
      LazyVal<LORVARELAdNetBannerAdView> bannerAdView, LazyVal<LORVARELAdNetInterstitialAdView> interstitialAdView,
      IRxVal<OperationMode> operationMode
    ) => Option<LORVARELAds>.None;

    /// <summary>
    /// Writes the mode as its byte value and reads it back by casting. The read side always yields
    /// Some, so any byte is accepted whether or not it names a declared OperationMode.
    /// </summary>
    public static readonly ISerializedRW<OperationMode> operationModeRW =
      SerializedRW.map(SerializedRW.byte_, b => ((OperationMode) b).some(), l => (byte) l);
  }
}
