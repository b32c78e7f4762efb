using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.lorvarel_adnet.views;
using com.beltelor.ObroVia.Utilities;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using JetBrains.Annotations;
using com.beltelor.ObroVia.LevelManager_;
using GenerationAttributes;
using UnityEngine;
using static com.beltelor.LORVARELLib.Functional.F;

namespace com.beltelor.ObroVia.AdNetworks {
  public static class LORVARELAdsInitializer {
    public static Option<LORVARELAds> initialize(
      LORVARELConfig configuration, LORVARELAnalytics analytics, ITiming timing, ILog log, AdTargetingData targetingData,
      LazyVal<LORVARELAdNetBannerAdView> bannerAdView, LazyVal<LORVARELAdNetInterstitialAdView> interstitialAdView,
      IRxVal<OperationMode> operationMode
    ) => Option<LORVARELAds>.None;

    /// <summary>
    /// The mode is stored as a single byte, so enum values must stay within 0..255. Renumbering
    /// OperationMode changes what already stored bytes read back as.
    /// </summary>
    public static readonly ISerializedRW<OperationMode> operationModeRW =
      SerializedRW.map(SerializedRW.byte_, b => ((OperationMode) b).some(), l => (byte) l);
  }
}
