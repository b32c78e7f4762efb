/*
 * Wraps one boolean flag in its own value type, so it reads as a bool but is not interchangeable
 * with other flags. Equals, GetHashCode, == and != all compare only the wrapped value, and
 * ToString prints it with the type name. A static parser turns a parsed config boolean into this
 * type.
 */
using System;
using com.beltelor.TLPLib.Configuration;

namespace com.beltelor.ObroVia.AdNetworks
{
  public struct OfferwallMoreExpensiveThanBanner : IEquatable<OfferwallMoreExpensiveThanBanner> {
    public readonly bool value;

    public OfferwallMoreExpensiveThanBanner(bool value) {
      this.value = value;
    }

    public bool Equals(OfferwallMoreExpensiveThanBanner other) {
      return value == other.value;
    }

    public override bool Equals(object obj) {
      if (obj == null) return false;
      // The type check runs before the unboxing cast, so any other object yields false instead of
      // throwing.
      return obj is OfferwallMoreExpensiveThanBanner && Equals((OfferwallMoreExpensiveThanBanner) obj);
    }

    public override int GetHashCode() {
      return value.GetHashCode();
    }

    public static bool operator ==(OfferwallMoreExpensiveThanBanner left, OfferwallMoreExpensiveThanBanner right) {
      return left.Equals(right);
    }

    public static bool operator !=(OfferwallMoreExpensiveThanBanner left, OfferwallMoreExpensiveThanBanner right) {
      return !left.Equals(right);
    }

    public override string ToString() {
      return string.Format("{0}({1})", "OfferwallMoreExpensiveThanBanner", value);
    }

    /// <summary>
    /// Lets an instance be used directly as a condition; a default instance converts to false.
    /// </summary>
    public static implicit operator bool(OfferwallMoreExpensiveThanBanner a) {
      return a.value;
    }

    /// <summary>
    /// The mapping lambda ignores the config path and just wraps the parsed boolean.
    /// </summary>
    public static readonly Config.Parser<object, OfferwallMoreExpensiveThanBanner> parser = 
      Config.boolParser.map((path, v) => new OfferwallMoreExpensiveThanBanner(v));
  }
}
