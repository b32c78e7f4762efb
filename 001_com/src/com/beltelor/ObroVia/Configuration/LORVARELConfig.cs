/*
 * Turns a server-supplied config tree (read under its "obrovia" sub-config) into typed, read-only
 * ad network, ad placement, link and analytics settings. The constructor parses each section in a
 * fixed order, wrapping each step in a timing scope. Two player-preference sets of (network, ad
 * type) pairs reshape the result: a non-empty override replaces the waterfall and offerwall
 * network lists, and a ban list filters force-init networks and offerwall entries. Both sets are
 * read only during construction and can be edited from the debug console. The query methods then
 * answer per-network enablement by inspecting the parsed sections.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.AdNetworks.waterfall_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using UnityEngine;

namespace com.beltelor.ObroVia.Configuration {
  /**
   * All config values loaded from the server must be here to
   * guarantee game integrity and provide autocompletion.
   */
  public class LORVARELConfig {
    public const int version = 45;
    public static readonly CfgVer cfgVer = new CfgVer(version.ToString());

    /// <summary>
    /// Compared with the server's "subversion" value; a mismatch switches waterfall parsing to the
    /// parser that ignores unknown networks.
    /// </summary>
    public static readonly CfgSubVer cfgSubVersion = new CfgSubVer(4);

    public readonly SupersonicCfg supersonic;
    public readonly PokktCfg pokkt;
    public readonly LORVARELAdNetCfg lorvarelAdNet;
    public readonly ForceInitAdNetworks forceInitAdNetworks;
    public readonly Option<InterstitialsCfg> interstitials;
    public readonly Option<RewardedCfg> rewarded;
    public readonly Option<BannerCfg> banner;
    public readonly OfferwallsCfg offerwalls;
    public readonly LinksCfg links;

    public readonly IConfig underlying;
    public readonly Option<DeviceGeocodingResult> deviceGeocoding;
    public readonly Option<ServerIPGeocodingResult> ipGeocoding;
    public readonly AnalyticsEventWhitelist analyticsEventWhitelist;
    public readonly bool clientAndConfigSubversionsMatch;

    /// <summary>
    /// Serializer for (network, ad type) pairs, shared by both preference sets below so they store
    /// entries the same way.
    /// </summary>
    public static readonly ISerializedRW<Tpl<AdNetwork, AdType>> adNetworkAdTypeRW =
      SerializedRW.tpl(AdNetwork_.serializedRW, AdType_.serializedRW);

    /// <summary>
    /// When non-empty, this set wins over the server: its networks replace every waterfall's list
    /// and its offerwall entries replace the server's offerwall list.
    /// </summary>
    private static readonly PrefVal<ImmutableHashSet<Tpl<AdNetwork, AdType>>> adNetworkCarouselleOverride =
      PrefVal.player.hashSet(
        "LORVARELConfig_ad_network_carouselleOverride_v2", LORVARELConfig.adNetworkAdTypeRW
      );

    /// <summary>
    /// Force-init filtering uses only the network half of each pair, so a ban for any ad type drops
    /// that network from force-init; offerwall filtering matches the full pair.
    /// </summary>
    private static readonly PrefVal<ImmutableHashSet<Tpl<AdNetwork, AdType>>> adNetworkBans =
      PrefVal.player.hashSet(
        "LORVARELConfig_ad_network_bans_v2", LORVARELConfig.adNetworkAdTypeRW
      );

    /// <summary>
    /// Runs once, before the class is first used, removing the unversioned keys that the "_v2"
    /// preference keys replaced.
    /// </summary>
    static LORVARELConfig() {
      // Delete bans and override from older PrefVals.
      PlayerPrefs.DeleteKey("LORVARELConfig_ad_network_bans");
      PlayerPrefs.DeleteKey("LORVARELConfig_ad_network_carouselleOverride");
    }

    public LORVARELConfig(
      IConfig rootConfig,
      Option<DeviceGeocodingResult> deviceGeocoding,
      Option<ServerIPGeocodingResult> ipGeocoding,
      FallbackAdsCfg fallbackAdsCfg,
      ITiming timing
    ) {
      underlying = rootConfig;
      var lorvarelCfg = rootConfig.getSubConfig("obrovia");
      // Test mode swaps Supersonic's app key and Pokkt's credentials for fixed placeholder
      // strings.
      var isTestMode = ObroVia.adNetworkTestMode.value;
      this.deviceGeocoding = deviceGeocoding;
      this.ipGeocoding = ipGeocoding;
      // Example: server "subversion" 4 equals cfgSubVersion, so this is true and waterfalls use
      // the strict parser; any other value gives false.
      clientAndConfigSubversionsMatch = new CfgSubVer(lorvarelCfg.getInt("subversion")) == cfgSubVersion;

      // Maps a network to its "ads.<name>" sub-config, with the name taken from AdNetwork_.map.
      Fn<AdNetwork, IConfig> c = network => lorvarelCfg.getSubConfig("ads." + AdNetwork_.map[network]);

      // Every openScope here is closed by a matching closeScope before the next section, so the
      // scopes stay balanced and nested only where intended.
      timing.openScope("supersonic");
      supersonic = c(AdNetwork.Supersonic).mapVal(cfg =>
        new SupersonicCfg(
          isTestMode ? "SUPERSONIC_TEST_APP_KEY" : cfg.getString("app-key"),
          cfg.getString("incentivized-name"),
          cfg.getString("video-name")
        )
      );
      timing.closeScope();

      timing.openScope("pokkt");
      // In test mode Pokkt's server section is not read at all, while Supersonic still reads its
      // two name strings.
      pokkt = isTestMode ? 
        new PokktCfg("POKKT_TEST_APP_ID", "POKKT_TEST_SECURITY_KEY") :
        c(AdNetwork.PokktInterstitial).mapVal(cfg => new PokktCfg(
          cfg.getString("app-id"), cfg.getString("security-key")
        ));
      timing.closeScope();

      // frameScope is disposed at the end of the using block, so no explicit close is needed.
      using (var _ = timing.frameScope("lorvarelAdNet")) {
        lorvarelAdNet = c(AdNetwork.LORVARELAdNet).mapVal(cfg => new LORVARELAdNetCfg(
          new TLPLib.Data.Url(cfg.getString("base-url"))
        ));
      }

      timing.openScope("forceInitAdNetworks");
      timing.openScope("list");
      // Example: list [A, B] with bans {(A, Banner)} yields {B}, because A is banned for some ad
      // type.
      var forceInitAdNetworksSet =
        lorvarelCfg.getList("ads.force-init-networks", AdNetwork_.cfgParser)
        .Where(n => adNetworkBans.value.All(t => t._1 != n))
        .toHashSet();
      timing.closeScope();

      forceInitAdNetworks = new ForceInitAdNetworks(forceInitAdNetworksSet);
      timing.closeScope();

      timing.openScope("interstitials");
      // Taking rightValue yields None when the section can't be obtained, which leaves
      // interstitials disabled; the query methods then report false.
      interstitials = lorvarelCfg.eitherSubConfig("ads.interstitials")
        .rightValue
        .map(cfg => new InterstitialsCfg(
          cfg.getInt("refresh-period"),
          cfg.getInt("first-interstitial-delay"),
          cfg.getInt("cooldown-between-interstitials"),
          createWaterfallConfig(AdType.Interstitial, cfg, clientAndConfigSubversionsMatch),
          fallbackAdsCfg.retrieveFallbackInterstitial
        ));
      timing.closeScope();

      timing.openScope("rewarded");
      rewarded = lorvarelCfg.eitherSubConfig("ads.incentivized")
        .rightValue
        .map(cfg => new RewardedCfg(
          createWaterfallConfig(AdType.Rewarded, cfg, clientAndConfigSubversionsMatch)
        ));
      timing.closeScope();

      timing.openScope("banner");
      banner = lorvarelCfg.eitherSubConfig("ads.banner")
        .rightValue
        .map(cfg => new BannerCfg(
          cfg.getString("type").mapVal(v => {
            switch (v) {
              case "top": return BannerCfg.Type.Top;
              case "bottom": return BannerCfg.Type.Bottom;
              default: throw new Exception($"Unknown banner type: '{v}'");
            }
          }),
          createWaterfallConfig(AdType.Banner, cfg, clientAndConfigSubversionsMatch),
          cfg.getBool("fallback-enabled") ? fallbackAdsCfg.retrieveFallbackBanner : () => 
            Option<BannerShowHideFns>.None
        ));
      timing.closeScope();

      timing.openScope("offerwalls");
      offerwalls = lorvarelCfg.getSubConfig("offerwalls").mapVal(cfg => new OfferwallsCfg(
        createOfferwalsList(cfg)
      ));
      timing.closeScope();

      timing.openScope("misc");
      links = new LinksCfg(lorvarelCfg.getSubConfig("links"));
      timing.closeScope();

      timing.openScope("analytics");
      var analyticsCfg = lorvarelCfg.getSubConfig("analytics");
      analyticsEventWhitelist = parseAnalyticsEventWhitelists(
        analyticsCfg.getSubConfig("event-whitelists")
      );
      timing.closeScope();

      timing.openScope("DConsole");
      // A handler is added each time a config is constructed; it captures this instance, so the
      // console shows its sections and re-registers the commands on every show.
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor("LORVARELConfig");
        r.register("banners", () => banner);
        r.register("interstitials", () => interstitials);
        r.register("incentivized", () => rewarded);
        r.register("offerwalls", () => offerwalls);
        var types = EnumUtils.GetValues<AdType>().ToList();
        // Builds every (network, ad type) pair that some factory supports; these are the choices
        // offered when editing the override and ban sets.
        var allEnabled = AdNetworkProvider.factories.SelectMany(
          f => types.collect(type => f.supports(type).opt(() => F.t(f.adNetwork, type)))
        ).ToList();
        dc.registerHashSet(
          nameof(adNetworkCarouselleOverride), LORVARELConfig.adNetworkCarouselleOverride, allEnabled
        );
        dc.registerHashSet(
          nameof(adNetworkBans), LORVARELConfig.adNetworkBans, allEnabled
        );
      };
      timing.closeScope();
    }

    /// <summary>
    /// Keeps factory order and returns only networks that support the ad type and appear in the
    /// given collection.
    /// </summary>
    private static ImmutableList<AdNetwork> allNetworksFor(AdType type, ICollection<AdNetwork> enabled) {
      var factories = AdNetworkProvider.factories;
      return (
        from f in factories
        where f.supports(type) && enabled.Contains(f.adNetwork)
        select f.adNetwork
      ).ToImmutableList();
    }

    private static AdWaterfallConfig createWaterfallConfig(
      AdType type, IConfig cfg, bool clientAndConfigSubversionsMatch
    ) {
      // A strict or lenient parser is chosen based on the subversion match, so a client with a
      // different subversion can tolerate networks it doesn't know.
      var origWFCfg = cfg.get(
        "waterfall-config",
        clientAndConfigSubversionsMatch ?
        AdWaterfallConfig.strictParser : AdWaterfallConfig.ignoreUnknownNetworksParser
      );
      // Only the network half of each override pair is used here. Example: override {(X,
      // Interstitial), (Y, Banner)} puts Y in the interstitial waterfall too, if Y's factory
      // supports interstitials.
      if (!adNetworkCarouselleOverride.value.IsEmpty) {
        var newWfNetworks = allNetworksFor(
          type, adNetworkCarouselleOverride.value.Select(a => a._1).ToList()
        );
        origWFCfg = origWFCfg.withNetworks(newWfNetworks);
      }
      return origWFCfg;
    }

    private static ImmutableList<OfferwallsCfg.OfferwallEntry> createOfferwalsList(IConfig cfg) {
      // Collects override pairs whose ad type is Offerwall; a non-empty result replaces the server
      // list entirely.
      var offerwallProviders = (
        from p in adNetworkCarouselleOverride.value
        where p._2 == AdType.Offerwall
        select p
      ).ToArray();
      // Without offerwall overrides, the server's "enabled" entries are kept minus those banned as
      // (type, Offerwall); with overrides, each network gets an entry built with 1 as the second
      // argument, and bans are not applied.
      return offerwallProviders.isEmpty()
        ? cfg.getList("enabled", OfferwallsCfg.OfferwallEntry.parser)
          .Where(e => !adNetworkBans.value.Contains(F.t(e.type, AdType.Offerwall)))
          .ToImmutableList()
        : (
          from n in offerwallProviders
          select new OfferwallsCfg.OfferwallEntry(n._1, 1)
        ).ToImmutableList();
    }

    /// <summary>
    /// Converts each config into an index/value dimension, preserving input order.
    /// </summary>
    public static GADimensionData parseGaDimensions(
      System.Collections.Generic.IEnumerable<IConfig> cfgList
    ) {
      return new GADimensionData(
        cfgList
          .Select(cfg => new GADimension(
            cfg.getUInt("index"),
            cfg.getString("value")
          ))
          .ToImmutableArray()
      );
    }

    private static ImmutableHashSet<string> readWhiteList(
      IConfig cfg, string key
    ) {
      // Duplicate strings in the list collapse into one set entry.
      return cfg.getList(key, Config.stringParser).ToImmutableHashSet();
    }

    public static AnalyticsEventWhitelist parseAnalyticsEventWhitelists(
      IConfig cfg
    ) {
      return new AnalyticsEventWhitelist(
        readWhiteList(cfg, "google-analytics")
      );
    }

    /// <summary>
    /// Returns the banner type only when a banner section exists and its waterfall satisfies the
    /// predicate; otherwise it returns None.
    /// </summary>
    private Option<BannerCfg.Type> adNetBannerType(
      Fn<AdWaterfallConfig, bool> predicate
    ) {
      return banner
        .filter(cfg => predicate(cfg.waterfallConfig))
        .map(a => a.type);
    }

    public Option<BannerCfg.Type> adNetBannerType(AdNetwork adNetwork) =>
      adNetBannerType(a => a.networkEnabled(adNetwork));

    private static bool adNetIsEnabled(
      Option<AdWaterfallConfig> opt, Fn<AdWaterfallConfig, bool> predicate
    ) {
      // A missing section counts as disabled, because fold yields false for None.
      return opt.fold(false, predicate);
    }

    private bool adNetInterstitialsEnabled(Fn<AdWaterfallConfig, bool> predicate) {
      var adWaterfallCfg = interstitials.map(a => a.waterfallConfig);
      return adNetIsEnabled(adWaterfallCfg, predicate);
    }

    public bool adNetInterstitialsEnabled(AdNetwork adNetwork) =>
      adNetInterstitialsEnabled(a => a.networkEnabled(adNetwork));

    private bool adNetIncentivizedEnabled(Fn<AdWaterfallConfig, bool> predicate) {
      var adWaterfallCfg = rewarded.map(a => a.waterfallConfig);
      return adNetIsEnabled(adWaterfallCfg, predicate);
    }

    public bool adNetIncentivizedEnabled(AdNetwork adNetwork) =>
      adNetIncentivizedEnabled(a => a.networkEnabled(adNetwork));

    /// <summary>
    /// Returns false when the offerwall list is empty.
    /// </summary>
    private bool adNetOfferwallEnabled(Fn<OfferwallsCfg.OfferwallEntry, bool> predicate) =>
      offerwalls.entries.Any(e => predicate(e));

    public bool adNetOfferwallEnabled(AdNetwork adNetwork) =>
      adNetOfferwallEnabled(e => e.type == adNetwork);

    /// <summary>
    /// Lists every section, including the raw underlying config, for console and log output.
    /// </summary>
    public override string ToString() => $"{nameof(LORVARELConfig)}(" +
      $"{nameof(supersonic)}: {supersonic}, " +
      $"{nameof(pokkt)}: {pokkt}, " +
      $"{nameof(lorvarelAdNet)}: {lorvarelAdNet}, " +
      $"{nameof(forceInitAdNetworks)}: {forceInitAdNetworks}, " +
      $"{nameof(interstitials)}: {interstitials}, " +
      $"{nameof(rewarded)}: {rewarded}, " +
      $"{nameof(banner)}: {banner}, " +
      $"{nameof(offerwalls)}: {offerwalls}, " +
      $"{nameof(links)}: {links}, " +
      $"{nameof(underlying)}: {underlying}, " +
      $"{nameof(deviceGeocoding)}: {deviceGeocoding}, " +
      $"{nameof(ipGeocoding)}: {ipGeocoding}, " +
      $"{nameof(analyticsEventWhitelist)}: {analyticsEventWhitelist}, " +
      $"{nameof(clientAndConfigSubversionsMatch)}: {clientAndConfigSubversionsMatch}" +
    ")";
  }
}
