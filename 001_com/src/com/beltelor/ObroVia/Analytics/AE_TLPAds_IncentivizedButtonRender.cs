/*
 * Defines two Crunchy events for rewarded ads, both sent under the rewarded format's name. The
 * first is logged when a button offering a rewarded ad is rendered, and the second when such an ad
 * is watched. Both carry "ad-network", "kind" and "screen" values, so only the kind tells them
 * apart.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_TLPAds_IncentivizedButtonRender : ICrunchyEvent {
    public readonly bool adAvailable;
    public readonly string screenName;

    public AE_TLPAds_IncentivizedButtonRender(bool adAvailable, string screenName) {
      this.adAvailable = adAvailable;
      this.screenName = screenName;
    }

    public CrunchyData crunchy => new CrunchyData(
      AdFormat.Rewarded.s(AdFormat_.str),
      ImmutableArray.Create(
        F.kv("ad-network", adAvailable ? "some" : "none"),
        F.kv("kind", AE_LORVARELAds_Rewarded_Kind_.asStr(AE_LORVARELAds_Rewarded_Kind.ButtonRendered)),
        F.kv("screen", screenName)
      )
    );
  }

  public class AE_TLPAds_IncentivizedView : ICrunchyEvent {
    public readonly AdNetwork network;
    public readonly bool fullView;
    public readonly string screenName;

    public AE_TLPAds_IncentivizedView(AdNetwork network, bool fullView, string screenName) {
      this.network = network;
      this.fullView = fullView;
      this.screenName = screenName;
    }

    public CrunchyData crunchy => new CrunchyData(
      AdFormat.Rewarded.s(AdFormat_.str),
      ImmutableArray.Create(
        F.kv("ad-network", AdNetwork_.name(network)),
        F.kv("kind", AE_LORVARELAds_Rewarded_Kind_.asStr(fullView ? AE_LORVARELAds_Rewarded_Kind.FullView : AE_LORVARELAds_Rewarded_Kind.PartialView)),
        F.kv("screen", screenName)
      )
    );
  }
}
