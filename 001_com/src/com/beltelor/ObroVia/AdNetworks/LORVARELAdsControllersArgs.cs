/*
 * Bundles everything an ad controller setup needs: configuration, timing, analytics, and three
 * per-format maps from ad network to its banner, interstitial or rewarded function set.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using GenerationAttributes;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Utilities;

namespace com.beltelor.ObroVia.AdNetworks {
  [Record]
  public partial class LORVARELAdsControllersArgs {
    [Record.Ctor] public readonly LORVARELConfig config;
    [Record.Ctor] public readonly ITiming timing;
    [Record.Ctor] public readonly LORVARELAnalytics analytics;
    /// <summary>
    /// The three maps are keyed by AdNetwork, and each value is a LazyVal wrapper rather than a
    /// built function set; a network absent from a map has no functions of that format.
    /// </summary>
    [Record.Ctor] public readonly IDictionary<AdNetwork, LazyVal<BannerFns>> bannerFns;
    [Record.Ctor] public readonly IDictionary<AdNetwork, LazyVal<InterstitialFns>> interstitialFns;
    [Record.Ctor] public readonly IDictionary<AdNetwork, LazyVal<RewardedFns>> rewardedFns;
  }
}
