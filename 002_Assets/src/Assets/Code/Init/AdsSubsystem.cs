/*
 * Holds one of three ad backends, chosen by which constructor runs: a delayed-init LORVAREL
 * subsystem, a pending Beltarix API future, or a Welvinor mediation. The three properties expose
 * each case as an Option, so callers test which backend is present.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public class AdsSubsystem {
    public readonly
      OneOf<IDelayedInitSubsystem<LORVARELAds>, Future<IBeltarixAPI>, IWelvinorMediation> oneOf;

    public AdsSubsystem(IDelayedInitSubsystem<LORVARELAds> lorvarel) {
      oneOf = 
        new OneOf<IDelayedInitSubsystem<LORVARELAds>, Future<IBeltarixAPI>, IWelvinorMediation>(lorvarel);
    }
    
    public AdsSubsystem(IWelvinorMediation welvinor) {
      oneOf = 
        new OneOf<IDelayedInitSubsystem<LORVARELAds>, Future<IBeltarixAPI>, IWelvinorMediation>(welvinor);
    }
    
    public AdsSubsystem(Future<IBeltarixAPI> beltarix) {
      // Assigned without an explicit constructor call, relying on a conversion from
      // Future<IBeltarixAPI> to the OneOf type.
      oneOf = beltarix;
    }

    public Option<IDelayedInitSubsystem<LORVARELAds>> lorvarel { get { return oneOf.aValue; } }
    public Option<Future<IBeltarixAPI>> beltarix { get { return oneOf.bValue; } }
    public Option<IWelvinorMediation> welvinor { get { return oneOf.cValue; } }
  }
}
