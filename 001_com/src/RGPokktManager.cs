/**
 * Handles all Pokkt Mediation Function, Used To Interact With Pokkt AdNetwork
 * Initializes Pokkt SDK
 * Provides Callback Events to listen for different Ad response
 */
using System;
using Pokkt;
using Pokkt.Models;
using Pokkt.Extensions;
using ZalreLia.AdMediation;
using ZalreLia.Utilities;

/// <summary>
/// Pokkt back end for AdMediationManager. Initialize creates the component, Awake registers it and
/// Start configures the SDK. One set of handlers serves both the VideoAd and Interstitial event
/// sources.
/// </summary>
public class RGPokktManager : RGAdSDK
{
	/// <summary>
	/// Log prefix; the trailing dot joins it to the method name that follows.
	/// </summary>
	private const string CLASS_NAME = "RGPokktManager.";

	/// <summary>
	/// Holds the first instance to reach Awake, which is the one registered with
	/// AdMediationManager.
	/// </summary>
	static RGPokktManager instance;

	/// <summary>
	/// Both keys are read in Start from AdMediationManager and passed to SetPokktConfig.
	/// </summary>
	private string pokktAndroidKey;
	private string pokktSecurityAndroidKey;

	private RGPokktManager() { }

	public static void Initialize()
	{
		// Creation needs both a null instance and showOnce still true. showOnce is cleared after
		// the first GameObject is made, so later calls create nothing even if instance were null
		// again.
		if (instance == null && showOnce)
		{
			UnityEngine.GameObject go = new UnityEngine.GameObject("RGPokktManager");
			go.AddComponent<RGPokktManager>();
			showOnce = false;
		}
	}
	void Awake()
	{
		// A later copy of this component skips registration and leaves instance unchanged.
		base.Awake();

		if (instance == null)
		{
			instance = this;
			AdMediationManager.RegisterAdSDK(AdSdk.Pokkt, instance);
		}

	}

	void Start()
	{
		pokktAndroidKey = AdMediationManager.GetSDKKey("pokktAndroidKey", "");
		pokktSecurityAndroidKey = AdMediationManager.GetSDKKey("pokktSecurityAndroidKey", "");
		PokktExtension extension = PokktExtensionProvider.GetExtension();
		// Configuration uses the two keys plus the extension from PokktExtensionProvider. It runs
		// in Start, after Awake has registered the instance.
		PokktAds.SetPokktConfig(pokktAndroidKey, pokktSecurityAndroidKey, extension, true);
		// SDK debugging is switched on only when ZalreLia debug logging is on.
		if (ZalreLiaLogs.isZalreLiaDebugOn)
			PokktAds.Debugging.ShouldDebug(true);
		// Both fields of the view config are set before it is applied through SetAdViewConfig.
		PokktAdViewConfig _adViewConfig = new PokktAdViewConfig();
		_adViewConfig.ShouldAllowSkip = false;  //for false , skip not available
		_adViewConfig.DefaultSkipTime = 0; //this value will be applicable if ShouldAllowSkip is true 
		PokktAds.SetAdViewConfig(_adViewConfig);
	}

	public void FetchIGAAssets()
	{
	}

	void OnEnable()
	{
		// Each handler is attached to the event of the same name on both VideoAd and Interstitial.
		// A single method such as OnAdClosed therefore handles both kinds of ad and tells them
		// apart by isRewarded, while OnAdGratified gets no such flag.
		PokktAds.VideoAd.AdCachingCompletedEvent += OnAdCached;
		PokktAds.VideoAd.AdCachingFailedEvent += OnAdCachingFailed;
		PokktAds.VideoAd.AdDisplayedEvent += OnAdDisplayed;
		PokktAds.VideoAd.AdFailedToShowEvent += OnAdFailedToShow;
		PokktAds.VideoAd.AdSkippedEvent += OnAdSkipped;
		PokktAds.VideoAd.AdCompletedEvent += OnAdCompleted;
		PokktAds.VideoAd.AdClosedEvent += OnAdClosed;
		PokktAds.VideoAd.AdGratifiedEvent += OnAdGratified;

		PokktAds.Interstitial.AdCachingCompletedEvent += OnAdCached;
		PokktAds.Interstitial.AdCachingFailedEvent += OnAdCachingFailed;
		PokktAds.Interstitial.AdDisplayedEvent += OnAdDisplayed;
		PokktAds.Interstitial.AdFailedToShowEvent += OnAdFailedToShow;
		PokktAds.Interstitial.AdSkippedEvent += OnAdSkipped;
		PokktAds.Interstitial.AdCompletedEvent += OnAdCompleted;
		PokktAds.Interstitial.AdClosedEvent += OnAdClosed;
		PokktAds.Interstitial.AdGratifiedEvent += OnAdGratified;
	}

