/*
 * Declares the three ad formats and a Str instance that turns each one into its lower-case text
 * name.
 */
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using static com.beltelor.TLPLib.Data.typeclasses.Str;

namespace com.beltelor.ObroVia.AdNetworks {
  public enum AdFormat { Banner, Interstitial, Rewarded }

  [PublicAPI]
  public static class AdFormat_ {
    public static readonly Str<AdFormat> str = new LambdaStr<AdFormat>(f => {
      switch (f) {
        case AdFormat.Banner: return "banner";
        case AdFormat.Interstitial: return "interstitial";
        // Rewarded is rendered as "incentivized", not as its own enum name.
        case AdFormat.Rewarded: return "incentivized";
        // Reached only for values outside the three members, such as an integer cast to AdFormat.
        default: return F.matchErr<string>("AdFormat", f.ToString());
      }
    });
  }
}
