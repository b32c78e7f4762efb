// Stand-in for the Zapr ad SDK's Unity plugin: the component that loads and shows rewarded video
// ads. There is no fill: a load answers with onVideoAdError and so does a show, unless a test
// gives it an ad with setFill.
public class ZaprVideoAdPlugin : UnityEngine.MonoBehaviour {
  static bool hasFill;
  static string fillVastXML = "";

  string logLevel;
  bool isTestMode;
  IZaprAdStatusListener adStatusListener;
  IZaprVideoAdListener listener;
  bool loaded;

  /// <summary>Test hook: with fill, every load gets an ad described by vastXML.</summary>
  public static void setFill(bool hasFill, string vastXML = "") {
    ZaprVideoAdPlugin.hasFill = hasFill;
    fillVastXML = vastXML;
  }

  public void setLogLevel(string logLevel) { this.logLevel = logLevel; }
  public void setTestModeEnabled(bool enableTestMode) { isTestMode = enableTestMode; }
  public void setAdStatusListener(IZaprAdStatusListener adStatusListener) {
    this.adStatusListener = adStatusListener;
  }

  public void loadVideoAd(string adUnitId, IZaprVideoAdListener videoListener) {
    listener = videoListener;
    if (loaded) {
      adStatusListener?.onAdAlreadyLoaded(adUnitId);
      return;
    }
    if (!hasFill) {
      listener?.onVideoAdError("No fill");
      return;
    }
    loaded = true;
    listener?.onResponseReceived(fillVastXML);
    listener?.onVideoAdReady(fillVastXML);
  }

  public void showVideoAd() {
    if (!loaded) {
      listener?.onVideoAdError("No ad is loaded");
      return;
    }
    loaded = false;
    listener?.onVideoAdStarted();
    listener?.onVideoAdFinished();
    listener?.onVideoPlayerClosed();
  }

  public void destroy() {
    loaded = false;
    listener = null;
    adStatusListener = null;
  }
}
