/*
 * Defines the configuration pair passed to an area-metrics service, plus a do-nothing
 * implementation of that service. The data struct compares by value on both strings, and its hash,
 * Equals and operators all agree. The no-op class only writes debug log lines. Its constructor is
 * private, so callers reach it through its single static instance.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace com.beltelor.ObroVia.data_monetization.area_metrics {
  public struct AreaMetricsData : IEquatable<AreaMetricsData> {
    public readonly string appId;
    public readonly string apiKey;

    public AreaMetricsData(string appId, string apiKey) {
      this.appId = appId;
      this.apiKey = apiKey;
    }

    public override String ToString() => $"{nameof(AreaMetricsData)}(" +
      $"{nameof(appId)}: {appId}, " +
      $"{nameof(apiKey)}: {apiKey}" +
     ")";

    #region Equals
    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        // Each field folds in after the running value is multiplied by 397. A null string adds 0,
        // so (null, null) hashes to 0, which matches Equals treating two nulls as equal.
        hashCode = (hashCode * 397) ^ (appId == null ? 0 : appId.GetHashCode());
        hashCode = (hashCode * 397) ^ (apiKey == null ? 0 : apiKey.GetHashCode());
        return hashCode;
      }
    }

    public bool Equals(AreaMetricsData other) {
      return string.Equals(appId, other.appId)
        && string.Equals(apiKey, other.apiKey);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      // The type test turns away boxed values of other types before the cast, so the cast cannot
      // throw.
      return obj is AreaMetricsData && Equals((AreaMetricsData)obj);
    }

    public static bool operator ==(AreaMetricsData left, AreaMetricsData right) {
      return left.Equals(right);
    }

    public static bool operator !=(AreaMetricsData left, AreaMetricsData right) {
      return !left.Equals(right);
    }
    #endregion
  }

  public class AreaMetricsNoOp : IAreaMetrics {
    AreaMetricsNoOp() { }

    public void init(AreaMetricsData data, Option<Age> userAgeOpt) {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(AreaMetricsNoOp)}#{nameof(IAreaMetrics.init)}");
    }

    public void optOut() {
      if (Log.d.isDebug()) Log.d.debug($"{nameof(AreaMetricsNoOp)}#{nameof(IAreaMetrics.optOut)}");
    }

    public static readonly IAreaMetrics instance = new AreaMetricsNoOp();
  }
}
