/*
 * Immutable settings for one banner ad: top or bottom placement, its waterfall config and a
 * function that may provide a fallback banner. Every field takes part in equality and hashing.
 */
using System;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Configuration {
  public struct BannerCfg : IEquatable<BannerCfg> {
    /// <summary>
    /// Byte-backed, and cast to int as the hash seed.
    /// </summary>
    public enum Type : byte { Top = 0, Bottom = 1 }

    public readonly Type type;
    public readonly AdWaterfallConfig waterfallConfig;
    /// <summary>
    /// Called on demand; an empty Option means no fallback is available.
    /// </summary>
    public readonly Fn<Option<BannerShowHideFns>> retrieveFallbackBanner;

    public BannerCfg(Type type, AdWaterfallConfig waterfallConfig, Fn<Option<BannerShowHideFns>> retrieveFallbackBanner) {
      this.type = type;
      this.waterfallConfig = waterfallConfig;
      this.retrieveFallbackBanner = retrieveFallbackBanner;
    }

    public override string ToString() =>
      $"BannerCfg(type: {type}, waterfallConfig: {waterfallConfig}, retrieveFallbackBanner: {retrieveFallbackBanner})";

    public override int GetHashCode() {
      unchecked {
        // Fields are folded in with ×397 and XOR inside unchecked, so the hash may wrap on
        // overflow instead of throwing.
        var hashCode = (int) type;
        hashCode = (hashCode * 397) ^ waterfallConfig.GetHashCode();
        // A null delegate adds 0.
        hashCode = (hashCode * 397) ^ (retrieveFallbackBanner == null ? 0 : retrieveFallbackBanner.GetHashCode());
        return hashCode;
      }
    }

    public bool Equals(BannerCfg other) =>
      type == other.type
      && waterfallConfig.Equals(other.waterfallConfig)
      && object.Equals(retrieveFallbackBanner, other.retrieveFallbackBanner);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is BannerCfg && Equals((BannerCfg) obj);
    }

    public static bool operator ==(BannerCfg left, BannerCfg right) => left.Equals(right);
    public static bool operator !=(BannerCfg left, BannerCfg right) => !left.Equals(right);
  }
}
