/*
 * Immutable value type holding the LoopMe interstitial and rewarded app keys, with ordinal
 * equality on each field, a matching 397-multiply-and-xor hash, and operators that defer to the
 * typed Equals.
 */
using System;

namespace com.beltelor.ObroVia.Configuration {
  public struct LoopMeCfg : IEquatable<LoopMeCfg> {
    public readonly string interstitialAppKey;
    public readonly string rewardedAppKey;

    public LoopMeCfg(string interstitialAppKey, string rewardedAppKey) {
      this.interstitialAppKey = interstitialAppKey;
      this.rewardedAppKey = rewardedAppKey;
    }

    public override string ToString() {
      return
        "LoopMeCfg(interstitialAppKey: " + interstitialAppKey +
        ", rewardedAppKey: " + rewardedAppKey + ")";
    }

    public override int GetHashCode() {
      unchecked {
        // Null keys contribute 0, so a default LoopMeCfg hashes to 0 and equals any other default
        // value.
        var hashCode = interstitialAppKey != null ? interstitialAppKey.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (rewardedAppKey != null ? rewardedAppKey.GetHashCode() : 0);
        return hashCode;
      }
    }

    public bool Equals(LoopMeCfg other) {
      return
        string.Equals(interstitialAppKey, other.interstitialAppKey)
        && string.Equals(rewardedAppKey, other.rewardedAppKey);
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      // Returns false for null and for any other type instead of throwing a cast exception.
      return obj is LoopMeCfg && Equals((LoopMeCfg) obj);
    }

    public static bool operator ==(LoopMeCfg left, LoopMeCfg right) {
      return left.Equals(right);
    }

    public static bool operator !=(LoopMeCfg left, LoopMeCfg right) {
      return !left.Equals(right);
    }
  }
}
