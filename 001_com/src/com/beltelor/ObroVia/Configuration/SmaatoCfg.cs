/*
 * Holds one ad network's int ids for publisher, banner, interstitial and video ad spaces, plus
 * optional banner keywords and search query, a COPPA flag, a reload frequency, a location update
 * flag and a preload flag. As a class its instances are shared by reference, and since every field
 * is readonly none can be reassigned after construction. ToString prints all ten fields as name:
 * value pairs.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public class SmaatoCfg {
    public readonly int publisherId;
    public readonly int bannerAdSpaceId;
    public readonly int interstitialAdSpaceId;
    public readonly Option<string> bannerKeywordList;
    public readonly Option<string> bannerSearchQuery;
    public readonly bool bannerEnableCoppa;
    public readonly bool preloadBanner;
    /// <summary>
    /// Unsigned, so a negative frequency cannot be passed, though zero is still allowed.
    /// </summary>
    public readonly uint bannerReloadFrequency;
    public readonly bool locationUpdate;
    public readonly int videoAdSpaceId;

    /// <summary>
    /// Parameter order differs from field order: preloadBanner comes last and videoAdSpaceId just
    /// before it, so positional callers must match this list.
    /// </summary>
    public SmaatoCfg(
      int publisherId, int bannerAdSpaceId, int interstitialAdSpaceId,
      Option<string> bannerKeywordList, Option<string> bannerSearchQuery,
      bool bannerEnableCoppa,
      uint bannerReloadFrequency, bool locationUpdate, int videoAdSpaceId, bool preloadBanner
    ) {
      this.publisherId = publisherId;
      this.bannerAdSpaceId = bannerAdSpaceId;
      this.interstitialAdSpaceId = interstitialAdSpaceId;
      this.bannerKeywordList = bannerKeywordList;
      this.bannerSearchQuery = bannerSearchQuery;
      this.bannerEnableCoppa = bannerEnableCoppa;
      this.bannerReloadFrequency = bannerReloadFrequency;
      this.locationUpdate = locationUpdate;
      this.videoAdSpaceId = videoAdSpaceId;
      this.preloadBanner = preloadBanner;
    }

    public override string ToString() {
      return "SmaatoCfg[" + $"{nameof(this.publisherId)}: {this.publisherId}, " + $"{nameof(this.bannerAdSpaceId)}: {this.bannerAdSpaceId}, " + $"{nameof(this.interstitialAdSpaceId)}: {this.interstitialAdSpaceId}, " + $"{nameof(this.bannerKeywordList)}: {this.bannerKeywordList}, " + $"{nameof(this.bannerSearchQuery)}: {this.bannerSearchQuery}, " + $"{nameof(this.bannerEnableCoppa)}: {this.bannerEnableCoppa}, " + $"{nameof(this.bannerReloadFrequency)}: {this.bannerReloadFrequency}, " + $"{nameof(this.locationUpdate)}: {this.locationUpdate}, " + $"{nameof(this.videoAdSpaceId)}: {this.videoAdSpaceId}, " + $"{nameof(this.preloadBanner)}: {this.preloadBanner}, " + "]";
    }
  }
}
