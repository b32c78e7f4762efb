/*
 * Pairs the network that served a rewarded ad with a future boolean that tells whether its video
 * was watched.
 */
namespace com.beltelor.ObroVia.AdNetworks
{
  public struct RewardedAdResult
  {
    public readonly AdNetwork network;
    public readonly TLPLib.Concurrent.Future<bool> videoWatched;

    public RewardedAdResult(AdNetwork network, TLPLib.Concurrent.Future<bool> videoWatched) {
      this.network = network;
      this.videoWatched = videoWatched;
    }
  }
}
