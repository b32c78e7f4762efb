using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>The LORVAREL ads backend, as LORVARELAdsInitializer gives it out.</summary>
  public interface LORVARELAds : RewardedAds {
    /// <summary>None when no offerwall network is set up.</summary>
    Option<LazyVal<TlpOfferwall>> offerwall { get; }

    /// <summary>The network whose banner is showing right now, None while no banner shows.</summary>
    IRxVal<Option<AdNetwork>> bannerShowing { get; }
  }
}
