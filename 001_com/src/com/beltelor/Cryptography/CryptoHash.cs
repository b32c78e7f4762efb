/*
 * Hashes a string's UTF-8 bytes, or raw bytes, with SHA-256 or MD5 and keeps the digest as lower
 * case hex together with the algorithm used. Two hashes are equal only when both the algorithm and
 * the hex match.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using com.beltelor.TLPLib.Data.typeclasses;

namespace com.beltelor.Cryptography {
  /// <summary>A digest of some data, shown as lower case hex.</summary>
  public struct CryptoHash : IStr, IEquatable<CryptoHash> {
    public enum Kind : byte { SHA256, MD5 }

    public readonly Kind kind;
    readonly string hex;

    CryptoHash(Kind kind, string hex) {
      this.kind = kind;
      this.hex = hex;
    }

    /// <summary>Hashes the UTF-8 bytes of the string.</summary>
    public static CryptoHash calculate(string input, Kind kind = Kind.SHA256) =>
      calculate(Encoding.UTF8.GetBytes(input), kind);

    public static CryptoHash calculate(byte[] input, Kind kind) {
      byte[] digest;
      switch (kind) {
        case Kind.SHA256: digest = SHA256.HashData(input); break;
        case Kind.MD5: digest = MD5.HashData(input); break;
        default: throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
      }
      // Convert.ToHexString gives upper case, so the result is lowered: SHA-256 yields 64 hex
      // characters and MD5 yields 32.
      return new CryptoHash(kind, Convert.ToHexString(digest).ToLowerInvariant());
    }

    public string asString() => hex;

    public bool Equals(CryptoHash other) => kind == other.kind && string.Equals(hex, other.hex);
    public override bool Equals(object obj) => obj is CryptoHash && Equals((CryptoHash) obj);
    /// <summary>
    /// Uses only hex, which still agrees with Equals. A default struct has null hex and hashes to
    /// 0.
    /// </summary>
    public override int GetHashCode() => hex != null ? hex.GetHashCode() : 0;
    public override string ToString() => $"{nameof(CryptoHash)}({kind}: {hex})";
  }
}
