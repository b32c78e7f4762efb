using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.AdNetworks {
  /// <summary>One set up ad network: the ad types it serves and its signals.</summary>
  public interface IAdNetworkProvider {
    AdNetwork network { get; }
  }
}
