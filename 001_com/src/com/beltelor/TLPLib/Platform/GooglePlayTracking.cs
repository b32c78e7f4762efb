using System;

namespace com.beltelor.TLPLib.Platform {
  /// <summary>Campaign tracking for links to the Google Play store.</summary>
  public static class GooglePlayTracking {
    /// <summary>
    /// The query string part that tells the store where an install came from, e.g.
    /// "referrer=utm_source%3Dgame%26utm_medium%3Dxpromo_window".
    /// </summary>
    public static string queryStringPart(string source, string medium) =>
      "referrer=" + Uri.EscapeDataString($"utm_source={source}&utm_medium={medium}");
  }
}
