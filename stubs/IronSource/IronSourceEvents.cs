// Stand-in for the ironSource ad SDK: the component that hands the SDK's callbacks to the game
// as static events.
using System;
using System.Collections.Generic;

public class IronSourceEvents : UnityEngine.MonoBehaviour {
  public static event Action onRewardedVideoAdOpenedEvent;
  public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
  public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
  public static event Action onRewardedVideoAdClosedEvent;
  public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
  public static event Action onRewardedVideoAdStartedEvent;
  public static event Action onRewardedVideoAdEndedEvent;

  public static event Action onInterstitialAdOpenedEvent;
  public static event Action onInterstitialAdShowSucceededEvent;
  public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
  public static event Action onInterstitialAdClosedEvent;
  public static event Action onInterstitialAdReadyEvent;

  // There is no offerwall, so these are never raised.
  public static event Action onOfferwallClosedEvent;
  public static event Action onOfferwallOpenedEvent;
  public static event Action<IronSourceError> onOfferwallShowFailedEvent;
  public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
  public static event Action<IronSourceError> onGetOfferwallCreditsFailedEvent;
  public static event Action<bool> onOfferwallAvailableEvent;

  internal static void rewardedVideoAvailabilityChanged(bool available) =>
    onRewardedVideoAvailabilityChangedEvent?.Invoke(available);

  internal static void rewardedVideoAdShowFailed(IronSourceError error) =>
    onRewardedVideoAdShowFailedEvent?.Invoke(error);

  /// <summary>A rewarded video shown to its end: opened, played, rewarded and closed.</summary>
  internal static void rewardedVideoAdShown(IronSourcePlacement placement) {
    // Here all five events fire at once inside the show call; in the ironSource SDK they arrive
    // one by one from native callbacks as the video opens, plays and closes.
    onRewardedVideoAdOpenedEvent?.Invoke();
    onRewardedVideoAdStartedEvent?.Invoke();
    onRewardedVideoAdEndedEvent?.Invoke();
    onRewardedVideoAdRewardedEvent?.Invoke(placement);
    onRewardedVideoAdClosedEvent?.Invoke();
  }

  internal static void interstitialAdReady() => onInterstitialAdReadyEvent?.Invoke();

  internal static void interstitialAdShowFailed(IronSourceError error) =>
    onInterstitialAdShowFailedEvent?.Invoke(error);

  /// <summary>An interstitial shown and closed.</summary>
  internal static void interstitialAdShown() {
    // Likewise raised together at once, not later from the SDK.
    onInterstitialAdOpenedEvent?.Invoke();
    onInterstitialAdShowSucceededEvent?.Invoke();
    onInterstitialAdClosedEvent?.Invoke();
  }
}
