/*
 * Two tests of the GA path. The first puts a recording stage behind LORVARELAnalyticsWhitelist,
 * reading the shared settings' gaWhitelist, and changes that value between reports. The second
 * points UNITY_URL_BASE at a ConfigServer serving the shipped configs, builds the analytics stack,
 * the config fetch and ObroVia, and waits for the config to fill the whitelist. Both write to the
 * singleton settings, so each restores the earlier whitelist in finally, or later tests would see
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Threading;
using Assets.Code.Init;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.FacebookCore;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class AnalyticsWhitelistTests {
    /// <summary>
    /// Keeps every event that gets past the whitelist, in order, so the test can compare exactly
    /// what passed.
    /// </summary>
    class Sent : LORVARELAnalyticsPipelineStage<IConvertableToGA, Unit> {
      public readonly List<IConvertableToGA> events = new List<IConvertableToGA>();
      public Unit report(IConvertableToGA data) { events.Add(data); return F.unit; }
    }

    [Fact]
    public void namedEventsGoToGAOnlyOnceTheConfigWhitelistsThem() {
      // As LORVARELAnalyticsStack builds it: the GA stage behind the settings' whitelist.
      var settings = LORVARELAnalyticsSettings.instance;
      var sent = new Sent();
      var ga = new LORVARELAnalyticsWhitelist<IConvertableToGA, Unit>(sent, settings.gaWhitelist, Log.d);
      var unlocked = new AE_CarUnlockedByUser(true, Option<com.beltelor.TLPLib.Data.Duration>.None, 100, AE_UnlockedByUser.Method.Coins, "car");
      var gate = new AE_ParentalGate(true);
      var keepAlive = AE_GASessionKeepAlive.instance;
      // Saved because LORVARELAnalyticsSettings.instance is shared across the whole test run.
      var before = settings.gaWhitelist.value;
      try {
        // Until a config comes the whitelist is empty: named events are dropped, unnamed ones pass.
        Assert.True(ga.report(unlocked).isNone);
        Assert.True(ga.report(keepAlive).isSome);
        // unlocked was stopped before Sent, so only keepAlive was recorded.
        Assert.Equal(new IConvertableToGA[] { keepAlive }, sent.events);

        // The config's whitelist is read on each event.
        settings.gaWhitelist.value = ImmutableHashSet.Create("car_unlocked_by_user");
        Assert.True(ga.report(unlocked).isSome);
        // The set now holds only "car_unlocked_by_user", so the parental gate event is dropped
        // even though a whitelist exists.
        Assert.True(ga.report(gate).isNone);
        Assert.Equal(new IConvertableToGA[] { keepAlive, unlocked }, sent.events);
      }
      finally { settings.gaWhitelist.value = before; }
    }

    /// <summary>
    /// The future is completed by engine frames, so the loop runs one frame and sleeps 1 ms until
    /// there is a value or 30 seconds have passed.
    /// </summary>
    static A await<A>(Future<A> f) {
      var until = DateTime.Now.AddSeconds(30);
      while (f.value.isNone && DateTime.Now < until) { EngineHost.frame(); Thread.Sleep(1); }
      return f.value.get;
    }

    // As the loader joins them: the game's analytics stack, the ObroVia config it asks for, and
    // ObroVia given both, with the stand-in of the maker's servers answering.
    [Fact]
    public void eventsReachCrunchyAndTheObroViaConfigGivesTheGAWhitelist() {
      // Clears engine state left by earlier tests, so their objects and frame callbacks do not run
      // here.
      EngineHost.reset();
      var oldBase = Environment.GetEnvironmentVariable("UNITY_URL_BASE");
      var url = ConfigServer.start(Path.Combine(AppContext.BaseDirectory, "configs"));
      Environment.SetEnvironmentVariable("UNITY_URL_BASE", url);
      var settings = LORVARELAnalyticsSettings.instance;
      var before = settings.gaWhitelist.value;
      try {
        var analytics = ObroViaAnalytics.stack(
          Option<DeviceGeocodingResult>.None, Future.successful(Option<string>.None), settings, Log.@default,
          () => new CurrentScreenInfo("Start", Option<string>.None), Option<FacebokAnalytics>.None, RxVal.cached(true)
        );
        var config = ObroViaLoader.lorvarelConfig(
          Option<DeviceGeocodingResult>.None, Option<Age>.None, Duration.fromSeconds(100000), analytics, Log.@default
        );
        // Only its construction is needed: it is given the config future and the settings, and the
        // assert after the await expects the settings' whitelist to hold the config's four names.
        new ObroVia(false, config.future, analytics, settings);
        await(config.future);
        Assert.Equal(ImmutableHashSet.Create("level_started", "level_finished", "car_selected", "world_selected"), settings.gaWhitelist.value);
        // crunchyResult.strict is itself a future, so it is awaited in the same way and must yield
        // true.
        Assert.True(await(analytics.report(new AE_LinkClicked("http://studio.example/")).crunchyResult.strict));
      }
      finally {
        settings.gaWhitelist.value = before;
        ConfigServer.stop(url);
        Environment.SetEnvironmentVariable("UNITY_URL_BASE", oldBase);
      }
    }
  }
}
