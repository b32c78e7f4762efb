using System;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.GoogleAnalytics.Implementations;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Android;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.FacebookCore;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia {
  /// <summary>Who this player is to analytics, and how the game's analytics stack is put together.</summary>
  public static class ObroViaAnalytics {
    /// <summary>How often a keep-alive goes out while no other event is reported.</summary>
    public static readonly Duration DEFAULT_KEEP_ALIVE = Duration.fromSeconds(60);

    /// <summary>Where Crunchy events go unless the build names its own collector.</summary>
    public static readonly Url DEFAULT_CRUNCHY_URL = new Url("http://crunchy.gamestudio.example/");

    const int SEGMENT_NOT_SET = -1;

    /// <summary>This install's analytics id, made on the first start and kept from then on.</summary>
    public static readonly PrefVal<string> clientId = createClientId();

    /// <summary>
    /// A number in [0, int.MaxValue) drawn on the first start and kept, which splits players
    /// into stable groups (for example below or above half of the range).
    /// </summary>
    public static readonly PrefVal<int> segment = createSegment();

    /// <summary>The device's advertising id; None off Android.</summary>
    public static Option<AndroidAdvertisingIdClientInfo> androidAdvertisingIdClientInfo =>
      AndroidAdvertisingIdClientInfo.read();

    static PrefVal<string> createClientId() {
      var pref = PrefVal.player.str("ObroViaAnalytics_clientId", "");
      if (pref.value == "") pref.value = Guid.NewGuid().ToString();
      return pref;
    }

    static PrefVal<int> createSegment() {
      var pref = PrefVal.player.integer("ObroViaAnalytics_segment", SEGMENT_NOT_SET);
      if (pref.value < 0) pref.value = new Random().Next(0, int.MaxValue);
      return pref;
    }

    public static CrunchyParams crunchy(
      Option<DeviceGeocodingResult> deviceGeocoding, Future<Option<string>> experimentName,
      Fn<CurrentScreenInfo> getCurrentScreenInfo
    ) => new CrunchyParams(
      CrunchyVersion.default_,
      GeneratedBuildInfo.customCrunchyUrl.getOrElse(DEFAULT_CRUNCHY_URL),
      GeneratedBuildInfo.productShortName,
      clientId.value,
      deviceGeocoding.map(g => g.result.countryCode),
      GeneratedBuildInfo.gameVariantName,
      experimentName,
      getCurrentScreenInfo
    );

    /// <summary>
    /// Crunchy always gets the events. Firebase and Facebook get them only when the player allows
    /// analytics data collection at the time the stack is made. Google Analytics gets them through
    /// the GA whitelist, one client a tracking id of the build; no GA sender is in this code, so
    /// each is the no-op one. Flurry gets them only when its part is in the build.
    /// </summary>
    public static LORVARELAnalytics stack(
      Option<DeviceGeocodingResult> deviceGeocoding, Future<Option<string>> experimentName,
      LORVARELAnalyticsSettings settings, ILog log, Fn<CurrentScreenInfo> getCurrentScreenInfo,
      Option<FacebokAnalytics> facebook, IRxVal<bool> analyticsDataCollectionAllowed
    ) {
      var allowed = analyticsDataCollectionAllowed.value;
      var deps = new LORVARELAnalyticsDependencies(
        gaClient: LORVARELSettings.analytics.map(ga => (IGAClient) new TLPAnalyticsGAClient(new MultiGAClient(
          ga.trackingIds.Select(_ => (IGAClient) GAClientNoOpImpl.instance).ToArray()
        ))),
        settings: settings,
        firebaseAnalytics: allowed ? F.some(FirebaseAnalytics.instance) : Option<IFirebaseAnalytics>.None,
        flurry: allowed && AppPartCodeGenerated.FlurryAnalytics.isSome
          ? F.some(NoOpFlurryAgent.instance) : Option<IFlurryAgent>.None,
        crunchy: F.some(crunchy(deviceGeocoding, experimentName, getCurrentScreenInfo))
      );
      if (log.isDebug()) log.debug($"{nameof(ObroViaAnalytics)}: analytics data collection allowed = {allowed}");
      return new LORVARELAnalyticsStack(
        deps, log, F.some(DEFAULT_KEEP_ALIVE), allowed ? facebook : Option<FacebokAnalytics>.None
      );
    }
  }
}
