/*
 * Records the outcome of one ad fetch as a Crunchy analytics event named "ad-fetch". The network,
 * ad type and report state are fixed at construction and rendered in that order.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;
using com.beltelor.ObroVia.firebase.analytics;
using static com.beltelor.ObroVia.firebase.analytics.FirebaseEvent;
using static com.beltelor.ObroVia.firebase.analytics.FirebaseEventExts;
using static com.beltelor.TLPLib.Data.typeclasses.Str;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_TLPAds_AdFetch : ICrunchyEvent {
    public readonly AdNetwork network;
    public readonly AdType type;
    public readonly AdFetchReportState kind;

    public AE_TLPAds_AdFetch (
      AdNetwork network, AdType type, AdFetchReportState kind
    ) {
      this.network = network;
      this.type = type;
      this.kind = kind;
    }

    /// <summary>
    /// Built anew on each read. The fields are readonly, so repeated reads carry the same three
    /// values under the keys "network", "ad-type" and "kind".
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "ad-fetch",
      ImmutableArray.Create(
        F.kv("network", network.s(AdNetwork_.str)),
        F.kv("ad-type", type.s(AdType_.str)),
        F.kv("kind", kind.s(AdFetchReportState_.str))
      )
    );
  }
}
