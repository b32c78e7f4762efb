/*
 * Drives a native Zapr interstitial ad from Unity and relays its events to C# listeners. The
 * setters only record options in fields; loadInterstitialAd pushes those options to the Java
 * plugin and then requests the ad, so options must be set before loading to take effect. The
 * plugin is given this GameObject's name. Its events arrive at the private on* methods, which
 * forward them to an IZaprInterstitialAdListener, or, for already-loaded and blocked requests, to
 * a separate IZaprAdStatusListener.
 */
using UnityEngine;

#pragma warning disable
public class ZaprInterstitialAdPlugin : MonoBehaviour
{

	//Member Variables
	[SerializeField]
	private string backgroundColor = "#DD000000";
	private bool isTestMode;
	private AndroidJavaObject activityContext;
	private AndroidJavaObject zaprInterstitialPlugin;
	/// <summary>
	/// -1 marks an unset age; setUserInfo only stores values from 1 to 119.
	/// </summary>
	private int userAge = -1;
	private IZaprInterstitialAdListener listener;
	private IZaprAdStatusListener mAdStatusListener;
	private GameObject gameObj;
	private string gameObjName;
	private string customAdServerUrl;
	private bool permissionRequestEnabled=false;
	private string userGender=null;

	//Constructor
	public ZaprInterstitialAdPlugin ()
	{
		this.activityContext = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		this.zaprInterstitialPlugin = new AndroidJavaObject ("com.redbricklane.zapr.unity.banner.ZaprInterstitialPlugin");
	}



	//Load Interstitial ad
	public void loadInterstitialAd (string adUnitId, IZaprInterstitialAdListener interstitialListener)
	{

		// The listener is replaced even when adUnitId is null and nothing is loaded.
		this.listener=interstitialListener;
		if(adUnitId!=null)
		{
			gameObj=this.gameObject;
			gameObjName=gameObject.name;

			// Test mode and permission requests are sent only when true, so false is never passed;
			// setting either to false after a load leaves the plugin's existing state.
			if(isTestMode)
			{
				zaprInterstitialPlugin.Call("setTestModeEnabled",isTestMode);
			}
			if(customAdServerUrl!=null)
			{
				zaprInterstitialPlugin.Call("setAdServerUrl",customAdServerUrl);
			}
			if(permissionRequestEnabled)
			{
				zaprInterstitialPlugin.Call("setPermissionRequestEnabled",permissionRequestEnabled);
			}
			// Age and gender are sent together: if only gender was set, age -1 goes along with it.
			if(userAge>0 || userGender!=null)
			{
				zaprInterstitialPlugin.Call("setUserInfo",userAge,userGender);
			}

			zaprInterstitialPlugin.Call("setBackgroundColor",backgroundColor);
			// The background colour is always sent, then the load request carries gameObjName, the
			// name of the GameObject that holds the on* receivers.
			zaprInterstitialPlugin.Call ("loadInterstitialAd", activityContext, adUnitId, gameObjName);

		} else {
			Debug.Log ("AdUnit id is invalid");
		}
	}

	public void setAdStatusListener(IZaprAdStatusListener adStatusListener)
	{
		this.mAdStatusListener = adStatusListener;
	}

	//Show Interstitial ad
	public void showInterstitialAd()
	{
		zaprInterstitialPlugin.Call ("showInterstitialAd");
	}

	//Destroy Interstitial ad
	public void destroy()
	{
		if (zaprInterstitialPlugin != null) {
			zaprInterstitialPlugin.Call ("destroyInterstitialAd");
		} 
	}

	//setLogLevel
	public void setLogLevel(string logLevel)
	{
		if(logLevel!=null)
		{
			// The value is lowercased first, so "WARN" is sent as "warn"; any value outside the
			// six names is dropped without notice.
			logLevel=logLevel.ToLower();
			if(logLevel.Equals("verbose")
				|| logLevel.Equals("debug")
				|| logLevel.Equals("info")
				|| logLevel.Equals("warn")
				|| logLevel.Equals("error")
				|| logLevel.Equals("none"))
			{
				zaprInterstitialPlugin.Call("setLogLevel",logLevel);
			}
		}
	}

	//Data setter methods
	public void setTestModeEnabled(bool enableTestMode)
	{
		this.isTestMode=enableTestMode;
	}

	public void setAdServerUrl(string adServerUrl)
	{
		this.customAdServerUrl=adServerUrl;
	}

	public void setInterstitialAdBackgroundColor(string colorString)
	{
		this.backgroundColor=colorString;
	}
	public void enableRuntimePermissionRequest(bool enable)
	{
		this.permissionRequestEnabled=enable;
	}

	public void setUserInfo(int age,string gender)
	{
		// Both bounds are exclusive: age 0 or 120 keeps the previous value, and a null gender also
		// keeps the previous value.
		if(age>0 && age<120) 
		{
			this.userAge=age;
		}
		if(gender!=null)
		{
			this.userGender=gender;
		}
	}

	//Call back
	private void onZaprInterstitialAdLoaded (string message)
	{
		// The isDebug check avoids building the message when debug logging is off; {"message"}
		// prints the literal word.
		if(com.beltelor.TLPLib.Logger.Log.d.isDebug()) com.beltelor.TLPLib.Logger.ILogExts.debug(com.beltelor.TLPLib.Logger.Log.d, $"{"ZaprInterstitialAdPlugin"} | #onZaprInterstitialAdLoaded {"message"} : {message}");
		// With no listener set, the event is dropped.
		if (listener != null) {
			listener.onInterstitialAdReady ();
		}
	}

	private void onZaprInterstitialAdShown (string message)
	{
		if(com.beltelor.TLPLib.Logger.Log.d.isDebug()) com.beltelor.TLPLib.Logger.ILogExts.debug(com.beltelor.TLPLib.Logger.Log.d, $"{"ZaprInterstitialAdPlugin"} | #onZaprInterstitialAdShown {"message"} : {message}");
		if (listener != null) {
			listener.onInterstitialAdShown ();
		}
	}

	private void onZaprInterstitialAdClicked (string message)
	{
		if (listener != null) {
			listener.onInterstitialAdClicked ();
		}
	}

	private void onZaprInterstitialAdClosed (string message)
	{
		if (listener != null) {
			listener.onInterstitialAdClosed ();
		}
	}

	private void onZaprFailedToLoadInterstitialAd (string message)
	{
		if (listener != null) {
			listener.onInterstitialAdError (message);
		}
	}

	private void onZaprAdAlreadyLoaded (string adUnitId)
	{
		if (mAdStatusListener != null) {
			mAdStatusListener.onAdAlreadyLoaded (adUnitId);
		}
	}

	private void onZaprAdRequestBlocked (string response)
	{
		if (mAdStatusListener != null) {
			string[] blockResponse = response.Split ('|');
			// The response is expected as "code|text": "3|limit" gives onAdRequestBlocked(3,
			// "limit"), and any parts after the second are ignored.
			mAdStatusListener.onAdRequestBlocked (int.Parse (blockResponse [0]), blockResponse [1]);
		}
	}
}
