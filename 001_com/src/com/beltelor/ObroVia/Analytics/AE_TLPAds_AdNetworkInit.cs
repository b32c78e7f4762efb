/*
 * Describes the result of initialising one ad network as an event that four analytics back ends
 * can take: Google Analytics, Firebase, Flurry and Crunchy. The network and success flag are fixed
 * at construction, and each export method reads them and formats them for its own target. Firebase
 * and Flurry use the same parameter names, "network" and "success". Google Analytics instead turns
 * the flag into label text.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Data.typeclasses;
using static com.beltelor.ObroVia.firebase.analytics.FirebaseEvent;
using static com.beltelor.ObroVia.firebase.analytics.FirebaseEventExts;
using static com.beltelor.TLPLib.Data.typeclasses.Str;

namespace com.beltelor.ObroVia.Analytics {
	public class AE_TLPAds_AdNetworkInit : 
    IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent, ICrunchyEvent {
    public readonly AdNetwork network;
    public readonly bool success;

    /// <summary>
    /// Only toGA uses this name. The Crunchy payload is sent under its own "ad-network-init" name.
    /// </summary>
    public string eventName { get { return "tlpads_ad_network_init"; } }

    public AE_TLPAds_AdNetworkInit(AdNetwork network, bool success) {
      this.network = network;
      this.success = success;
    }

    /// <summary>
    /// A failed init becomes the action "error" with the network name as the third argument. For
    /// example, success false gives (eventName, "error", network name).
    /// </summary>
    public GAEvent toGA() {
      var networkName = AdNetwork_.name(this.network);
      return new GAEvent(
        eventName, success ? "success" : "error", networkName
      );
    }

    /// <summary>
    /// Same keys as flurryParams, but each value goes through firebaseParam with Trim.Yes before it
    /// is added.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      return createEmptyParams()
        .addAnd("network", AdNetwork_.name(network).firebaseParam(Trim.Yes))
        .addAnd("success", s(success).firebaseParam(Trim.Yes));
    }

    public IDictionary<string, string> flurryParams() {
      return FlurryEvent.createEmptyParams()
        .addAnd("network", AdNetwork_.name(network))
        .addAnd("success", s(success));
    }
    /// <summary>
    /// Unlike the other exports, this takes the network name from AdNetwork_.str, not
    /// AdNetwork_.name.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "ad-network-init",
      ImmutableArray.Create(
        F.kv("network", network.s(AdNetwork_.str)),
        F.kv("success", success.s())
      )
    );
  }
}
