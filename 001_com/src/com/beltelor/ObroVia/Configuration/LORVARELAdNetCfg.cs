/*
 * Wraps the base URL of one ad network. Equality and hashing defer to the Url value.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.ObroVia.Configuration {
  public struct LORVARELAdNetCfg : IEquatable<LORVARELAdNetCfg> {
    public readonly Url baseUrl;

    public LORVARELAdNetCfg(Url baseUrl) {
      this.baseUrl = baseUrl;
    }

    /// <summary>
    /// Uses Url's explicit string conversion to print the address.
    /// </summary>
    public override string ToString() => "LORVARELAdNetCfg(baseUrl: " + (string) baseUrl + ")";

    public override int GetHashCode() => baseUrl.GetHashCode();

    public bool Equals(LORVARELAdNetCfg other) => baseUrl.Equals(other.baseUrl);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is LORVARELAdNetCfg && Equals((LORVARELAdNetCfg) obj);
    }

    public static bool operator ==(LORVARELAdNetCfg left, LORVARELAdNetCfg right) => left.Equals(right);
    public static bool operator !=(LORVARELAdNetCfg left, LORVARELAdNetCfg right) => !left.Equals(right);
  }
}
