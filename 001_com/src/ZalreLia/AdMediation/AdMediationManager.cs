using System;
using System.Collections.Generic;
using ZalreLia.Utilities;
using UnityEngine;

namespace ZalreLia.AdMediation {
  /// <summary>The kinds of ads the mediation shows.</summary>
  public enum AdType { Rewarded, Interstitial }

  /// <summary>The ad networks the mediation can drive. Pokkat is another spelling of Pokkt.</summary>
  public enum AdSdk { IronSource, Pokkt, Zapr, Pokkat = Pokkt }

  /// <summary>How a show request ended, as handed to the game's callback.</summary>
  public class AdRequestInfo {
    public readonly bool IsRequestFailed;
    public readonly string RewardName;
    public readonly int RewardAmount;

    public AdRequestInfo(bool isRequestFailed, string rewardName, int rewardAmount) {
      IsRequestFailed = isRequestFailed;
      RewardName = rewardName;
      RewardAmount = rewardAmount;
    }

    public override string ToString() =>
      $"{nameof(AdRequestInfo)}({nameof(IsRequestFailed)}: {IsRequestFailed}, {nameof(RewardName)}: {RewardName}, " +
      $"{nameof(RewardAmount)}: {RewardAmount})";
  }

  /// <summary>
  /// One ad network under the mediation. It registers itself with AdMediationManager.RegisterAdSDK
  /// and reports back through OnAdRequestSuccess, OnAdRequestFailed and OnAdAvailabilityChange.
  /// </summary>
  public abstract class RGAdSDK : MonoBehaviour {
    /// <summary>The network's object lives for the whole run.</summary>
    protected void Awake() {
      DontDestroyOnLoad(gameObject);
    }

    protected abstract bool IsInterstitialAvailable(string placement);
    protected abstract bool IsRewardVideoAvailable(string placement);
    protected abstract void PreloadInterstitialAds(string placement);
    protected abstract void PreloadVideoAd(string placement);
    protected abstract void ShowInterstitialAds(string placement);
    protected abstract void ShowVideoAd(string placement);

    internal bool interstitialAvailable(string placement) => IsInterstitialAvailable(placement);
    internal bool rewardVideoAvailable(string placement) => IsRewardVideoAvailable(placement);
    internal void preloadInterstitial(string placement) => PreloadInterstitialAds(placement);
    internal void preloadVideo(string placement) => PreloadVideoAd(placement);
    internal void showInterstitial(string placement) => ShowInterstitialAds(placement);
    internal void showVideo(string placement) => ShowVideoAd(placement);
  }

  /// <summary>
  /// Picks which registered network shows an ad: the first one, in registration order, that has
  /// one ready. The game's subclass starts the networks in InitializeAdSdks.
  /// </summary>
  public class AdMediationManager {
    static AdMediationManager instance;
    static readonly Dictionary<AdSdk, RGAdSDK> sdks = new Dictionary<AdSdk, RGAdSDK>();
    static readonly List<RGAdSDK> sdkOrder = new List<RGAdSDK>();
    static Action<AdRequestInfo> pendingVideoCallback;

    /// <summary>Networks tell here when an ad type becomes ready or stops being ready.</summary>
    public static Action<AdType, bool> OnAdAvailabilityChange;

    /// <summary>The first manager given wins; later calls are ignored.</summary>
    public static void InitializeAdMediation(AdMediationManager manager) {
      if (instance != null) return;
      instance = manager;
      manager.InitializeAdSdks();
    }

    protected virtual void InitializeAdSdks() { }

    /// <summary>A network is on when the game's config gives it an app key.</summary>
    protected bool IsSDkEnabled(AdSdk sdk) {
      switch (sdk) {
        case AdSdk.IronSource: return GetSDKKey("ironsourceAndroidKey", "") != "";
        case AdSdk.Pokkt: return GetSDKKey("pokktAndroidKey", "") != "";
        case AdSdk.Zapr:
          return GetSDKKey("ZaprInterstitialAndroidKey", "") != "" || GetSDKKey("ZaprRVideoAndroidKey", "") != "";
        default: return false;
      }
    }

    public static void RegisterAdSDK(AdSdk sdk, RGAdSDK adSdk) {
      if (sdks.TryGetValue(sdk, out var old)) sdkOrder.Remove(old);
      sdks[sdk] = adSdk;
      sdkOrder.Add(adSdk);
      ZalreLiaLogs.Log($"AdMediationManager.RegisterAdSDK()->>{sdk}");
    }

    /// <summary>The config value under key, or defaultValue when the config has none.</summary>
    public static string GetSDKKey(string key, string defaultValue) {
      var value = PluginsManager.GetVariableValue(key);
      return string.IsNullOrEmpty(value) ? defaultValue : value;
    }

    /// <summary>
    /// The config can switch an ad type off with "RewardedAdsEnabled" or "InterstitialAdsEnabled"
    /// set to "false"; an ad type is on otherwise.
    /// </summary>
    public static bool CheckAdMonetizationConditions(AdType type) =>
      !string.Equals(PluginsManager.GetVariableValue($"{type}AdsEnabled"), "false", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Shows a rewarded video; callback gets the outcome once the network reports it, or a failure
    /// at once when no network has a video ready.
    /// </summary>
    public static void ShowVideoAd(string placement, Action<AdRequestInfo> callback) {
      foreach (var sdk in sdkOrder) {
        if (!sdk.rewardVideoAvailable(placement)) continue;
        pendingVideoCallback = callback;
        sdk.showVideo(placement);
        return;
      }
      ZalreLiaLogs.Log($"AdMediationManager.ShowVideoAd()->>No video ready for {placement}");
      foreach (var sdk in sdkOrder) sdk.preloadVideo(placement);
      callback?.Invoke(new AdRequestInfo(true, "", 0));
    }

    public static void ShowInterstitialAd(string placement) {
      foreach (var sdk in sdkOrder) {
        if (!sdk.interstitialAvailable(placement)) continue;
        sdk.showInterstitial(placement);
        return;
      }
      ZalreLiaLogs.Log($"AdMediationManager.ShowInterstitialAd()->>No interstitial ready for {placement}");
      foreach (var sdk in sdkOrder) sdk.preloadInterstitial(placement);
    }

    public static void OnAdRequestSuccess() => OnAdRequestSuccess("", 0, false);

    /// <summary>The ad that is showing ended well; a waiting rewarded callback gets the reward.</summary>
    public static void OnAdRequestSuccess(string rewardName, int rewardAmount, bool rewardFromServer) {
      ZalreLiaLogs.Log($"AdMediationManager.OnAdRequestSuccess()->>{rewardName} x{rewardAmount}, server: {rewardFromServer}");
      completeVideo(new AdRequestInfo(false, rewardName, rewardAmount));
    }

    public static void OnAdRequestFailed() {
      ZalreLiaLogs.Log("AdMediationManager.OnAdRequestFailed()");
      completeVideo(new AdRequestInfo(true, "", 0));
    }

    static void completeVideo(AdRequestInfo info) {
      var callback = pendingVideoCallback;
      pendingVideoCallback = null;
      callback?.Invoke(info);
    }
  }
}
