/*
 * Immutable interstitial ad settings: three integer timings, the waterfall config and a function
 * that may give a fallback interstitial. Equality, hashing and ToString cover all five fields. Two
 * values are equal only when every number matches and both hold the same fallback delegate or both
 * hold null.
 */
using System;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  public struct InterstitialsCfg : IEquatable<InterstitialsCfg> {
    /// <summary>
    /// Units of the three timings are set by their users.
    /// </summary>
    public readonly int refreshPeriod;
    public readonly int firstInterstitialDelay;
    public readonly int cooldownBetweenInterstitials;
    public readonly AdWaterfallConfig waterfallConfig;
    public readonly Fn<Option<ShowInterstitialFn>> retrieveFallbackInterstitial;

    public InterstitialsCfg(
      int refreshPeriod, int firstInterstitialDelay, int cooldownBetweenInterstitials,
      AdWaterfallConfig waterfallConfig, Fn<Option<ShowInterstitialFn>> retrieveFallbackInterstitial
    ) {
      this.refreshPeriod = refreshPeriod;
      this.firstInterstitialDelay = firstInterstitialDelay;
      this.cooldownBetweenInterstitials = cooldownBetweenInterstitials;
      this.waterfallConfig = waterfallConfig;
      this.retrieveFallbackInterstitial = retrieveFallbackInterstitial;
    }

    public override string ToString() =>
      $"InterstitialsCfg(refreshPeriod: {refreshPeriod}, firstInterstitialDelay: {firstInterstitialDelay}, " +
      $"cooldownBetweenInterstitials: {cooldownBetweenInterstitials}, waterfallConfig: {waterfallConfig}, " +
      $"retrieveFallbackInterstitial: {retrieveFallbackInterstitial})";

    public override int GetHashCode() {
      unchecked {
        // Hashes are chained with ×397 then XOR under unchecked: refreshPeriod 1 and
        // firstInterstitialDelay 2 give 1×397 ^ 2 = 399 before the next field.
        var hashCode = refreshPeriod;
        hashCode = (hashCode * 397) ^ firstInterstitialDelay;
        hashCode = (hashCode * 397) ^ cooldownBetweenInterstitials;
        hashCode = (hashCode * 397) ^ waterfallConfig.GetHashCode();
        // A null fallback function adds 0.
        hashCode = (hashCode * 397) ^ (retrieveFallbackInterstitial == null ? 0 : retrieveFallbackInterstitial.GetHashCode());
        return hashCode;
      }
    }

    public bool Equals(InterstitialsCfg other) =>
      refreshPeriod == other.refreshPeriod
      && firstInterstitialDelay == other.firstInterstitialDelay
      && cooldownBetweenInterstitials == other.cooldownBetweenInterstitials
      && waterfallConfig.Equals(other.waterfallConfig)
      && object.Equals(retrieveFallbackInterstitial, other.retrieveFallbackInterstitial);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is InterstitialsCfg && Equals((InterstitialsCfg) obj);
    }

    public static bool operator ==(InterstitialsCfg left, InterstitialsCfg right) => left.Equals(right);
    public static bool operator !=(InterstitialsCfg left, InterstitialsCfg right) => !left.Equals(right);
  }
}
