/*
 * Wraps the IronSource SDK as one RGAdSDK back end for AdMediationManager. Initialize builds a
 * GameObject that carries this manager and IronSourceEvents. Awake registers the first instance
 * with AdMediationManager, and Start configures and initializes the SDK and requests the first
 * interstitial. While the manager is enabled, it listens to the static callbacks on
 * IronSourceEvents and turns them into OnAdRequestSuccess, OnAdRequestFailed and
 * OnAdAvailabilityChange calls. The opened and closed callbacks flip the shared isPaused ref,
 * which Start wires to game sound and to RealTimeButPauseWhenAdIsShowing, while static banner
 * helpers call the SDK directly.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.ObroVia;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using ZalreLia.AdMediation;
using ZalreLia.Utilities;
using UnityEngine;

/// <summary>
///This Is a Manager Class to handle all Ad Stuff related to IronSource Ad Network.
///Apart From Main IronSource Callacbs, It contains OfferWalls and Banner Callbacks as well.
///To Invoke all the Ad Request Fuctions, We have to Subscribe OnAdCallback.OnAdCallbackHandler
///Functions With Respective Callbacks.
/// </summary>
public class RGIronSourceManager : RGAdSDK
{
	/// <summary>
	/// Prefix for the log lines this class writes; the trailing dot joins it to the method name
	/// that follows.
	/// </summary>
	private const string CLASS_NAME = "RGIronSourceManager.";

	/// <summary>
	/// Holds the first manager to reach Awake; Initialize creates a new GameObject only while this
	/// is still null.
	/// </summary>
	static RGIronSourceManager instance;

	/// <summary>
	/// True from the moment an interstitial or rewarded video opens until it closes. Start hands
	/// this ref to the sound and time-pausing subscribers, so setting value in the callbacks is
	/// what pauses the game during an ad.
	/// </summary>
	private readonly IRxRef<bool> isPaused = RxRef.a(false);

	/// <summary>
	/// Private so that code outside the class cannot construct the component; instances come from
	/// AddComponent in Initialize.
	/// </summary>
	private RGIronSourceManager() { }

	/// <summary>
	/// A call made after instance is set does nothing. Unity runs Awake during AddComponent on an
	/// active object, so instance is normally set by the time this returns. IronSourceEvents is
	/// added next to the manager on the same GameObject.
	/// </summary>
	public static void Initialize()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("IronSourceEvents");
			go.AddComponent<RGIronSourceManager>();
			go.AddComponent<IronSourceEvents>();
		}
	}

	void Awake()
	{
		// RGAdSDK's Awake runs before registration. A later copy of this component skips
		// registration and leaves instance unchanged.
		base.Awake();

		if (instance == null)
		{
			instance = this;
			AdMediationManager.RegisterAdSDK(AdSdk.IronSource, instance);
		}
	}

	void Start()
	{
		// The tracker built from this GameObject owns the two subscriptions below.
		IDisposableTracker gameObjectDispose = gameObject.asDisposableTracker();
		ObroVia.disableGameSound(gameObjectDispose, isPaused, Log.d);
		// Every change of isPaused is pushed to RealTimeButPauseWhenAdIsShowing, so that timer
		// stops while an ad is on screen and resumes when it closes.
		isPaused.subscribe(gameObjectDispose, _isPaused =>
		{
			RealTimeButPauseWhenAdIsShowing.instance.setPaused(_isPaused);
		});
		// The app key comes from AdMediationManager's key store, with an empty string as the
		// default.
		string ironsourceAppKey = AdMediationManager.GetSDKKey("ironsourceAndroidKey", "");
		// The advertiser ID read here becomes the IronSource user ID before init runs.
		string ironsourceID = IronSource.Agent.getAdvertiserId();
		ZalreLiaLogs.Log(CLASS_NAME + " Ironsource SDK Intitialization Start");
		IronSource.Agent.setUserId(ironsourceID);
		// Client-side callbacks make reward events come from the device rather than only from a
		// server. The SDK reads this setting at init, so it is set before.
		IronSourceConfig.Instance.setClientSideCallbacks(true);
		IronSource.Agent.init(ironsourceAppKey);
		// Network-state tracking is switched off after init.
		IronSource.Agent.shouldTrackNetworkState(false);

		// Integration validation runs only when ZalreLia debug logging is on.
		if (ZalreLiaLogs.isZalreLiaDebugOn)
			IronSource.Agent.validateIntegration();

		string adID = IronSource.Agent.getAdvertiserId();
		ZalreLiaLogs.Log(CLASS_NAME + "()->>Ironsource SDK AdvertiserId : " + adID);
		// The first interstitial load starts right after init. Later loads come from the close and
		// show-failure callbacks and from PreloadInterstitialAds.
		IronSource.Agent.loadInterstitial();

		ZalreLiaLogs.Log(CLASS_NAME + " Ironsource SDK Intitialization End");
	}

	/// <summary>
	/// Forwards Unity's pause and resume to the SDK. The parameter shadows the isPaused field, so
	/// this method does not touch the ad pause ref.
	/// </summary>
	void OnApplicationPause(bool isPaused)
	{
		IronSource.Agent.onApplicationPause(isPaused);
	}

	#region SUBSCRIBE AND UNSCRIBE TO IRON SOURCE EVENTS THROUGH DELEGATES.
	/// <summary>
	/// Subscribe to ad related events.
	/// </summary>
	void OnEnable()
	{
		// Handlers are attached to the static events on IronSourceEvents only while the component
		// is enabled. OnDisable removes the same set, so a disabled or destroyed manager stops
		// receiving callbacks.
		IronSourceEvents.onRewardedVideoAdOpenedEvent += OnRewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnRewardedVideoShownFailEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChangeEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent += OnRewardedVideoStartEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent += OnRewardedVideoEndEvent;

		//Interstitial Events
		IronSourceEvents.onInterstitialAdOpenedEvent += OnInterstitalAdOpenedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent += OnInterstitalAdSuccessEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent += OnInterstitalShownFailEvent;
		IronSourceEvents.onInterstitialAdClosedEvent += OnInterstitalAdCloseEvent;
		IronSourceEvents.onInterstitialAdReadyEvent += OnInterstitalReadyEvent;

		//Offerwall Callbacks
		IronSourceEvents.onOfferwallClosedEvent += OfferwallClosedEvent;
		IronSourceEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;
		IronSourceEvents.onOfferwallShowFailedEvent += OfferwallShowFailedEvent;
		IronSourceEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
		IronSourceEvents.onGetOfferwallCreditsFailedEvent += GetOfferwallCreditsFailedEvent;
		IronSourceEvents.onOfferwallAvailableEvent += OfferwallAvailableEvent;
	}

	/// <summary>
	/// Unsubscribe to ad related events.
	/// </summary>
	void OnDisable()
	{
		// Removes every handler that OnEnable added. This list has to match OnEnable entry for
		// entry, or a static event keeps a reference to this component.
		IronSourceEvents.onRewardedVideoAdOpenedEvent -= OnRewardedVideoAdOpenedEvent;
		IronSourceEvents.onRewardedVideoAdShowFailedEvent -= OnRewardedVideoShownFailEvent;
		IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoAdRewardedEvent;
		IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoAdClosedEvent;
		IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= OnRewardedVideoAvailabilityChangeEvent;
		IronSourceEvents.onRewardedVideoAdStartedEvent -= OnRewardedVideoStartEvent;
		IronSourceEvents.onRewardedVideoAdEndedEvent -= OnRewardedVideoEndEvent;

		//Interstitial Events
		IronSourceEvents.onInterstitialAdOpenedEvent -= OnInterstitalAdOpenedEvent;
		IronSourceEvents.onInterstitialAdShowSucceededEvent -= OnInterstitalAdSuccessEvent;
		IronSourceEvents.onInterstitialAdShowFailedEvent -= OnInterstitalShownFailEvent;
		IronSourceEvents.onInterstitialAdClosedEvent -= OnInterstitalAdCloseEvent;
		IronSourceEvents.onInterstitialAdReadyEvent -= OnInterstitalReadyEvent;

		//Offerwall Callbacks
		IronSourceEvents.onOfferwallClosedEvent -= OfferwallClosedEvent;
		IronSourceEvents.onOfferwallOpenedEvent -= OfferwallOpenedEvent;
		IronSourceEvents.onOfferwallShowFailedEvent -= OfferwallShowFailedEvent;
		IronSourceEvents.onOfferwallAdCreditedEvent -= OfferwallAdCreditedEvent;
		IronSourceEvents.onGetOfferwallCreditsFailedEvent -= GetOfferwallCreditsFailedEvent;
		IronSourceEvents.onOfferwallAvailableEvent -= OfferwallAvailableEvent;
	}
	#endregion

	#region IRON SOURCE REWARDED VIDEO EVENT CALLBACKS
	/// <summary>
	/// A failed rewarded show is reported as a failed request. No reload is requested here, unlike
	/// on the interstitial failure path.
	/// </summary>
	void OnRewardedVideoShownFailEvent(IronSourceError error)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OnRewardedVideoShownFailEvent()->>Called, Value: " + error.ToString());
		AdMediationManager.OnAdRequestFailed();
	}

	/// <summary>
	/// The opened and closed events bracket the ad: this one sets isPaused to true, and
	/// OnRewardedVideoAdClosedEvent sets it back to false.
	/// </summary>
	void OnRewardedVideoAdOpenedEvent()
	{
		isPaused.value = true;
		ZalreLiaLogs.Log(CLASS_NAME + "OnRewardedVideoAdOpenedEvent()->>Called");
	}

	/// <summary>
	/// Closing only clears the pause; the reward arrives separately through
	/// OnRewardedVideoAdRewardedEvent.
	/// </summary>
	void OnRewardedVideoAdClosedEvent()
	{
		isPaused.value = false;
		Debug.Log(CLASS_NAME + "OnRewardedVideoAdClosedEvent()->>Called");
	}

	void OnRewardedVideoAdRewardedEvent(IronSourcePlacement placement)
	{
		Debug.Log(CLASS_NAME + "OnRewardedVideoAdRewardedEvent()->>Called, Placement: " + placement.ToString());
		// The reward name and amount are taken from the placement that the SDK credited.
		AdMediationManager.OnAdRequestSuccess(placement.getRewardName(), placement.getRewardAmount(), false);
	}

	void OnRewardedVideoAvailabilityChangeEvent(bool value)
	{
		Debug.Log(CLASS_NAME + "OnRewardedVideoAvailabilityChangeEvent()->>Called, Value: " + value.ToString());
		// The delegate is null when nothing subscribes, so it is checked first. The SDK's true or
		// false is passed on unchanged for AdType.Rewarded.
		if (AdMediationManager.OnAdAvailabilityChange != null)
			AdMediationManager.OnAdAvailabilityChange(AdType.Rewarded, value);
	}

	void OnRewardedVideoStartEvent()
	{
		Debug.Log(CLASS_NAME + "OnRewardedVideoStartEvent()->>Called");
	}

	void OnRewardedVideoEndEvent()
	{
		Debug.Log(CLASS_NAME + "OnRewardedVideoEndEvent()->>Called");
	}
	#endregion

	#region IRON SOURCE INTERSTITIAL EVENT CALLBACKS
	void OnInterstitalShownFailEvent(IronSourceError error)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OnInterstitalShownFailEvent()->>Called, Value: " + error.ToString());
		// After the failure is reported, a new interstitial load is requested so that a later show
		// can succeed.
		AdMediationManager.OnAdRequestFailed();
		IronSource.Agent.loadInterstitial();
	}

	void OnInterstitalAdOpenedEvent()
	{
		isPaused.value = true;
		ZalreLiaLogs.Log(CLASS_NAME + "OnInterstitalAdOpenedEvent()->>Called");
	}

	void OnInterstitalAdSuccessEvent()
	{
		Debug.Log(CLASS_NAME + "OnInterstitalAdSuccessEvent()->>Called");
	}

	/// <summary>
	/// Closing counts as a successful interstitial. isPaused is cleared, success is reported with
	/// no reward name and an amount of 0, and the next interstitial starts loading.
	/// </summary>
	void OnInterstitalAdCloseEvent()
	{
		isPaused.value = false;
		Debug.Log(CLASS_NAME + "OnInterstitalAdCloseEvent()->>Called");
		AdMediationManager.OnAdRequestSuccess("", 0, false);
		IronSource.Agent.loadInterstitial();
	}

	void OnInterstitalReadyEvent()
	{
		Debug.Log(CLASS_NAME + "OnInterstitalReadyEvent()->>Called");
		// Only readiness is forwarded for interstitials; none of these handlers reports false for
		// AdType.Interstitial.
		if (AdMediationManager.OnAdAvailabilityChange != null)
			AdMediationManager.OnAdAvailabilityChange(AdType.Interstitial, true);
	}
	#endregion

	#region IRON SOURCE OFFERWALL CALLBACK EVENTS
	/// <summary>
	/// The offerwall handlers only log, and none of them calls AdMediationManager.
	/// </summary>
	void OfferwallAvailableEvent(bool canShowOfferwall)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OfferwallAvailableEvent()->>Called");
	}

	void OfferwallOpenedEvent()
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OfferwallOpenedEvent()->>Called");
	}

	void OfferwallShowFailedEvent(IronSourceError error)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OfferwallShowFailedEvent()->>Called");
	}

	void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
	{
		// Reads the credits and totalCredits entries. The Dictionary indexer throws
		// KeyNotFoundException if either key is absent.
		ZalreLiaLogs.Log("I got OfferwallAdCreditedEvent, current credits = " + dict["credits"] + " totalCredits = " + dict["totalCredits"]);
	}

	void GetOfferwallCreditsFailedEvent(IronSourceError error)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "GetOfferwallCreditsFailedEvent()->>Called");
	}

	void OfferwallClosedEvent()
	{
		ZalreLiaLogs.Log(CLASS_NAME + "OfferwallClosedEvent()->>Called");
	}
	#endregion

	#region EXTENDING METHODS OF ADMEDIATION MANAGER FOR IRON SOURCE AD NETWORK
	/// <summary>
	/// Interstitials the ads.
	/// </summary>
	/// <param name="placement">Placement.</param>
	protected override bool IsInterstitialAvailable(string placement)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "InterstitialAds()->>InterstitialAds Ad Availablity for placement :- " + placement + "  :- is +" + IronSource.Agent.isInterstitialReady() + " and isCapped :- " + IronSource.Agent.isInterstitialPlacementCapped(placement));
		// Available means a loaded interstitial and an uncapped placement, so ready true with
		// capped true gives false. The log line above queries the SDK separately from this return.
		return IronSource.Agent.isInterstitialReady() && !IronSource.Agent.isInterstitialPlacementCapped(placement);
	}
	/// <summary>
	/// Shows the video ad.
	/// </summary> 
	protected override bool IsRewardVideoAvailable(string placement)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "VideoAd()->>Rewarded Ad Availablity for placement :- " + placement + "  :- is +" + IronSource.Agent.isRewardedVideoAvailable() + " and isCapped :- " + IronSource.Agent.isRewardedVideoPlacementCapped(placement));
		// Uses the same rule for rewarded video: the SDK must report a video as available and the
		// placement must not be capped.
		return IronSource.Agent.isRewardedVideoAvailable() && !(IronSource.Agent.isRewardedVideoPlacementCapped(placement));
	}

	protected override void PreloadInterstitialAds(string placement)
	{
		// A load is requested only when no interstitial is ready. The placement argument plays no
		// part in this check.
		if (IronSource.Agent.isInterstitialReady())
		{
			ZalreLiaLogs.Log(CLASS_NAME + "PreloadInterstitialAds()->>Interstitial Ad is Ready");
		}
		else
		{
			ZalreLiaLogs.Log(CLASS_NAME + "PreloadInterstitialAds()->>No Interstitial Ad Available to Preload");
			IronSource.Agent.loadInterstitial();
		}
	}

	/// <summary>
	/// Only logs; this method does not ask the SDK for a rewarded video.
	/// </summary>
	protected override void PreloadVideoAd(string placement)
	{
		if (IronSource.Agent.isRewardedVideoAvailable())
			ZalreLiaLogs.Log(CLASS_NAME + "PreloadVideoAd()->>Rewarded Ad is Ready");
		else
		{
			ZalreLiaLogs.Log(CLASS_NAME + "PreloadVideoAd()->>No Rewarded Ad Available to Preload");
		}
	}

	/// <summary>
	/// Interstitials the ads.
	/// </summary>
	/// <param name="placement">Placement.</param>
	protected override void ShowInterstitialAds(string placement)
	{
		ZalreLiaLogs.Log(CLASS_NAME + "ShowInterstitialAds()->>Called, Placement: " + placement);
		// On a miss, the failure is reported first and then PreloadInterstitialAds runs. If an ad
		// is ready but the placement is capped, that preload finds it ready and loads nothing.
		if (IsInterstitialAvailable(placement))
		{
			IronSource.Agent.showInterstitial(placement);
		}
		else
		{
			ZalreLiaLogs.Log(CLASS_NAME + "ShowInterstitialAds()->>No Interstitial Ad Available to display");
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
		// No preload follows a miss here, since PreloadVideoAd would only log.
		if (IsRewardVideoAvailable(placement))
		{
			IronSource.Agent.showRewardedVideo(placement);
		}
		else
		{
			ZalreLiaLogs.Log(CLASS_NAME + "ShowVideoAd()->>No Rewarded Ad Available to display");
			AdMediationManager.OnAdRequestFailed();
		}
	}
	#endregion

	#region API FUNCTIONS USED BY THE CLIENT
	/// <summary>
	/// Load Banners
	/// </summary>
	/// <param name="placement">Placement.</param>
	/// <param name="position">Position.</param>
	public static void LoadBannerAd(string placement, IronSourceBannerPosition position)
	{
		// Always loads the standard BANNER size, with the position and placement chosen by the
		// caller. The banner helpers are static and call the SDK directly, so they do not depend
		// on instance.
		IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, position, placement);
	}

	/// <summary>
	/// Displays the banner.
	/// </summary>
	public static void DisplayBannerAd()
	{
		IronSource.Agent.displayBanner();
	}
	/// <summary>
	/// Destroy the banner.
	/// </summary>
	public static void DestroyBannerAd()
	{
		IronSource.Agent.destroyBanner();
	}
	/// <summary>
	/// Hide the banner.
	/// </summary>
	public static void HideBannerAd()
	{
		IronSource.Agent.hideBanner();
	}
	#endregion

}
