/*
 * Editor hook meant to derive a sweet pricing agent from an existing agent and an IAP list.
 */
namespace com.beltelor.ObroVia.sweet_pricing {
  using System.Collections.Immutable;
  using Purchases;
  using TLPLib.Functional;
  using static com.beltelor.TLPLib.Functional.F;

  public static class EditorSweetPricingCreator {
    public static Option<ISweetPricing> createISweetPricingForEditor(
      ISweetPricing original, ImmutableArray<IAP> iaps
    ) {
      // Both arguments are ignored, so the result is always None.
      return none<ISweetPricing>();
    }
  }
}
