/*
 * Dispatches on the store's kind to one of four callbacks, and each callback receives the store
 * itself.
 */
using System;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Purchases {
  /// <summary>Picks the function for the kind of store given.</summary>
  public static class StoreMatcher {
    public static A match<A>(
      IAP.Store store,
      Fn<IAP.Store, A> amazon, Fn<IAP.Store, A> apple,
      Fn<IAP.Store, A> cafeBazaar, Fn<IAP.Store, A> googlePlay
    ) {
      // Exactly one callback runs for a given store, and the other three are never called.
      switch (store.storeKind) {
        case IAP.StoreKind.Amazon: return amazon(store);
        case IAP.StoreKind.AppleStore: return apple(store);
        case IAP.StoreKind.CafeBazaar: return cafeBazaar(store);
        case IAP.StoreKind.GooglePlay: return googlePlay(store);
        // Any other kind throws ArgumentOutOfRangeException carrying the kind instead of returning
        // a value.
        default: throw new ArgumentOutOfRangeException(nameof(store), store.storeKind, null);
      }
    }
  }
}
