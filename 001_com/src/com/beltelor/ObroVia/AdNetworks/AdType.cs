namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>Stored as its byte value (see AdType_.serializedRW).</summary>
  public enum AdType : byte { Banner, Interstitial, Rewarded, Offerwall }
}
