/*
 * Immutable value type holding Chartboost app credentials plus a moreExpensiveThanBanner setting,
 * with equality on all three fields, a 397-multiply-and-xor hash over the same fields, and a
 * readable ToString.
 */
using System;
using com.beltelor.ObroVia.AdNetworks;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// Declares no IEquatable and no == or != operators, so == between two values does not compile;
  /// use Equals.
  /// </summary>
  public struct ChartboostCfg {
    public readonly string appId;
    public readonly string appSignature;
    public readonly OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner;

    public ChartboostCfg(
      string appId, string appSignature, OfferwallMoreExpensiveThanBanner moreExpensiveThanBanner
    ) {
      this.appId = appId;
      this.appSignature = appSignature;
      this.moreExpensiveThanBanner = moreExpensiveThanBanner;
    }

    public bool Equals(ChartboostCfg other) {
      return
        string.Equals(appId, other.appId)
        && string.Equals(appSignature, other.appSignature)
        && moreExpensiveThanBanner == other.moreExpensiveThanBanner;
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      // Unboxes only when obj is a ChartboostCfg; null and other types give false.
      return obj is ChartboostCfg && Equals((ChartboostCfg) obj);
    }

    public override int GetHashCode() {
      unchecked {
        var hashCode = appId != null ? appId.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (appSignature != null ? appSignature.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ moreExpensiveThanBanner.GetHashCode();
        return hashCode;
      }
    }

    public override string ToString() {
      // string.Format renders null ids as empty text.
      return string.Format(
        "ChartboostCfg[appId: {0}, appSignature: {1}, moreExpensiveThanBanner: {2} ]",
        appId, appSignature, moreExpensiveThanBanner
      );
    }
  }
}
