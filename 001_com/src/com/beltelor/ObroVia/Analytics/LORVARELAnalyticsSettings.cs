using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Analytics settings that the fetched config changes while the game runs. Until a config comes,
  /// the GA whitelist is empty, so no named event goes to GA.
  /// </summary>
  public class LORVARELAnalyticsSettings {
    public static readonly LORVARELAnalyticsSettings instance = new LORVARELAnalyticsSettings();

    public readonly IRxRef<ImmutableHashSet<string>> gaWhitelist = RxRef.a(ImmutableHashSet<string>.Empty);

    LORVARELAnalyticsSettings() { }

    public override string ToString() => $"{nameof(LORVARELAnalyticsSettings)}(gaWhitelist: {gaWhitelist.value.Count} events)";
  }

  /// <summary>The services LORVARELAnalyticsStack reports to; None leaves a service out.</summary>
  public class LORVARELAnalyticsDependencies {
    public readonly Option<GoogleAnalytics.IGAClient> gaClient;
    public readonly LORVARELAnalyticsSettings settings;
    public readonly Option<firebase.analytics.IFirebaseAnalytics> firebaseAnalytics;
    public readonly Option<FlurryAnalytics.com.flurry.android.IFlurryAgent> flurry;
    public readonly Option<CrunchyParams> crunchy;

    public LORVARELAnalyticsDependencies(
      Option<GoogleAnalytics.IGAClient> gaClient, LORVARELAnalyticsSettings settings,
      Option<firebase.analytics.IFirebaseAnalytics> firebaseAnalytics,
      Option<FlurryAnalytics.com.flurry.android.IFlurryAgent> flurry, Option<CrunchyParams> crunchy
    ) {
      this.gaClient = gaClient;
      this.settings = settings;
      this.firebaseAnalytics = firebaseAnalytics;
      this.flurry = flurry;
      this.crunchy = crunchy;
    }
  }
}
