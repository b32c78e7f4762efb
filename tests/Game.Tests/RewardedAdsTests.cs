using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalreLia.GameBalancing;

namespace Game.Tests {
  public class RewardedAdsTests {
    class Reported : LORVARELAnalytics {
      public readonly List<IAnalyticsEvent> events = new List<IAnalyticsEvent>();
      public LORVARELAnalyticsReport report(IAnalyticsEvent data) { events.Add(data); return new LORVARELAnalyticsReport(null); }
    }

    // The plugins' entry point makes its mediation once and keeps the first analytics it is given;
    // the game's own (WelvinorAPI.instance) may have been made by a start in another test.
    static readonly Reported analytics = new Reported();
    static readonly RealWelvinorAPI api = new RealWelvinorAPI();

    // The game's balancing variables: the IronSource key turns the network on; one video a day at
    // the level end. They are read again, as another test may have read the game's.
    static void variables() {
      EngineHost.registerResource(GameBalancingPlugin.RESOURCE_PATH,
        new TextAsset("{\"ironsourceAndroidKey\": \"test-key\", \"level_end_Cap\": \"1\"}"));
      GameBalancingPlugin.Initialize("", true, null, false);
    }

    [Fact]
    public void aRewardedAdIsAvailableOnlyWithFillAndIsShownUpToTheDailyCap() {
      EngineHost.reset();
      variables();
      analytics.events.Clear();
      IronSource.setFill(false);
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
      // Past the cap no ad is shown at all.
      EngineHost.runFrames(3);
      Assert.Single(analytics.events.OfType<AE_Ralletec_WatchAd>());
    }

    static A add<A>(string name, GameObject parent, object backing = null, string field = null) where A : Component {
      var go = new GameObject(name);
      go.transform.SetParent(parent.transform, false);
      var c = go.AddComponent<A>();
      backing?.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(backing, c);
      return c;
    }

    // The ads part as the main controller builds it from the loader's Welvinor mediation, and the
    // revive popup of a level that uses its rewarded ads.
    [Fact]
    public void theRevivePopupIsOfferedOnlyWithAFilledAdAndWatchingItRevives() {
      EngineHost.reset();
      variables();
      IronSource.setFill(false);
      var general = new GeneralGameSettings(
        false, ImmutableHashSet<ScreensEnum>.Empty, new Dictionary<ScreensEnum, ShowOfferwallScreenOpts>(), false, false
      );
      var adsPart = new AdsInitPart(new AdsInitPartArgs(
        null, new AdsSubsystem(api.mediation(RxRef.a(OperationMode.AllAds), analytics)), analytics,
        new GameConfigCommon(default, default, general, default, 60, default, false, false, false, F.none_, F.none_),
        RxVal.cached(false), F.none_, api
      ), ImmutableHashSet<ScreensEnum>.Empty);
      adsPart.init();

      var root = new GameObject("RevivePopup");
      var binding = root.AddComponent<RevivePopupBinding>();
      var watch = add<UIClickForwarder>("Watch", root, binding, "watchAdButton");
      add<UIClickForwarder>("Decline", root, binding, "declineButton");
      add<UIClickForwarder>("Close", root, binding, "closeButton");
      add<Transform>("Popup", root, binding, "popupTransform");
      add<Image>("Tint", root, binding, "tint");
      var popup = new RevivePopupBinding.Init(binding, adsPart.rewardedAds);
      EngineHost.runFrames(3);

      // No fill: no revive is offered.
      Assert.True(popup.showPopup().isNone);

      IronSource.setFill(true, "revive", 1);
      EngineHost.runFrames(1);
      var revived = popup.showPopup().get;
      EngineHost.runFrames(1);
      watch.OnPointerClick(null);
      EngineHost.runFrames(3);
      Assert.True(revived.value.get);
      IronSource.setFill(false);
    }
  }
}
