/*
 * Maps ad types to the strings used in reports and to a one-byte serialized form.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;
using static com.beltelor.TLPLib.Functional.F;

namespace com.beltelor.ObroVia.AdNetworks {
  public static class AdType_ {
    public static readonly Str<AdType> str = new Str.LambdaStr<AdType>(t => {
      switch (t) {
        case AdType.Banner:
          return "banner";
        case AdType.Interstitial:
          return "interstitial";
        case AdType.Rewarded:
          // Rewarded ads are reported under the label "incentivized", not "rewarded".
          return "incentivized";
        case AdType.Offerwall:
          return "offerwall";
        default:
          return matchErr<string>(nameof(AdType), t.ToString());
      }
    });
    
    /// <summary>
    /// Reads and writes the enum's numeric value as a single byte, so renumbering or reordering
    /// AdType members changes what already stored bytes decode to.
    /// </summary>
    public static readonly ISerializedRW<AdType> serializedRW = SerializedRW
      .mapTry(SerializedRW.byte_, (byte b) => (AdType) b, (AdType t) => (byte) t);
  }  
}
