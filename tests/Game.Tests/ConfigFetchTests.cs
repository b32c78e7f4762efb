/*
 * Runs the config fetch against local HTTP servers and drives it with engine frames. A LocalServer
 * answers per path with a 500, no answer at all, a body without the organization header, or a body
 * with it. A ConfigServer serves the shipped configs once UNITY_URL_BASE points at it. The tests
 * check that the fetch moves on to the next URL, the kind of each failure, the timeout, the cache
 * used while the server is down, and the parsing of the fetched configs.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Code.Configuration;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class ConfigFetchTests {
    const string JSON = "{\"event-whitelists\": {}}";

    /// <summary>
    /// A null answer means the server never replies, so the fetch can only end by timing out. Any
    /// path not listed gets fromMaker.
    /// </summary>
    static LocalServer server() => new LocalServer(path =>
      path == "/down" ? new LocalServer.Answer { status = 500 }
      : path == "/hang" ? null
      : path == "/anonymous" ? new LocalServer.Answer { body = JSON }
      : fromMaker
    );

    /// <summary>
    /// Only this answer carries the header, so with checkHeaders on, the header-less /anonymous
    /// body counts as a failure.
    /// </summary>
    static readonly LocalServer.Answer fromMaker =
      new LocalServer.Answer { body = JSON, header = "X-Organization", headerValue = "BelteLor" };

    /// <summary>
    /// Each path becomes a URL on the same host, and they are tried in the given order.
    /// </summary>
    static LORVARELConfigFetcherUrls urls(bool checkHeaders, params string[] paths) =>
      new LORVARELConfigFetcherUrls(paths.Select(p => new Url("https://configs.test" + p)).ToImmutableArray(), checkHeaders);

    // Frames run until the answer is there, about a millisecond apart so that the game's timeouts,
    // counted in frames, leave the HTTP exchange on its worker thread the time it needs.
    static A await<A>(Future<A> f) {
      var until = DateTime.Now.AddSeconds(20);
      while (f.value.isNone && DateTime.Now < until) { EngineHost.frame(); Thread.Sleep(1); }
      return f.value.get;
    }

    /// <summary>
    /// 100000 seconds is about 28 hours, so these fetches never time out within a test.
    /// </summary>
    static readonly Duration LONG = Duration.fromSeconds(100000);

    /// <summary>
    /// Calls fetchConfig directly. Each Url is wrapped with two empty pair lists, and the third
    /// argument of the result builder is ignored.
    /// </summary>
    static Future<Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURL>> fetch(Duration timeout, LORVARELConfigFetcherUrls u) =>
      LORVARELConfigFetcher.fetchConfig(timeout, u.urls, u.checkServerHeaders,
        url => new ConfigFetcher.UrlWithContext(new System.Uri(url.url), ImmutableArray<Tpl<string, string>>.Empty,
          ImmutableArray<Tpl<string, string>>.Empty),
        (json, url, _) => new ConfigJsonWithURL(json, url), Log.@default);

    [Fact]
    public void theObroViaConfigComesFromAServerThatAnswers() {
      EngineHost.reset();
      using (server()) {
        // As ObroViaLoader.lorvarelConfig asks for it; the first URL's server is down.
        var fetched = await(LORVARELConfigFetcher.instance.fetchObroViaCfg(
          LONG, urls(true, "/down", "/cfg.json"), Option<DeviceGeocodingResult>.None, Option<DeviceInfo>.None,
          Option<Age>.None, Log.@default
        )).rightValue.get;
        Assert.Equal(JSON, fetched.jsonWithUrl.json);
        Assert.Equal(LORVARELConfig.cfgVer, fetched.cfgVer);
        // "/down" answered 500, so the fetch moved on to the second URL, and the cfg-ver query was
        // added to it.
        Assert.Equal("/cfg.json", fetched.jsonWithUrl.url.url.AbsolutePath);
        Assert.Contains("cfg-ver=", fetched.jsonWithUrl.url.url.Query);
      }
    }

    [Fact]
    public void serverErrorsAnswersNotFromTheMakerAndTimeoutsAreFailures() {
      EngineHost.reset();
      using (server()) {
        // The errors follow the order of the URLs: the 500 from /down is first and the header
        // failure for /anonymous is second.
        var errors = await(fetch(LONG, urls(true, "/down", "/anonymous"))).leftValue.get.errors;
        Assert.IsType<ConfigWWWError>(errors[0]);
        Assert.Contains("500", errors[0].message);
        Assert.IsType<ConfigFetchError>(errors[1]);
        // Without the header check the same answer is taken.
        Assert.Equal(JSON, await(fetch(LONG, urls(false, "/anonymous"))).rightValue.get.json);

        // The test expects the one-second timeout to be still pending after 50 frames and to have
        // fired by frame 70.
        var hung = fetch(Duration.fromSeconds(1), urls(true, "/hang"));
        EngineHost.runFrames(50);
        Assert.True(hung.value.isNone);
        EngineHost.runFrames(20);
        Assert.Contains("timed out", hung.value.get.leftValue.get.errors.Single().message);
      }
    }

    // The stand-in of the maker's config server, serving the configs that ship with the game (the
    // build copies them beside the tests), with the game's URLs pointed at it.
    static A withConfigServer<A>(Func<string, A> run) {
      var oldBase = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
      var url = ConfigServer.start(Path.Combine(AppContext.BaseDirectory, "configs"));
      Environment.SetEnvironmentVariable("UNITY_URL_BASE", url);
      // The URL is passed in so that run can stop the server itself; finally still restores the
      // earlier base.
      try { return run(url); }
      finally {
        ConfigServer.stop(url);
        Environment.SetEnvironmentVariable("UNITY_URL_BASE", oldBase);
      }
    }

    [Fact]
    public void aFetchedGameConfigIsCachedForAStartWhileTheServerIsDown() {
      EngineHost.reset();
      // The lambda returns 0 only because withConfigServer needs a result.
      withConfigServer(url => {
        // As the Loader starts it, with the production URLs and the FKRs game config's version.
        Either<LORVARELConfigFetcher.Failure, ConfigJsonWithURLAndCfgVer> start() => await(ObroViaLoader.startFetchConfigsImmediate(
          new CfgVer("fkrs-4"), FKRsGameConfig.subversion, Option<DeviceGeocodingResult>.None, _ => LONG, Log.@default
        ).future);
        // The first start fetches from the server, which also fills the cache used at 654.
        var json = start().rightValue.get.jsonWithUrl.json;
        // The Loader reads it with both parsers.
        var cfg = Config.parseJson(json).rightValue.get;
        Assert.True(cfg.eitherAs(GameConfigCommon.parser).rightValue.get.general.startScreenMoreGamesEnabled);
        var fkrs = cfg.eitherAs(FKRsGameConfig.parser).rightValue.get;
        Assert.True(fkrs.miniGames.isSome && fkrs.carCustomization.isSome && fkrs.levelSettings.isSome);

        // With the server stopped, the next start must return the cached JSON unchanged.
        ConfigServer.stop(url);
        Assert.Equal(json, start().rightValue.get.jsonWithUrl.json);
        return 0;
      });
    }

    /// <summary>
    /// Reports nothing, so only the configs themselves are tested.
    /// </summary>
    class NoAnalytics : LORVARELAnalytics {
      public LORVARELAnalyticsReport report(IAnalyticsEvent data) => new LORVARELAnalyticsReport(null);
    }

    [Fact]
    public void theObroViaAndCrossPromotionConfigsThatShipWithTheGameAreFetchedAndRead() {
      EngineHost.reset();
      withConfigServer(_ => {
        var analytics = new NoAnalytics();
        var obroVia = ObroViaLoader.lorvarelConfig(
          Option<DeviceGeocodingResult>.None, Option<Age>.None, LONG, analytics, Log.@default
        );
        // Both fetches are started before either is awaited, so they run at the same time.
        var xpromo = ObroViaLoader.xpromoConfig(analytics, Log.@default);
        var cfg = await(obroVia.future);
        Assert.True(cfg.clientAndConfigSubversionsMatch);
        Assert.True(cfg.interstitials.isSome && cfg.rewarded.isSome && cfg.banner.isSome);
        Assert.NotEmpty(cfg.links.rate);
        // The shipped cross-promotion config must list at least two apps.
        Assert.True(await(xpromo.future).apps.Length >= 2);
        return 0;
      });
    }
  }
}
