/*
 * Holds the predicates used to classify an ad network's loading state, plus the waterfall
 * configuration. That configuration is a controller config and an ordered list of networks parsed
 * from config data. Each waterfall entry names a network and a repeat count, and the entries are
 * flattened in order into one list. The strict parser fails on an entry whose network cannot be
 * read. The lenient parser drops such entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using GenerationAttributes;
using JetBrains.Annotations;
using static com.beltelor.TLPLib.Configuration.ConfigExts;
using static com.beltelor.TLPLib.Configuration.Config;
using static com.beltelor.TLPLib.Functional.F;

namespace com.beltelor.ObroVia.AdNetworks.waterfall_controller {
  [PublicAPI]
  public static class AdNetworkState {
    public static IAdNetworkState<A> ready<A>(A a) => new AdNetworkState<A>.Ready(a);
    /// <summary>
    /// isReady depends only on a value being present, whether or not loading has finished. noAd
    /// needs both finished and no value. isFetching is simply not finished.
    /// </summary>
    public static bool isReady<A>(this IAdNetworkState<A> state) => state.value.isSome;
    public static bool noAd<A>(this IAdNetworkState<A> state) => state.finished && state.value.isNone;
    /// <summary>
    /// These three tests check the concrete nested state class, not the value or the finished flag.
    /// </summary>
    public static bool isStarted<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.Started;
    public static bool isDelayed<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.StartedDelayed;
    public static bool isConsuming<A>(this IAdNetworkState<A> state) => state is AdNetworkState<A>.Retrieved;
    public static bool isFetching<A>(this IAdNetworkState<A> state) => !state.finished;
  }

  public struct AdWaterfallConfig {
    public readonly AdWaterfallControllerConfig controllerConfig;
    public readonly ImmutableList<AdNetwork> networks;

    public AdWaterfallConfig(AdWaterfallControllerConfig controllerConfig, ImmutableList<AdNetwork> networks) {
      this.controllerConfig = controllerConfig;
      this.networks = networks;
    }

    public AdWaterfallConfig withNetworks(ImmutableList<AdNetwork> networks) => new AdWaterfallConfig(controllerConfig, networks);

    public override string ToString() => $"{nameof(AdWaterfallConfig)}[" +
                                         $"{controllerConfig}, " +
                                         $"{nameof(networks)}: {networks.mkStringEnum()}]";

    /// <summary>
    /// A linear search of the list. A network repeated several times still just counts as enabled.
    /// </summary>
    public bool networkEnabled(AdNetwork network) => networks.Contains(network);

    public static readonly Config.Parser<object, AdWaterfallConfig> strictParser = parser(strict: true);
    public static readonly Config.Parser<object, AdWaterfallConfig> ignoreUnknownNetworksParser = parser(strict: false);

    static Config.Parser<object, IEnumerable<AdNetwork>> waterfallEntryParser(bool strict) =>
      configParser.flatMapTry((path, cfg) => {
        // Network may be missing if we don't recognize it.
        var optNet = strict
          ? cfg.@get("ad-net", AdNetwork_.cfgParser).some()
          : cfg.optGet("ad-net", AdNetwork_.cfgParser);
        if (optNet.isNone) return Enumerable.Empty<AdNetwork>();
        var net = optNet.__unsafeGetValue;
        var times = cfg.getInt("times");
        // Example: {ad-net: X, times: 3} yields X, X, X; times 0 yields nothing.
        return Enumerable.Repeat(net, times);
      });

    static Config.Parser<object, ImmutableList<AdNetwork>> networksParser(bool strict) =>
      immutableListParser(waterfallEntryParser(strict)).map(l => l.flatten().ToImmutableList());

    static Config.Parser<object, AdWaterfallConfig> parser(bool strict) =>
      configParser.flatMapTry((_, cfg) => new AdWaterfallConfig(
        cfg.as_(AdWaterfallControllerConfig.parser),
        cfg.@get("networks", networksParser(strict))
      ));
  }
}
