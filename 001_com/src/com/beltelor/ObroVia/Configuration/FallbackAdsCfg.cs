/*
 * Bundles two functions that, when called, may supply a fallback interstitial show function and a
 * fallback banner show/hide pair, each wrapped in Option. The empty instance returns None from
 * both, meaning no fallback. Equality and hashing look only at the function objects themselves,
 * not at what they return.
 */
using System;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  public struct FallbackAdsCfg : IEquatable<FallbackAdsCfg> {
    public readonly Fn<Option<AdNetworks.ShowInterstitialFn>> retrieveFallbackInterstitial;
    public readonly Fn<Option<AdNetworks.BannerShowHideFns>> retrieveFallbackBanner;

    /// <summary>
    /// Static instance; every read copies the same two function references, so copies of empty
    /// compare equal to each other.
    /// </summary>
    public static readonly FallbackAdsCfg empty = new FallbackAdsCfg(
      () => Option<AdNetworks.ShowInterstitialFn>.None,
      () => Option<AdNetworks.BannerShowHideFns>.None
    );

    public FallbackAdsCfg(
      Fn<Option<AdNetworks.ShowInterstitialFn>> retrieveFallbackInterstitial,
      Fn<Option<AdNetworks.BannerShowHideFns>> retrieveFallbackBanner
    ) {
      this.retrieveFallbackInterstitial = retrieveFallbackInterstitial;
      this.retrieveFallbackBanner = retrieveFallbackBanner;
    }

    public override string ToString() {
      return
        "FallbackAdsCfg(retrieveFallbackInterstitial: " + retrieveFallbackInterstitial +
        ", retrieveFallbackBanner: " + retrieveFallbackBanner + ")";
    }

    public override int GetHashCode() {
      unchecked {
        var hashCode = retrieveFallbackInterstitial != null ? retrieveFallbackInterstitial.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (retrieveFallbackBanner != null ? retrieveFallbackBanner.GetHashCode() : 0);
        return hashCode;
      }
    }

    public bool Equals(FallbackAdsCfg other) {
      // object.Equals returns true for the same reference or two nulls and otherwise defers to
      // Fn's Equals. Two separately built functions with identical behavior are therefore not
      // necessarily equal.
      return
        object.Equals(retrieveFallbackInterstitial, other.retrieveFallbackInterstitial)
        && object.Equals(retrieveFallbackBanner, other.retrieveFallbackBanner);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is FallbackAdsCfg && Equals((FallbackAdsCfg) obj);
    }

    public static bool operator ==(FallbackAdsCfg left, FallbackAdsCfg right) {
      return left.Equals(right);
    }

    public static bool operator !=(FallbackAdsCfg left, FallbackAdsCfg right) {
      return !left.Equals(right);
    }
  }
}
