/*
 * Wraps the Zapr interstitial and video ad plugins as one ad source for AdMediationManager.
 * Initialize only creates a GameObject carrying this component. Awake keeps the first instance and
 * registers it. Start then reads the two ad unit keys and attaches the three plugin components; on
 * Android only, it also starts the data service and requests one interstitial and one video.
 * Plugin callbacks set two static availability flags that the mediation overrides read, and
 * closing either ad clears its flag and requests the next one. Every event goes to ZalreLiaLogs,
 * and also to the debug logger when isLogsEnabled holds.
 */
using ZalreLia.AdMediation;
using ZalreLia.Utilities;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Logger = com.beltelor.TLPLib.Logger.Log;

public class RGZaprManager : RGAdSDK, IZaprInterstitialAdListener, IZaprVideoAdListener, IZaprAdStatusListener
{
    /// <summary>
    /// Prefix for debug lines, so each one starts with "RGZaprManager." followed by " | #method".
    /// </summary>
    private const string CLASS_NAME = nameof(RGZaprManager) + ".";

    static AndroidJavaClass unityPlayer;
    private static AndroidJavaObject activity;
    private ZaprInterstitialAdPlugin interstitialPlugin;
    private ZaprVideoAdPlugin videoPlugin;
    private ZaprDataSdkPlugin zaprDataPlugin;
    /// <summary>
    /// Static, so the flags are shared by every instance. They are set by the ready callbacks and
    /// onAdAlreadyLoaded, and cleared on close or error.
    /// </summary>
    private static bool isInterstitialAvailable = false;
    private static bool isRewardVideoAvailable = false;
    /// <summary>
    /// Evaluated on every read, so a runtime change to the adNetworkLogging value takes effect at
    /// once; both conditions must be true.
    /// </summary>
    private static bool isLogsEnabled => Logger.d.isDebug() && com.beltelor.ObroVia.ObroVia.adNetworkLogging.value;
    
    #region Variables

    /// <summary>
    /// Ad unit ids from mediation config, empty when not configured. Each load passes them to the
    /// plugin, and onAdAlreadyLoaded compares incoming ids against them.
    /// </summary>
    string InterstitialAndroidKey;
    string RVideoAndroidKey;

    #endregion

