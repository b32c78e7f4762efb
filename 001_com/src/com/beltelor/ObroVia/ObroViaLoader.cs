using System;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.Init;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.caching;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Filesystem;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// Fetches the configs a game starts with. Each fetched config is cached to a file, so a later
  /// start has one to go on with when the server is slow or can't be reached.
  /// </summary>
  public static class ObroViaLoader {
    /// <summary>How long the ObroVia config fetch may run; its result is cached for the next start.</summary>
    public static readonly Duration DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING = Duration.fromSeconds(30);
    /// <summary>How long the loader waits for the game config when no cached one is there.</summary>
    public static readonly Duration DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED = Duration.fromSeconds(10);
    /// <summary>How long the loader waits for a fresh game config before using the cached one.</summary>
    public static readonly Duration DEFAULT_WAIT_FOR_CONFIGS_CACHED = Duration.fromSeconds(3);

    static readonly Duration XPROMO_FETCH_TIMEOUT = Duration.fromSeconds(30);

    public class StartFetchConfigsImmediateConfig {
      /// <summary>The fetched config, or the cached one when the fetch failed.</summary>
      public readonly Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>> future;

      public StartFetchConfigsImmediateConfig(
        Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>> future
      ) {
        this.future = future;
      }

      public override string ToString() => $"{nameof(StartFetchConfigsImmediateConfig)}({future})";
    }

    /// <summary>
    /// Starts fetching the game's config. fetchMaxTime is given whether a cached config is there
    /// and says how long the fetch may take.
    /// </summary>
    public static StartFetchConfigsImmediateConfig startFetchConfigsImmediate(
      CfgVer cfgVer, CfgSubVer cfgSubVer, Option<DeviceGeocodingResult> deviceGeocoding,
      Fn<bool, Duration> fetchMaxTime, ILog log
    ) {
      var cache = cacheFor(cfgVer, cfgSubVer);
      var cached = readCache(cache, log);
      var fetched = LORVARELConfigFetcher.instance.fetch(
        cfgVer, deviceGeocoding, Option<DeviceInfo>.None, fetchMaxTime(cached.isSome),
        LORVARELSettings.configurationUrls.game, Option<Age>.None, log
      );
      fetched.onComplete(result => { foreach (var json in result.rightValue) storeCache(cache, json, log); });
      return new StartFetchConfigsImmediateConfig(fetched.map(result => {
        if (result.isLeft && cached.valueOut(out var cachedJson)) {
          if (log.isDebug()) log.debug($"[{nameof(ObroViaLoader)}] {cfgVer} not fetched, using the cached one");
          return Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer>.Right(cachedJson);
        }
        return result;
      }));
    }

    /// <summary>
    /// The ObroVia config (ads, offerwalls, links, analytics). A cached config is used at once and
    /// the fetched one is cached for the next start; with none cached the fetched one is used.
    /// </summary>
    public static IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig(
      Option<DeviceGeocodingResult> deviceGeocoding, Option<Age> playerAge,
      Duration waitForBackgroundFetchForCaching, LORVARELAnalytics analytics, ILog log
    ) {
      var cache = cacheFor(LORVARELConfig.cfgVer, LORVARELConfig.cfgSubVersion);
      var cached = readCache(cache, log);
      var fetched = LORVARELConfigFetcher.instance.fetchObroViaCfg(
        waitForBackgroundFetchForCaching, LORVARELSettings.configurationUrls.obroVia,
        deviceGeocoding, Option<DeviceInfo>.None, playerAge, log
      );
      fetched.onComplete(result => { foreach (var json in result.rightValue) storeCache(cache, json, log); });

      var subsystem = DelayedInitSubsystem.create<ConfigJsonWithURLAndCfgVer, LORVARELConfig>(
        () => cached || fetched.value.flatMap(_ => _.rightValue),
        json => {
          try {
            return Config.parseJson(json.jsonWithUrl.json).rightValue.map(cfg => new LORVARELConfig(
              cfg, deviceGeocoding, json.ipGeocoding, FallbackAdsCfg.empty, NoTiming.instance
            ));
          }
          catch (Exception e) {
            log.error($"[{nameof(ObroViaLoader)}] Can't read {nameof(LORVARELConfig)} from {json.jsonWithUrl.url}", e);
            return Option<LORVARELConfig>.None;
          }
        },
        nameof(LORVARELConfig), log, analytics
      );
      if (cached.isSome) subsystem.tryInit();
      else fetched.onComplete(_ => subsystem.tryInit());
      return subsystem;
    }

    /// <summary>
    /// The cross-promotion config: the maker's other games. None comes when the build names no
    /// xpromo URL.
    /// </summary>
    public static IDelayedInitSubsystem<TLPXPromoStatefulConfig> xpromoConfig(
      LORVARELAnalytics analytics, ILog log
    ) {
      const string name = "xpromo";
      var cache = FileCachedBlob.a(
        LORVARELConfigsWithURLOps.instance.serializedRW,
        cacheDir / LORVARELConfigsWithURLOps.instance.cacheFileNameFor(name, TLPXPromoConfig.version),
        null
      );
      var cached = readCache(cache, log);
      var fetched = LORVARELSettings.configurationUrls.xpromo.fold(
        Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURL>>.unfulfilled,
        urls => LORVARELConfigFetcher.fetchConfig(
          XPROMO_FETCH_TIMEOUT, urls.urls, urls.checkServerHeaders,
          url => new ConfigFetcher.UrlWithContext(
            new Uri(url.url),
            ImmutableArray.Create(F.t("game", GeneratedBuildInfo.productShortName), F.t("cfg-ver", TLPXPromoConfig.version.value)),
            ImmutableArray<Tpl<string, string>>.Empty
          ),
          (json, fetchUrl, _) => new ConfigJsonWithURL(json, fetchUrl),
          log
        )
      );
      fetched.onComplete(result => { foreach (var json in result.rightValue) storeCache(cache, json, log); });

      // Apps are new when they come after the first config this player saw.
      var firstLoad = PrefVal.player.boolean("ObroViaLoader_xpromo_first_load", true);
      var subsystem = DelayedInitSubsystem.create<ConfigJsonWithURL, TLPXPromoStatefulConfig>(
        () => fetched.value.flatMap(_ => _.rightValue) || cached,
        json => {
          var url = json.url.url.GetLeftPart(UriPartial.Path);
          var baseUrl = new Url(url.Substring(0, url.LastIndexOf('/') + 1));
          var parsed = Config.parseJson(json.json).rightValue.flatMap(cfg =>
            cfg.eitherAs(TLPXPromoConfig.parser(baseUrl, F.some(GeneratedBuildInfo.bundleIdentifier))).rightValue
          );
          if (parsed.isNone) log.error($"[{nameof(ObroViaLoader)}] Can't read {nameof(TLPXPromoConfig)} from {json.url}");
          return parsed.map(config => {
            var isFirstLoad = firstLoad.value;
            firstLoad.value = false;
            return new TLPXPromoStatefulConfig(
              config.apps.Select(app => new XPromoGridButtonStatefulSettings(
                app, isFirstLoad, appInstalled(app.bundleIdentifier)
              )).ToImmutableArray(),
              config.shared
            );
          });
        },
        nameof(TLPXPromoStatefulConfig), log, analytics
      );
      fetched.onComplete(_ => subsystem.tryInit());
      return subsystem;
    }

    static PathStr cacheDir => PathStr.a(Application.persistentDataPath) / "configs";

    static ICachedBlob<ConfigJsonWithURLAndCfgVer> cacheFor(CfgVer cfgVer, CfgSubVer cfgSubVer) =>
      FileCachedBlob.a(
        LORVARELConfigsWithURLAndCfgVerCacheOps.instance.serializedRW,
        cacheDir / LORVARELConfigsWithURLAndCfgVerCacheOps.instance.cacheFileNameFor(cfgVer, F.some(cfgSubVer)),
        null
      );

    static Option<A> readCache<A>(ICachedBlob<A> cache, ILog log) =>
      cache.read().flatMap(tried => {
        foreach (var e in tried.exception) log.error($"[{nameof(ObroViaLoader)}] Can't read cached config {cache}", e);
        return tried.value;
      });

    static void storeCache<A>(ICachedBlob<A> cache, A value, ILog log) {
      foreach (var e in cache.store(value).exception) log.error($"[{nameof(ObroViaLoader)}] Can't cache config {cache}", e);
    }

    /// <summary>Whether an app is installed; only Android can say.</summary>
    static bool appInstalled(string bundleIdentifier) {
      if (Application.platform != RuntimePlatform.Android) return false;
      using (var packageManager = AndroidActivity.current.java.Call<AndroidJavaObject>("getPackageManager"))
      using (var intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleIdentifier)) {
        return intent != null;
      }
    }

    /// <summary>Config parsing here is not timed.</summary>
    class NoTiming : ITiming {
      public static readonly ITiming instance = new NoTiming();
      public void openScope(string name) {}
      public void closeScope() {}
      public void scopeIteration() {}
      public IDisposable frameScope(string name) => new Subscription(() => {});
    }
  }
}
