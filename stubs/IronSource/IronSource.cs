// Stand-in for the ironSource ad SDK: its agent, which loads and shows interstitials, rewarded
// videos and banners. There is no fill: no interstitial becomes ready, no rewarded video becomes
// available and showing answers with the show failed events, unless a test gives it ads with
// setFill. No banner is ever loaded.
public class IronSource {
  public static readonly IronSource Agent = new IronSource();

  bool hasFill, initialized, interstitialReady, rewardedAvailable;
  string rewardName = "";
  int rewardAmount;
  string appKey, userId;
  bool trackNetworkState = true;

  /// <summary>
  /// Test hook: with fill, interstitials load, rewarded videos are available once the agent is
  /// initialized, and a shown rewarded video grants rewardAmount of rewardName.
  /// </summary>
  public static void setFill(bool hasFill, string rewardName = "", int rewardAmount = 0) {
    Agent.hasFill = hasFill;
    Agent.rewardName = rewardName;
    Agent.rewardAmount = rewardAmount;
    if (!hasFill) Agent.interstitialReady = false;
    Agent.updateRewardedAvailability();
  }

  /// <summary>There is no advertising id on this machine, so it is empty, as the SDK gives it then.</summary>
  public string getAdvertiserId() => "";

  public void setUserId(string userId) { this.userId = userId; }
  public void shouldTrackNetworkState(bool track) { trackNetworkState = track; }
  public void validateIntegration() {}
  public void onApplicationPause(bool isPaused) {}

  public void init(string appKey) {
    this.appKey = appKey;
    initialized = true;
    updateRewardedAvailability();
  }

  void updateRewardedAvailability() {
    var available = initialized && hasFill;
    if (available == rewardedAvailable) return;
    rewardedAvailable = available;
    IronSourceEvents.rewardedVideoAvailabilityChanged(available);
  }

  public void loadInterstitial() {
    if (!initialized || !hasFill || interstitialReady) return;
    interstitialReady = true;
    IronSourceEvents.interstitialAdReady();
  }

  public bool isInterstitialReady() => interstitialReady;
  public bool isInterstitialPlacementCapped(string placement) => false;
  public bool isRewardedVideoAvailable() => rewardedAvailable;
  public bool isRewardedVideoPlacementCapped(string placement) => false;

  public void showInterstitial(string placement) {
    if (!interstitialReady) {
      IronSourceEvents.interstitialAdShowFailed(new IronSourceError(509, "No ads to show"));
      return;
    }
    interstitialReady = false;
    IronSourceEvents.interstitialAdShown();
  }

  public void showRewardedVideo(string placement) {
    if (!rewardedAvailable) {
      IronSourceEvents.rewardedVideoAdShowFailed(new IronSourceError(509, "No ads to show"));
      return;
    }
    IronSourceEvents.rewardedVideoAdShown(new IronSourcePlacement(placement, rewardName, rewardAmount));
  }

  public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position, string placement) {}
  public void displayBanner() {}
  public void hideBanner() {}
  public void destroyBanner() {}
}

public class IronSourceConfig {
  public static readonly IronSourceConfig Instance = new IronSourceConfig();

  bool clientSideCallbacks;

  public void setClientSideCallbacks(bool status) { clientSideCallbacks = status; }
}

public class IronSourceError {
  readonly int code;
  readonly string description;

  public IronSourceError(int code, string description) {
    this.code = code;
    this.description = description;
  }

  public override string ToString() => code + " : " + description;
}

public class IronSourcePlacement {
  readonly string placementName, rewardName;
  readonly int rewardAmount;

  public IronSourcePlacement(string placementName, string rewardName, int rewardAmount) {
    this.placementName = placementName;
    this.rewardName = rewardName;
    this.rewardAmount = rewardAmount;
  }

  public string getRewardName() => rewardName;
  public int getRewardAmount() => rewardAmount;

  public override string ToString() =>
    placementName + " : " + rewardName + " : " + rewardAmount;
}

public class IronSourceBannerSize {
  public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize("BANNER");

  readonly string description;

  IronSourceBannerSize(string description) { this.description = description; }
}

/// <summary>Where a banner sits; no caller names a position.</summary>
public enum IronSourceBannerPosition {}
