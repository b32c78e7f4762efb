/*
 * Immutable value type with a MobFox property id, a banner Size and a preloadBanner flag, plus
 * equality, hashing, operators and a ToString.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.ObroVia.Configuration {
  public struct MobFoxCfg : IEquatable<MobFoxCfg> {
    public readonly string propertyId;
    public readonly Size bannerSize;
    public readonly bool preloadBanner;

    public MobFoxCfg(string propertyId, Size bannerSize, bool preloadBanner) {
      this.propertyId = propertyId;
      this.bannerSize = bannerSize;
      this.preloadBanner = preloadBanner;
    }

    public bool Equals(MobFoxCfg other) {
      // Equality covers propertyId and bannerSize; GetHashCode below folds in the same two fields,
      // so equal values hash alike.
      return string.Equals(propertyId, other.propertyId) && bannerSize.Equals(other.bannerSize);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is MobFoxCfg && Equals((MobFoxCfg) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // Size's own GetHashCode decides the banner part; a null propertyId contributes 0 before
        // the multiply by 397.
        return ((propertyId != null ? propertyId.GetHashCode() : 0) * 397) ^ bannerSize.GetHashCode();
      }
    }

    public static bool operator ==(MobFoxCfg left, MobFoxCfg right) {
      return left.Equals(right);
    }

    public static bool operator !=(MobFoxCfg left, MobFoxCfg right) {
      return !left.Equals(right);
    }

    public override string ToString() {
      return string.Format(
        "MobFoxCfg[propertyId: {0}, bannerSize: {1}, preloadBanner: {2}]",
        propertyId, bannerSize, preloadBanner
      );
    }
  }
}