    #region Public Methods
    /// <summary>
    /// Setup happens later, in Unity's Awake and Start. A second call creates another object, which
    /// Awake then destroys.
    /// </summary>
    public static void Initialize()
    {
        GameObject gameObject = new GameObject("RGZaprManager");
        gameObject.AddComponent<RGZaprManager>();
        ZalreLiaLogs.Log("RGZaprManager()->>Initialize End");
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #Initialize");
        }
    }
    
    #endregion

    /// <summary>
    /// Only the first instance is stored and registered with AdMediationManager under AdSdk.Zapr;
    /// any later copy destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        base.Awake();
        if (instance == null)
        {
            instance = this;
            AdMediationManager.RegisterAdSDK(AdSdk.Zapr, instance);
            if (isLogsEnabled)
            {
                Logger.d.debug($"{CLASS_NAME} | {nameof(Awake)}");
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private static RGZaprManager instance;
    // Start is called before the first frame update
    void Start()
    {
        // These must be read before the load calls below, which pass them to the plugins.
        InterstitialAndroidKey = AdMediationManager.GetSDKKey("ZaprInterstitialAndroidKey", "");
        RVideoAndroidKey = AdMediationManager.GetSDKKey("ZaprRVideoAndroidKey", "");
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | {nameof(InterstitialAndroidKey)} = {InterstitialAndroidKey}");
        }

        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | {nameof(RVideoAndroidKey)} = {RVideoAndroidKey}");
        }

        // The load and show methods dereference these plugin fields, so they throw if called
        // before Start has run.
        interstitialPlugin = gameObject.AddComponent<ZaprInterstitialAdPlugin>();
        videoPlugin = gameObject.AddComponent<ZaprVideoAdPlugin>();
        zaprDataPlugin = gameObject.AddComponent<ZaprDataSdkPlugin>();
        // On any other platform nothing is requested, so both flags stay false and
        // ShowInterstitialAds and ShowVideoAd take their failure branch.
        if (Application.platform == RuntimePlatform.Android)
        {
            zaprDataPlugin.startZaprService();
            loadInterstitialAd();
            loadVideoAd();
        }
    }
    
    /// <summary>
    /// The null checks let this run even if Start never attached the plugins; the data plugin is
    /// left alone.
    /// </summary>
    private void destroyZaprPlugins() {
        if (interstitialPlugin != null)
            interstitialPlugin.destroy();

        if (videoPlugin != null)
            videoPlugin.destroy();
    }

    /// <summary>
    /// Log level, test mode, background colour and both listeners are applied on every call, so the
    /// method can be reused after each close. The result arrives later through
    /// onInterstitialAdReady or onInterstitialAdError.
    /// </summary>
    public void loadInterstitialAd() {
        if (isLogsEnabled)
        {
            interstitialPlugin.setLogLevel("verbose");
        }

        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(loadInterstitialAd)}");
        }

        interstitialPlugin.setTestModeEnabled(com.beltelor.ObroVia.ObroVia.adNetworkTestMode.value);
        interstitialPlugin.setInterstitialAdBackgroundColor("#AAFFFFFF");
        interstitialPlugin.setAdStatusListener(this);
        interstitialPlugin.loadInterstitialAd(InterstitialAndroidKey, this);
    }

    /// <summary>
    /// Shows without checking the flag; ShowInterstitialAds does that check before calling here.
    /// </summary>
    public void showInterstitialAd() {
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(showInterstitialAd)}");
        }
        
        interstitialPlugin.showInterstitialAd();
    }
    
    

    /// <summary>
    /// Same setup-then-request sequence as loadInterstitialAd, answered through onVideoAdReady or
    /// onVideoAdError.
    /// </summary>
    public void loadVideoAd() {
        if (isLogsEnabled)
        {
            videoPlugin.setLogLevel("verbose");
        }

        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(loadVideoAd)}");
        }

        videoPlugin.setTestModeEnabled(com.beltelor.ObroVia.ObroVia.adNetworkTestMode.value);
        videoPlugin.setAdStatusListener(this);
        videoPlugin.loadVideoAd(RVideoAndroidKey, this);
    }

    public void showVideoAd() {
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(showVideoAd)}");
        }
        
        videoPlugin.showVideoAd();
    }

    #region RGZaprManagerEvents

    /// <summary>
    /// Listeners of OnAdAvailabilityChange are told only when any have subscribed, which avoids
    /// invoking a null delegate.
    /// </summary>
    public void onInterstitialAdReady() {
        isInterstitialAvailable = true;
        ZalreLiaLogs.Log("onInterstitialAdReady");
        ZalreLiaLogs.Log("RGZaprManager.OnInterstitalReadyEvent()->>Called");
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onInterstitialAdReady)}");
        }

        if (AdMediationManager.OnAdAvailabilityChange != null)
        {
            AdMediationManager.OnAdAvailabilityChange(AdType.Interstitial,  true);
        }
    }

    public void onInterstitialAdShown()
    {
        ZalreLiaLogs.Log("RGZaprManager.OnInterstitalAdSuccessEvent()->>Called");
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onInterstitialAdShown)}");
        }
    }

    public void onInterstitialAdClicked()
    {
        ZalreLiaLogs.Log("RGZaprManager.OnInterstitialAdClickedEvent()->>Called");
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onInterstitialAdClicked)}");
        }
    }

    /// <summary>
    /// For interstitials, mediation hears OnAdRequestSuccess at close rather than when the ad is
    /// shown. The flag is cleared before the reload, so the ad reads as unavailable until the next
    /// ready callback.
    /// </summary>
    public void onInterstitialAdClosed() {
        ZaprUiUtils zaprUiUtils = new ZaprUiUtils();
        zaprUiUtils.updateUi();
        ZalreLiaLogs.Log("onInterstitialAdClosed");
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onInterstitialAdClosed)}");
        }

        ZalreLiaLogs.Log("RGZaprManager.OnInterstitalAdCloseEvent()->>Called");
        AdMediationManager.OnAdRequestSuccess();
        isInterstitialAvailable = false;
        //Auto load next interstitial ad
        loadInterstitialAd();
    }

    /// <summary>
    /// No reload is issued here; the next request comes from PreloadInterstitialAds or from the
    /// miss branch of ShowInterstitialAds.
    /// </summary>
    public void onInterstitialAdError(string error)
    {
        ZalreLiaLogs.Log("RGZaprManager.OnInterstitalShownFailEvent()->>Called, Value: " + error);
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onInterstitialAdError)} error = {error}");
        }
        isInterstitialAvailable = false;
    }

    /// <summary>
    /// Only logs the raw response; availability is changed by onVideoAdReady, not here.
    /// </summary>
    public void onResponseReceived(string vastXML) {
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onResponseReceived)} vastXML = {vastXML}");
        }
        ZalreLiaLogs.Log("onResponseReceived");
    }

    public void onVideoAdReady(string vastXML) {
        isRewardVideoAvailable = true;
        ZalreLiaLogs.Log("RGZaprManager.OnRewardedVideoAvailabilityChangeEvent()->>Called, Value: " + vastXML);
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onVideoAdReady)} vastXML = {vastXML}");
        }

        if (AdMediationManager.OnAdAvailabilityChange != null)
        {
            AdMediationManager.OnAdAvailabilityChange(AdType.Rewarded,  true);
        }
    }

    public void onVideoAdStarted() {
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onVideoAdStarted)}");
        }
        ZalreLiaLogs.Log("RGZaprManager.OnRewardedVideoStartEvent()->>Called");
    }

    public void onVideoAdClicked()
    {
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onVideoAdClicked)}");
        }
        ZalreLiaLogs.Log("onVideoAdClicked");
    }

    /// <summary>
    /// Success is reported only when playback finishes. A player closed early still clears the flag
    /// and reloads through onVideoPlayerClosed, but sends no success.
    /// </summary>
    public void onVideoAdFinished() {
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onVideoAdFinished)}");
        }
        
        ZalreLiaLogs.Log("RGZaprManager.OnRewardedVideoEndEvent()->>Called");
        AdMediationManager.OnAdRequestSuccess();
    }

    /// <summary>
    /// Closing the player is the only video callback that requests the next ad.
    /// </summary>
    public void onVideoPlayerClosed() {
        isRewardVideoAvailable = false;
        loadVideoAd();
    }

    /// <summary>
    /// As with interstitial errors, the flag is cleared and nothing is reloaded until a preload or
    /// show request comes in.
    /// </summary>
    public void onVideoAdError(string error) {
        ZalreLiaLogs.Log("RGZaprManager.OnRewardedVideoShownFailEvent()->>Called, Value: " + error);
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onVideoAdError)} error = {error}");
        }
        isRewardVideoAvailable = false;
    }
    
    #endregion

    #region AdUnexpectedCallbacks
    /// <summary>
    /// The plugin reports an ad that is already cached, so the flag for the matching unit is
    /// restored. If both keys are equal, for example both unset, both flags are set.
    /// </summary>
    public void onAdAlreadyLoaded( string adUnitId )
    {
        ZalreLiaLogs.Log("onAdAlreadyLoaded " + adUnitId);
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onAdAlreadyLoaded)} {nameof(adUnitId)} = {adUnitId}");
        }
        if (adUnitId == InterstitialAndroidKey)
        {
            isInterstitialAvailable = true;
        }
        if (adUnitId == RVideoAndroidKey)
        {
            isRewardVideoAvailable = true;
        }
    }

    /// <summary>
    /// Only logs; no retry is scheduled and neither flag changes.
    /// </summary>
    public void onAdRequestBlocked(int seconds, string adUnitId)
    {
        ZalreLiaLogs.Log("onAdRequestBlocked for " + seconds + " seconds, adunitid:" + adUnitId);
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(onAdRequestBlocked)} seconds = {seconds} adUnitId = {adUnitId}");
        }
    }
    #endregion

    #region Manager Inherited Methods
    /// <summary>
    /// The placement is used only in logging; each ad format has one shared flag.
    /// </summary>
    protected override bool IsInterstitialAvailable(string placement)
    {
        ZalreLiaLogs.Log("RGZaprManager.IsInterstitialAvailable()->>Called, Placement: " + placement + ", IsAdAvail: " + isInterstitialAvailable);
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(IsInterstitialAvailable)} isAvailable = {isInterstitialAvailable} placement = {placement}");
        }
        return isInterstitialAvailable;
    }

    protected override bool IsRewardVideoAvailable(string placement)
    {
        ZalreLiaLogs.Log("RGZaprManager.IsRewardVideoAvailable()->>Called, Placement: " + placement + ", IsAdAvail: " + isRewardVideoAvailable);
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(IsRewardVideoAvailable)} isAvailable = {isRewardVideoAvailable} placement = {placement}");
        }
        return isRewardVideoAvailable;
    }

    /// <summary>
    /// A load is requested only when the flag is false, which avoids re-requesting an ad that is
    /// already ready.
    /// </summary>
    protected override void PreloadInterstitialAds(string placement)
    {
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(PreloadInterstitialAds)} {nameof(placement)} = {placement}");
        }

        if (IsInterstitialAvailable(placement))
        {
            ZalreLiaLogs.Log("RGZaprManager.PreloadInterstitialAds()->>Interstitial Ad Available");
        }
        else
        {
            ZalreLiaLogs.Log("RGZaprManager.PreloadInterstitialAds()->>No Interstitial Ad Available, Now Requesting Preload");
            loadInterstitialAd();
        }
    }

    protected override void PreloadVideoAd(string placement)
    {
        if (isLogsEnabled)
        {
            Logger.d.debug($"{CLASS_NAME} | #{nameof(PreloadVideoAd)} {nameof(placement)} = {placement}");
        }
        if (IsRewardVideoAvailable(placement))
        {
            ZalreLiaLogs.Log("RGZaprManager.PreloadVideoAd()->> Rewarded Ad Available");
        }
        else
        {
            ZalreLiaLogs.Log("RGZaprManager.PreloadVideoAd()->>No Rewarded Ad Available for Preload");
            loadVideoAd();
        }
    }

    /// <summary>
    /// On a miss this preloads first and then reports OnAdRequestFailed.
    /// </summary>
    protected override void ShowInterstitialAds(string placement)
    {
        if (IsInterstitialAvailable(placement))
        {
            showInterstitialAd();
        }
        else
        {
            ZalreLiaLogs.Log("RGZaprManager.ShowInterstitialAds()->>No Interstitial Ad Available to display");
            PreloadInterstitialAds(placement);
            AdMediationManager.OnAdRequestFailed();
        }
    }

    /// <summary>
    /// The video miss branch reports OnAdRequestFailed before preloading, the reverse of the
    /// interstitial branch above.
    /// </summary>
    protected override void ShowVideoAd(string placement)
    {
        if (IsRewardVideoAvailable(placement))
        {
            showVideoAd();
        }
        else
        {
            ZalreLiaLogs.Log("RGZaprManager.ShowVideoAd()->>No Rewarded Ad Available to display");
            AdMediationManager.OnAdRequestFailed();
            PreloadVideoAd(placement);
        }
    }

    #endregion
}
