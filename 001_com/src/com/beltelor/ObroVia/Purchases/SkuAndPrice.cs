/*
 * A value pair of store SKU and price, where two pairs are equal only when both parts are equal.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace com.beltelor.ObroVia.Purchases {
  /// <summary>A store SKU and what it costs.</summary>
  public struct SkuAndPrice : IEquatable<SkuAndPrice> {
    public readonly string sku;
    public readonly Price price;

    public SkuAndPrice(string sku, Price price) {
      this.sku = sku;
      this.price = price;
    }

    /// <summary>
    /// string.Equals counts two null SKUs as equal.
    /// </summary>
    public bool Equals(SkuAndPrice other) => string.Equals(sku, other.sku) && price.Equals(other.price);
    public override bool Equals(object obj) => obj is SkuAndPrice && Equals((SkuAndPrice) obj);

    public override int GetHashCode() {
      unchecked {
        // A null SKU hashes as 0, and unchecked lets the multiply by 397 wrap instead of throwing
        // on overflow.
        return ((sku != null ? sku.GetHashCode() : 0) * 397) ^ price.GetHashCode();
      }
    }

    public override string ToString() => $"{nameof(SkuAndPrice)}({sku}, {price})";
  }
}
