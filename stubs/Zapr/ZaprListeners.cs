// Stand-in for the Zapr ad SDK's Unity plugin: the listener interfaces its ad plugins call back.
public interface IZaprInterstitialAdListener {
  void onInterstitialAdReady();
  void onInterstitialAdShown();
  void onInterstitialAdClicked();
  void onInterstitialAdClosed();
  void onInterstitialAdError(string error);
}

public interface IZaprVideoAdListener {
  void onVideoAdError(string error);
}

public interface IZaprAdStatusListener {
  void onAdAlreadyLoaded(string adUnitId);
  void onAdRequestBlocked(int seconds, string adUnitId);
}