	void IgaAssetsFailed(string obj)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "IgaAssetsFailed");
	}

	void IgaAssetsReady()
	{
		ZalreLiaLogs.Log(CLASS_NAME + "IgaAssetsReady");
	}

	void OnDisable()
	{
		// Must detach exactly the handlers that OnEnable attached on both sources, or the static
		// events keep references to this component.
		PokktAds.VideoAd.AdCachingCompletedEvent -= OnAdCached;
		PokktAds.VideoAd.AdCachingFailedEvent -= OnAdCachingFailed;
		PokktAds.VideoAd.AdDisplayedEvent -= OnAdDisplayed;
		PokktAds.VideoAd.AdFailedToShowEvent -= OnAdFailedToShow;
		PokktAds.VideoAd.AdSkippedEvent -= OnAdSkipped;
		PokktAds.VideoAd.AdCompletedEvent -= OnAdCompleted;
		PokktAds.VideoAd.AdClosedEvent -= OnAdClosed;
		PokktAds.VideoAd.AdGratifiedEvent -= OnAdGratified;

		//Interstitial Events
		PokktAds.Interstitial.AdCachingCompletedEvent -= OnAdCached;
		PokktAds.Interstitial.AdCachingFailedEvent -= OnAdCachingFailed;
		PokktAds.Interstitial.AdDisplayedEvent -= OnAdDisplayed;
		PokktAds.Interstitial.AdFailedToShowEvent -= OnAdFailedToShow;
		PokktAds.Interstitial.AdSkippedEvent -= OnAdSkipped;
		PokktAds.Interstitial.AdCompletedEvent -= OnAdCompleted;
		PokktAds.Interstitial.AdClosedEvent -= OnAdClosed;
		PokktAds.Interstitial.AdGratifiedEvent -= OnAdGratified;
	}

	/// <summary>
	/// Availability checker For Interstitial And Reward Video Ad
	/// </summary>
	/// <param name="screenName"></param>
	/// <param name="isRewarded"></param>
	/// <param name="isAvailable"></param>
	void OnAdAvailability(string screenName, bool isRewarded, bool isAvailable)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OnAdAvailability()->>Called, Value: " + "True");
		if (isRewarded)
		{
			if (AdMediationManager.OnAdAvailabilityChange != null)
				AdMediationManager.OnAdAvailabilityChange(AdType.Rewarded, true);
		}
		else
		{
			if (AdMediationManager.OnAdAvailabilityChange != null)
				AdMediationManager.OnAdAvailabilityChange(AdType.Interstitial, true);
		}
	}

	//Caching
	void OnAdCached(string screenName, bool isRewarded, float vc)
	{
		// Caching only logs. Availability is read later through IsAdCached rather than taken from
		// this event.
		ZalreLiaLogs.Log(CLASS_NAME + " " + (isRewarded ? "rewarded" : "non-rewarded") + " video ad is cached for " + screenName + ", associated vc is " + vc);
		ZalreLiaLogs.Log(CLASS_NAME + "OnAdCached()->>Called, Value: " + "True");
	}

	void OnAdCachingFailed(string screenName, bool isRewarded, string message)
	{
		// A caching failure is only logged and is not reported to AdMediationManager.
		ZalreLiaLogs.Log(CLASS_NAME + " " + (isRewarded ? "rewarded" : "non-rewarded") + " video ad failed to show for " + screenName + "! message: " + message);
	}

	void OnAdDisplayed(string screenName, bool isRewarded)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OnAdDisplayed()->>Called");
	}
	void OnAdFailedToShow(string screenName, bool isRewarded, string message)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OnAdFailedToShow()->>Called, Value: " + message.ToString());
		// A show failure from either source becomes a failed request.
		AdMediationManager.OnAdRequestFailed();
	}

	void OnAdCompleted(string screenName, bool isRewarded)
	{
		ZalreLiaLogs.Log(CLASS_NAME + " " + (isRewarded ? "rewarded" : "Interstitial") + " Ad is completed for " + screenName + "!");
	}

	void OnAdSkipped(string screenName, bool isRewarded)
	{
		ZalreLiaLogs.Log(CLASS_NAME + " " + (isRewarded ? "rewarded" : "Interstitial") + " video ad is skipped for " + screenName + "!");
	}

	void OnAdClosed(string screenName, bool isRewarded)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OnAdClosed()->>Called");
		// Closing an interstitial reports success with no reward name and an amount of 0, then
		// caches the next non-rewarded ad for the same screen. Closing a rewarded ad only
		// re-caches, because its reward is reported from OnAdGratified.
		if (!isRewarded)
		{
			AdMediationManager.OnAdRequestSuccess("", 0, false);
			PokktAds.Interstitial.CacheNonRewarded(screenName);
		}
		else
		{
			PokktAds.VideoAd.CacheRewarded(screenName);
		}
	}

	void OnAdGratified(string screenName, float reward)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OnAdGratified()->>Called, Placement: " + screenName.ToString() + " Reward:- " + (int)System.Math.Ceiling(reward));
		// The float reward is rounded up before the int cast, so 2.1 becomes 3 and 5.0 stays 5. It
		// is always reported under the name Gold.
		AdMediationManager.OnAdRequestSuccess("Gold", (int)System.Math.Ceiling(reward), false);
	}
	#region EXTENDING METHODS OF ADMEDIATION MANAGER FOR Pokkt AD NETWORK
	/// <summary>
	/// Interstitials the ads.
	/// </summary>
	/// <param name="placement">Placement.</param>
	protected override bool IsInterstitialAvailable(string placement)
	{
		ZalreLiaLogs.Log(CLASS_NAME + " IsInterstitialAvailable :- " + PokktAds.Interstitial.IsAdCached(placement, false));
		// Checking availability also requests caching when nothing is cached, and the result is
		// the cache state read after that request. The false argument selects the non-rewarded
		// cache, matching CacheNonRewarded.
		if (!PokktAds.Interstitial.IsAdCached(placement, false))
			PokktAds.Interstitial.CacheNonRewarded(placement);
		return (PokktAds.Interstitial.IsAdCached(placement, false));
	}
	/// <summary>
	/// Shows the video ad.
	/// </summary>
	/// <param name="placement">Placement.</param>
	protected override bool IsRewardVideoAvailable(string placement)
	{
		ZalreLiaLogs.Log(CLASS_NAME + " IsRewardVideoAvailable :- " + PokktAds.VideoAd.IsAdCached(placement, true));
		// Follows the same pattern on the VideoAd API, with true selecting the rewarded cache that
		// CacheRewarded fills.
		if (!PokktAds.VideoAd.IsAdCached(placement, true))
			PokktAds.VideoAd.CacheRewarded(placement);
		return (PokktAds.VideoAd.IsAdCached(placement, true));
	}

	protected override void PreloadInterstitialAds(string placement)
	{
		// Requests caching only when nothing is cached for this placement.
		if (PokktAds.Interstitial.IsAdCached(placement, false))
		{
			ZalreLiaLogs.Log(CLASS_NAME + "PreloadInterstitialAds()->> Interstitial Ad Available for placement:- " + placement);
		}
		else
		{
			ZalreLiaLogs.Log(CLASS_NAME + "PreloadInterstitialAds()->>No Interstitial Ad Available to Preload for placement :-" + placement);
			PokktAds.Interstitial.CacheNonRewarded(placement);
		}
	}

	protected override void PreloadVideoAd(string placement)
	{
		// Caches a rewarded ad when none is cached, and logs nothing when one already is.
		if (!PokktAds.VideoAd.IsAdCached(placement, true))
		{
			ZalreLiaLogs.Log(CLASS_NAME + "PreloadVideoAd()->>No Rewarded Ad Available to Preload");
			PokktAds.VideoAd.CacheRewarded(placement);
		}
	}

	/// <summary>
	/// Interstitials the ads.
	/// </summary>
	/// <param name="placement">Placement.</param>
	protected override void ShowInterstitialAds(string placement)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "ShowInterstitialAds()->>Called, Placement: " + placement);
		if (IsInterstitialAvailable(placement))
		{
			// The interstitial is shown through the Interstitial API as a non-rewarded ad, the same
			// API its availability was checked on.
			PokktAds.Interstitial.ShowNonRewarded(placement);
		}
		else
		{
			ZalreLiaLogs.Log(CLASS_NAME + "ShowInterstitialAds()->>No Interstitial Ad Available to display");
			// On a miss, the failure is reported and caching is requested for the same placement,
			// so a later call can find an ad.
			AdMediationManager.OnAdRequestFailed();
			PreloadInterstitialAds(placement);
		}
	}
	/// <summary>
	/// Shows the video ad.
	/// </summary>
	/// <param name="placement">Placement.</param>
	protected override void ShowVideoAd(string placement)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "ShowVideoAd()->>Called, Placement: " + placement);
		if (IsRewardVideoAvailable(placement))
		{
			PokktAds.VideoAd.ShowRewarded(placement);
		}
		else
		{
			ZalreLiaLogs.Log(CLASS_NAME + "ShowVideoAd()->>No Rewarded Ad Available to display");
			AdMediationManager.OnAdRequestFailed();
			// A rewarded miss likewise reports failure and then requests a rewarded cache for the
			// placement.
			PreloadVideoAd(placement);
		}
	}
	#endregion
	/// <summary>
	/// Read by Initialize; it starts true, and only Initialize sets it to false.
	/// </summary>
	private static bool showOnce = true;
}
