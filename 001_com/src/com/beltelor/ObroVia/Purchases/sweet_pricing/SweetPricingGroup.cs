using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace com.beltelor.ObroVia.Purchases.sweet_pricing {
  /// <summary>
  /// The prices SweetPricing may pick for one product. The variant names one price point by its
  /// SPSku; the default SKU sells at the IAP's own price under the IAP's own store SKU, every other
  /// point under the store SKU with "_" and its SPSku appended.
  /// </summary>
  [Serializable]
  public class SweetPricingGroup {
    [Serializable]
    class PricePointEntry {
#pragma warning disable 649
      [SerializeField] public string sku;
      [SerializeField] public int priceCents;
#pragma warning restore 649
    }

#pragma warning disable 649
    [SerializeField] int _productId;
    [SerializeField] string _defaultSku;
    [SerializeField] PricePointEntry[] _pricePoints = new PricePointEntry[0];
#pragma warning restore 649

    public ProductId productId => new ProductId(_productId);
    public SPSku spDefaultSku => new SPSku(_defaultSku);
    public IEnumerable<PricePoint> pricePoints =>
      _pricePoints.Select(p => new PricePoint(new SPSku(p.sku), new Price(p.priceCents)));

    public string transformSku(string baseSku, SPSku sku) =>
      sku == spDefaultSku ? baseSku : $"{baseSku}_{sku.sku}";

    /// <summary>The base SKU first, then every other price point's SKU.</summary>
    public IEnumerable<SkuAndPrice> allSkus(SkuAndPrice baseSap) {
      yield return baseSap;
      foreach (var pp in pricePoints) {
        if (pp.productSku == spDefaultSku) continue;
        yield return new SkuAndPrice(transformSku(baseSap.sku, pp.productSku), pp.price);
      }
    }

    public override string ToString() =>
      $"{nameof(SweetPricingGroup)}({nameof(productId)}: {_productId}, {nameof(spDefaultSku)}: {_defaultSku}, " +
      $"{nameof(pricePoints)}: [{string.Join(", ", pricePoints)}])";
  }

  public struct PricePoint : IEquatable<PricePoint> {
    public readonly SPSku productSku;
    public readonly Price price;

    public PricePoint(SPSku productSku, Price price) {
      this.productSku = productSku;
      this.price = price;
    }

    public bool Equals(PricePoint other) => productSku.Equals(other.productSku) && price.Equals(other.price);
    public override bool Equals(object obj) => obj is PricePoint && Equals((PricePoint) obj);
    public override int GetHashCode() { unchecked { return (productSku.GetHashCode() * 397) ^ price.GetHashCode(); } }
    public override string ToString() => $"{nameof(PricePoint)}({productSku}, {price})";
  }
}
