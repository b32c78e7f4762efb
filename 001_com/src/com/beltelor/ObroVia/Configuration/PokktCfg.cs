/*
 * An app id and key pair for the Pokkt network, with value equality over both strings.
 */
using System;

namespace com.beltelor.ObroVia.Configuration {
  public struct PokktCfg : IEquatable<PokktCfg> {
    public readonly string appId;
    public readonly string securityKey;

    public PokktCfg(string appId, string securityKey) {
      this.appId = appId;
      this.securityKey = securityKey;
    }

    /// <summary>
    /// Null strings print as empty text.
    /// </summary>
    public override string ToString() => "PokktCfg(appId: " + appId + ", securityKey: " + securityKey + ")";

    public override int GetHashCode() {
      unchecked {
        // Either string may be null; a null hashes as 0.
        var hashCode = appId == null ? 0 : appId.GetHashCode();
        hashCode = (hashCode * 397) ^ (securityKey == null ? 0 : securityKey.GetHashCode());
        return hashCode;
      }
    }

    public bool Equals(PokktCfg other) =>
      string.Equals(appId, other.appId) && string.Equals(securityKey, other.securityKey);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      return obj is PokktCfg && Equals((PokktCfg) obj);
    }

    public static bool operator ==(PokktCfg left, PokktCfg right) => left.Equals(right);
    public static bool operator !=(PokktCfg left, PokktCfg right) => !left.Equals(right);
  }
}
