// Stand-in for the Pokkt ad SDK: configuration, caching and showing of video and interstitial
// ads. There is no fill: caching answers with the caching failed event and showing with the
// failed to show event.
using System;
using Pokkt.Extensions;
using Pokkt.Models;

namespace Pokkt {
  /// <summary>
  /// Nothing is fetched or shown, unlike the Pokkt SDK: caching always raises AdCachingFailedEvent,
  /// showing always raises AdFailedToShowEvent, IsAdCached is always false, the other events never
  /// fire, and SetPokktConfig ignores extension and isThirdPartyMediation.
  /// </summary>
  public static class PokktAds {
    static string appId, securityKey;
    static PokktAdViewConfig adViewConfig;

    public static readonly AdType Interstitial = new AdType();
    public static readonly VideoAdType VideoAd = new VideoAdType();

    public static void SetPokktConfig(
      string appId, string securityKey, PokktExtension extension, bool isThirdPartyMediation
    ) {
      PokktAds.appId = appId;
      PokktAds.securityKey = securityKey;
    }

    public static void SetAdViewConfig(PokktAdViewConfig config) { adViewConfig = config; }

    public static class Debugging {
      static bool shouldDebug;
      public static void ShouldDebug(bool value) { shouldDebug = value; }
    }

    public class AdType {
      public event Action<string, bool, float> AdCachingCompletedEvent;
      public event Action<string, bool, string> AdCachingFailedEvent;
      public event Action<string, bool> AdDisplayedEvent;
      public event Action<string, bool, string> AdFailedToShowEvent;
      public event Action<string, bool> AdSkippedEvent;
      public event Action<string, bool> AdCompletedEvent;
      public event Action<string, bool> AdClosedEvent;
      public event Action<string, float> AdGratifiedEvent;

      public void CacheRewarded(string screenName) { cache(screenName, true); }
      public void CacheNonRewarded(string screenName) { cache(screenName, false); }
      public void ShowNonRewarded(string screenName) { show(screenName, false); }

      public bool IsAdCached(string screenName, bool isRewarded) => false;

      void cache(string screenName, bool isRewarded) =>
        AdCachingFailedEvent?.Invoke(screenName, isRewarded, "No fill");

      protected void show(string screenName, bool isRewarded) =>
        AdFailedToShowEvent?.Invoke(screenName, isRewarded, "No ad is cached for " + screenName);
    }

    public class VideoAdType : AdType {
      public void ShowRewarded(string screenName) { show(screenName, true); }
    }
  }
}
