using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>Tells the ads code what happened to an ad that is on screen.</summary>
  public delegate void ReportAdEvents(AdEvent evt);

  /// <summary>Shows an interstitial that is ready, reporting its events to report.</summary>
  public delegate AdShowResult<Unit> ShowInterstitialFn(ReportAdEvents report);

  /// <summary>A network's own show call for an interstitial, without the availability check.</summary>
  public delegate void ShowInterstitialSimpleFn(ReportAdEvents report);

  /// <summary>Shows a rewarded ad that is ready; the future tells whether it was fully watched.</summary>
  public delegate AdShowResult<Future<bool>> ShowRewardedFn();

  /// <summary>A network's own show call for a rewarded ad, without the availability check.</summary>
  public delegate Future<bool> ShowRewardedSimpleFn();
}
