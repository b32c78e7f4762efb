/*
 * Decides, for each operation mode, which kinds of ad may be shown.
 */
namespace com.beltelor.ObroVia.AdNetworks
{
  public static class OperationModeExts
  {
    public static bool showBanner(this OperationMode mode) => mode == OperationMode.AllAds;
    public static bool showInterstitial(this OperationMode mode) => mode == OperationMode.AllAds;
    /// <summary>
    /// Rewarded ads stay enabled in every mode except NoAds.
    /// </summary>
    public static bool showRewarded(this OperationMode mode) => mode != OperationMode.NoAds;
  }
}
