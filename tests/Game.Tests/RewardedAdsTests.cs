using System.Collections.Generic;
using System.Linq;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Xunit;
using ZalreLia.GameBalancing;

namespace Game.Tests {
  public class RewardedAdsTests {
    class Reported : LORVARELAnalytics {
      public readonly List<IAnalyticsEvent> events = new List<IAnalyticsEvent>();
      public LORVARELAnalyticsReport report(IAnalyticsEvent data) { events.Add(data); return new LORVARELAnalyticsReport(null); }
    }

    [Fact]
    public void aRewardedAdIsAvailableOnlyWithFillAndIsShownUpToTheDailyCap() {
      EngineHost.reset();
      // The game's balancing variables: the IronSource key turns the network on; one video a day here.
      EngineHost.registerResource(GameBalancingPlugin.RESOURCE_PATH,
        new TextAsset("{\"ironsourceAndroidKey\": \"test-key\", \"level_end_Cap\": \"1\"}"));
      var analytics = new Reported();
      var api = WelvinorAPI.instance;
      api.configs.fetch();
      var mediation = api.mediation(RxRef.a(OperationMode.AllAds), analytics);
      EngineHost.runFrames(3);
      // As AdsInitPart joins it.
      var rewarded = new WelvinorRewarded(mediation, new WelvinorRewardedLimits(p => api.configs.parseUInt($"{p.value}_Cap").rightValue));
      var placement = new RewardedPlacement("level_end");
      var available = rewarded.rewardedAdAvailable(placement);
      Assert.Equal(AdAvailability.NotAvailable, available.value);

      IronSource.setFill(true, "coins", 10);
      EngineHost.runFrames(1);
      Assert.Equal(AdAvailability.Available, available.value);
      var shown = rewarded.showRewarded("level_end_screen", placement).get;
      EngineHost.runFrames(3);
      Assert.True(shown.videoWatched.value.get);
      Assert.Single(analytics.events.OfType<AE_Ralletec_WatchAd>());
      Assert.Equal(AdAvailability.LimitReached, available.value);
      Assert.True(rewarded.showRewarded("level_end_screen", placement).isNone);
    }
  }
}
