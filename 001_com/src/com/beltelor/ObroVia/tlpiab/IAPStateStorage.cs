/*
 * Caches one state object per IAP, creating it lazily with the supplied factory on first lookup,
 * so later calls return the same instance.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.tlpiab {
  class IAPStateStorage<A> where A : IAPState {
    readonly Fn<IAP, A> createA;
    readonly Dictionary<IAP, A> states = new Dictionary<IAP, A>();

    public IAPStateStorage(Fn<IAP, A> createA) { this.createA = createA; }

    public A getState(IAP iap) { return states.getOrUpdate(iap, () => createA(iap)); }
  }
}
