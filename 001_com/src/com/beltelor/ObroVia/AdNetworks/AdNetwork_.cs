/*
 * Maps each ad network enum value to a fixed lowercase text name and back, and builds three
 * converters on that table. A binary reader/writer stores a network as its numeric ushort value. A
 * config parser turns a config string into a network by looking it up in the table. A Str instance
 * renders a network as its table name. The name and str extension methods both go through that Str
 * instance, so the table is the one source of text names, while binary data depends only on the
 * enum's numbers.
 */
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>
  /// All fields are static readonly and are built once, when the class is first used.
  /// </summary>
  public static class AdNetwork_ {
    /// <summary>
    /// Gives the same result as AdNetworkExts.str, since both call str.asString, which looks the
    /// network up in map.
    /// </summary>
    public static string name(this AdNetwork network) => str.asString(network);
    
    /// <summary>
    /// The wire form is the enum's underlying number, so renumbering an existing enum member
    /// changes how previously written data reads back. The cast in the read direction accepts any
    /// ushort, whether or not it names a declared member.
    /// </summary>
    public static readonly ISerializedRW<AdNetwork> serializedRW =
      SerializedRW.uShort.mapTry(
        (ushort u) => (AdNetwork) u,
        (AdNetwork an) => (ushort) an
      );
    
    /// <summary>
    /// Remember to add new ad networks to server as well so that stats would
    /// be able to properly parse ad impressions.
    /// </summary>
    public static readonly Config.Parser<object, AdNetwork> cfgParser =
      Config.stringParser.flatMap((path, s) => map.get(s));
    
    /// <summary>
    /// Text names are not derived from the enum identifiers: FACEBOOK becomes facebook-audience and
    /// SMAATO_VIDEO becomes smaato-video, so a new enum member gets no name until a pair is added
    /// here. Lookups run in both directions, cfgParser by name and str by network, so each network
    /// and each name should appear only once.
    /// </summary>
    public static readonly BiMap<AdNetwork, string> map = new BiMap<AdNetwork, string> {
      { AdNetwork.ADBUDDIZ, "adbuddiz" },
      { AdNetwork.ADCOLONY, "adcolony" },
      { AdNetwork.ADMOB, "admob" },
      { AdNetwork.APPODEAL, "appodeal" },
      { AdNetwork.UNITYADS, "unityads" },
      { AdNetwork.APPLOVIN, "applovin" },
      { AdNetwork.APPLOVIN2, "applovin2" },
      { AdNetwork.APPLOVIN3, "applovin3" },
      { AdNetwork.APPLOVIN4, "applovin4" },
      { AdNetwork.APPLOVIN5, "applovin5" },
      { AdNetwork.APPLOVIN6, "applovin6" },
      { AdNetwork.APPLOVIN7, "applovin7" },
      { AdNetwork.APPLOVIN8, "applovin8" },
      { AdNetwork.CHARTBOOST, "chartboost" },
      { AdNetwork.IAD, "iad" },
      { AdNetwork.INMOBI, "inmobi" },
      { AdNetwork.INNERACTIVE, "inneractive" },
      { AdNetwork.REVMOB, "revmob" },
      { AdNetwork.MOPUB, "mopub" },
      { AdNetwork.SUPERSONIC, "supersonic" },
      { AdNetwork.SMAATO, "smaato" },
      { AdNetwork.SMAATO_VIDEO, "smaato-video" },
      { AdNetwork.OGURY, "ogury" },
      { AdNetwork.SUPERAWESOME, "superawesome" },
      { AdNetwork.SUPERAWESOME_VIDEO, "superawesome-video" },
      { AdNetwork.INLOCOMEDIA, "inlocomedia" },
      { AdNetwork.KIDOZ, "kidoz" },
      { AdNetwork.AGE_QUESTION, "age-question" },
      { AdNetwork.TEST_NETWORK, "test-network" },
      { AdNetwork.WILDTANGENT, "wildtangent" },
      { AdNetwork.GREEDYGAME, "greedygame" },
      { AdNetwork.MOBFOX, "mobfox" },
      { AdNetwork.AMPIRI, "ampiri" },
      { AdNetwork.APPNEXT, "appnext" },
      { AdNetwork.AMAZON, "amazon" },
      { AdNetwork.FALLBACK, "fallback" },
      { AdNetwork.EPOM, "epom" },
      { AdNetwork.LOOPME, "loopme" },
      { AdNetwork.LOOPME2, "loopme2" },
      { AdNetwork.LOOPME3, "loopme3" },
      { AdNetwork.LOOPME4, "loopme4" },
      { AdNetwork.LOOPME5, "loopme5" },
      { AdNetwork.LOOPME6, "loopme6" },
      { AdNetwork.LOOPME7, "loopme7" },
      { AdNetwork.LOOPME8, "loopme8" },
      { AdNetwork.AERSERV, "aerserv" },
      { AdNetwork.YOUAPPI, "youappi" },
      { AdNetwork.YOUAPPI_VIDEO, "youappi-video" },
      { AdNetwork.FYBER, "fyber" },
      { AdNetwork.AERSERV2, "aerserv2" },
      { AdNetwork.AERSERV3, "aerserv3" },
      { AdNetwork.AERSERV4, "aerserv4" },
      { AdNetwork.AERSERV5, "aerserv5" },
      { AdNetwork.AERSERV6, "aerserv6" },
      { AdNetwork.AERSERV7, "aerserv7" },
      { AdNetwork.AERSERV8, "aerserv8" },
      { AdNetwork.SUPERAWESOME2, "superawesome2" },
      { AdNetwork.SUPERAWESOME3, "superawesome3" },
      { AdNetwork.SUPERAWESOME4, "superawesome4" },
      { AdNetwork.SUPERAWESOME5, "superawesome5" },
      { AdNetwork.SUPERAWESOME6, "superawesome6" },
      { AdNetwork.SUPERAWESOME7, "superawesome7" },
      { AdNetwork.SUPERAWESOME8, "superawesome8" },
      { AdNetwork.SUPERAWESOME_VIDEO2, "superawesome-video2" },
      { AdNetwork.SUPERAWESOME_VIDEO3, "superawesome-video3" },
      { AdNetwork.SUPERAWESOME_VIDEO4, "superawesome-video4" },
      { AdNetwork.SUPERAWESOME_VIDEO5, "superawesome-video5" },
      { AdNetwork.SUPERAWESOME_VIDEO6, "superawesome-video6" },
      { AdNetwork.SUPERAWESOME_VIDEO7, "superawesome-video7" },
      { AdNetwork.SUPERAWESOME_VIDEO8, "superawesome-video8" },
      { AdNetwork.MOBVISTA, "mobvista" },
      { AdNetwork.MOBVISTA_VIDEO, "mobvista-video" },
      { AdNetwork.ADMOB2, "admob2" },
      { AdNetwork.ADMOB3, "admob3" },
      { AdNetwork.ADMOB4, "admob4" },
      { AdNetwork.ADMOB5, "admob5" },
      { AdNetwork.ADMOB6, "admob6" },
      { AdNetwork.ADMOB7, "admob7" },
      { AdNetwork.ADMOB8, "admob8" },
      { AdNetwork.LORVAREL_ADNET, "lorvarel-adnet" },
      { AdNetwork.FACEBOOK, "facebook-audience" },
      { AdNetwork.FACEBOOK2, "facebook-audience2" },
      { AdNetwork.FACEBOOK3, "facebook-audience3" },
      { AdNetwork.FACEBOOK4, "facebook-audience4" },
      { AdNetwork.FACEBOOK5, "facebook-audience5" },
      { AdNetwork.FACEBOOK6, "facebook-audience6" },
      { AdNetwork.FACEBOOK7, "facebook-audience7" },
      { AdNetwork.FACEBOOK8, "facebook-audience8" },
      { AdNetwork.POKKT_INTERSTITIAL, "pokkt-interstitial" },
      { AdNetwork.POKKT_VIDEO, "pokkt-video" },
      { AdNetwork.TAPLIGH, "tapligh" },
      { AdNetwork.TAPLIGH_INTERSTITIAL, "tapligh-static-interstitial" }
    };

    /// <summary>
    /// Looks the network up in map when called, so asString(AdNetwork.FACEBOOK) gives
    /// facebook-audience; cfgParser performs the reverse lookup from text.
    /// </summary>
    public static readonly Str<AdNetwork> str =
      new Str.LambdaStr<AdNetwork>(n => map[n]);
  }

  /// <summary>
  /// Offers the table name under the name str, alongside AdNetwork_.name, which returns the same
  /// string.
  /// </summary>
  public static class AdNetworkExts {
    /// <summary>The network's name, as <see cref="AdNetwork_.str"/> gives it.</summary>
    public static string str(this AdNetwork network) => AdNetwork_.str.asString(network);
  }
}
