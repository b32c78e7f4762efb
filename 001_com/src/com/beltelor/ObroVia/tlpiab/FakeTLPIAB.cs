/*
 * A single shared object implementing the billing interface, which reports billing as not
 * supported and answers purchase-state queries from a storage that builds an IAPStatePrefStored
 * per IAP.
 */
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.tlpiab {
  class FakeTLPIAB : ITLPIAB, IAPStateProvider {
    public static readonly FakeTLPIAB instance = new FakeTLPIAB();

    private readonly IAPStateStorage<IAPStatePrefStored> purchases = new IAPStateStorage<IAPStatePrefStored>(
      iap => new IAPStatePrefStored(iap)
    );

    /// <summary>
    /// An already-completed future holding None, so anything waiting on billing support resolves at
    /// once with no billing available.
    /// </summary>
    public Future<Option<ITLPSupportedIAB>> billingSupported { get; } =
      Future.successful(Option<ITLPSupportedIAB>.None);

    FakeTLPIAB() { }

    // === IAPStateProvider
    public IAPState getState(IAP iap) => purchases.getState(iap);
  }
}
