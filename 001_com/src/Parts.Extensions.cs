/*
 * Declares which optional app parts are present, one read-only static Option per part. A populated
 * Option turns the part on and carries whatever data that part needs, and None turns it off. Parts
 * with no data use Option<Unit>, so only presence matters. Each entry agrees with the matching
 * boolean switch in Parts, so the two must be edited together.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.ObroVia.data_monetization.genesys_mg;
using com.beltelor.ObroVia.data_monetization.inlocomedia;
using com.beltelor.ObroVia.data_monetization.one_audience;
using com.beltelor.ObroVia.data_monetization.skydeo;
using com.beltelor.ObroVia.data_monetization.twine;
using com.beltelor.ObroVia.FlurryAnalytics;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.ObroVia.utilities.packetzoom;
using com.beltelor.ObroVia.Vendor;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.ObroVia.BeltarixWithMopubMediation;

public static class AppPartCodeGenerated {
  /// <summary>
  /// new Option&lt;Unit&gt;(default(Unit)) is the populated form for a part without data;
  /// Option&lt;Unit&gt;.None would disable it.
  /// </summary>
  public static readonly Option<Unit> GooglePlayServices = new Option<Unit>(default(Unit));
  public static readonly Option<Unit> OGury = Option<Unit>.None;
  public static readonly Option<Unit> Rocq = Option<Unit>.None;
  public static readonly Option<FlurryAnalyticsBakedData> FlurryAnalytics = Option<FlurryAnalyticsBakedData>.None;
  public static readonly Option<OneAudienceBakedData> OneAudience = Option<OneAudienceBakedData>.None;
  public static readonly Option<SkydeoBakedData> Skydeo = Option<SkydeoBakedData>.None;
  public static readonly Option<PacketZoomBakedData> PacketZoom = Option<PacketZoomBakedData>.None;
  public static readonly Option<TwineBakedData> Twine = Option<TwineBakedData>.None;
  public static readonly Option<Unit> Beltarix = Option<Unit>.None;
  public static readonly Option<SentryBakedData> Sentry = Option<SentryBakedData>.None;
  public static readonly Option<SweetPricingBakedData> SweetPricing = Option<SweetPricingBakedData>.None;
  public static readonly Option<GenesysMgBakedData> GenesysMG = Option<GenesysMgBakedData>.None;
  public static readonly Option<Unit> IronSourceMediation = new Option<Unit>(default(Unit));
  public static readonly Option<InlocomediaDataMonetizationBakedData> InlocomediaDataMonetization = Option<InlocomediaDataMonetizationBakedData>.None;
  public static readonly Option<Unit> FacebookCore = Option<Unit>.None;
  /// <summary>
  /// This is the only enabled entry that carries data: both boolean arguments are true, and their
  /// meaning is defined by U3dGpsBridgeBakedData.
  /// </summary>
  public static readonly Option<U3dGpsBridgeBakedData> U3dGpsBridge = new Option<U3dGpsBridgeBakedData>(new U3dGpsBridgeBakedData(true, true));
  public static readonly Option<BeltarixWithMopubMediationBakedData> BeltarixWithMopubMediation = Option<BeltarixWithMopubMediationBakedData>.None;
}
