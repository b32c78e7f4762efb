using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>One set up ad network: the ad types it serves and its signals.</summary>
  public interface IAdNetworkProvider {
    AdNetwork network { get; }
    Option<LazyVal<BannerFns>> bannerFns { get; }
    Option<LazyVal<InterstitialFns>> interstitialFns { get; }
    Option<LazyVal<RewardedFns>> rewardedFns { get; }
    Option<LazyVal<TlpOfferwall>> offerwall { get; }
    AdNetworkSignals signals { get; }
  }
}
