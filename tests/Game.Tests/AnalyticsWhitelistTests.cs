using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Init;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using Xunit;

namespace Game.Tests {
  public class AnalyticsWhitelistTests {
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
      var before = settings.gaWhitelist.value;
      try {
        // Until a config comes the whitelist is empty: named events are dropped, unnamed ones pass.
        Assert.True(ga.report(unlocked).isNone);
        Assert.True(ga.report(keepAlive).isSome);
        Assert.Equal(new IConvertableToGA[] { keepAlive }, sent.events);

        // The config's whitelist is read on each event.
        settings.gaWhitelist.value = ImmutableHashSet.Create("car_unlocked_by_user");
        Assert.True(ga.report(unlocked).isSome);
        Assert.True(ga.report(gate).isNone);
        Assert.Equal(new IConvertableToGA[] { keepAlive, unlocked }, sent.events);
      }
      finally { settings.gaWhitelist.value = before; }
    }
  }
}
