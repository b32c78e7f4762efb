using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.LevelManager_;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using GenerationAttributes;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using static com.beltelor.LORVARELLib.Debug.ObjectExts;

namespace com.beltelor.ObroVia.AdNetworks {
  [Record]
  public partial class LORVARELAdsControllersArgs {
    [Record.Ctor] public readonly LORVARELConfig config;
    [Record.Ctor] public readonly ITiming timing;
    [Record.Ctor] public readonly LORVARELAnalytics analytics;
    /// <summary>
    /// Each ad format has its own map keyed by network. A network missing from one map has no
    /// functions for that format, even if it appears in another.
    /// </summary>
    [Record.Ctor] public readonly IDictionary<AdNetwork, LazyVal<BannerFns>> bannerFns;
    [Record.Ctor] public readonly IDictionary<AdNetwork, LazyVal<InterstitialFns>> interstitialFns;
    [Record.Ctor] public readonly IDictionary<AdNetwork, LazyVal<RewardedFns>> rewardedFns;
  }
}
