// Stand-in for the Zapr ad SDK's Unity plugin: the component that loads and shows rewarded video
// ads. There is no fill: a load answers with onVideoAdError and so does a show.
public class ZaprVideoAdPlugin : UnityEngine.MonoBehaviour {
  string logLevel;
  bool isTestMode;
  IZaprAdStatusListener adStatusListener;
  IZaprVideoAdListener listener;

  public void setLogLevel(string logLevel) { this.logLevel = logLevel; }
  public void setTestModeEnabled(bool enableTestMode) { isTestMode = enableTestMode; }
  public void setAdStatusListener(IZaprAdStatusListener adStatusListener) {
    this.adStatusListener = adStatusListener;
  }

  public void loadVideoAd(string adUnitId, IZaprVideoAdListener videoListener) {
    listener = videoListener;
    listener?.onVideoAdError("No fill");
  }

  public void showVideoAd() => listener?.onVideoAdError("No ad is loaded");

  public void destroy() {
    listener = null;
    adStatusListener = null;
  }
}
