/*
 * Adapts the ISweetPricing interface to a Java UnityBridge on Android. The constructor copies the
 * traits into a Java-side Traits object and creates one bridge for the current activity and app
 * key. Later fetch and tracking calls all go through that bridge. fetch turns the bridge's
 * listener callbacks into a Future. Variants returned by fetch are J.Variant objects, and
 * trackViewStore only forwards variants of that type.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.sweet_pricing.bindings.com.beltelor.sweet_pricing;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Threads;
using JetBrains.Annotations;
using UnityEngine;

using J = com.beltelor.ObroVia.sweet_pricing.bindings.com.sweetpricing.dynamicpricing;

namespace com.beltelor.ObroVia.sweet_pricing.Android {
  public class AndroidSweetPricing : ISweetPricing {
    readonly ILog log;
    readonly UnityBridge bridge;

    public AppKey key { get; }
    public IDictionary<string, string> traits { get; }

    public AndroidSweetPricing(
      [NotNull] ILog log, AppKey key, [NotNull] IDictionary<string, string> traits
    ) {
      this.log = log;
      this.key = key;
      this.traits = traits;
      if (log.isDebug())
        log.debug($"{nameof(AndroidSweetPricing)}({key}, {traits.mkStringEnum(", ", "[", "]")})");

      var jTraits = new J.Traits();
      // The bridge's init takes a J.Traits, so each dictionary pair is copied into one before the
      // bridge is created.
      foreach (var pair in traits) jTraits.put(pair.Key, pair.Value);

      bridge = UnityBridge.init(AndroidActivity.current, key.key, jTraits);
    }

    public Future<Variant> fetch(StoreId id) {
      if (log.isDebug()) log.debug($"#{nameof(fetch)}({id})");
      return Future<Variant>.async(promise => {
        var listener = new UnityBridge.Listener();
        listener.error += e => {
          // Socket timeout and unknown host messages are not logged; any other error message is
          // logged with the store id.
          if (!(
            e.StartsWithFast("java.net.SocketTimeoutException") ||
            e.StartsWithFast("java.net.UnknownHostException")
          )) {
            log.error($"Error while fetching sweetpricing {id}, {e}");
          }
        };
        // The promise is completed through OnMainThread.run, so it completes on the main thread.
        // The result is wrapped in a J.Variant whose log scope is prefixed with the store id.
        listener.success += v => OnMainThread.run(
          () => promise.complete(new J.Variant(log.withScope($"{id}>"), v))
        );

        bridge.fetch(id.id, listener);
      });
    }
    
    public void trackViewStore(Variant variant, IEnumerable<Properties> productsList) {
      if (log.isDebug()) log.debug(
        $"#{nameof(trackViewStore)}({variant}, {productsList.mkStringEnum(", ", "[", "]")})"
      );
      
      // F.opt gives at most one value. For a J.Variant the body runs once and the return skips the
      // error log below. For any other variant, or null, the error is logged.
      foreach (var jVariant in F.opt(variant as J.Variant)) {
        bridge.trackViewStore(jVariant, productsList);
        return;
      }
      log.error($"Received variant {variant} is not a java variant!");
    }

    public void trackPurchase(SPSku sku, string inappPurchaseData, string inappSignature) {
      if (log.isDebug()) log.debug(
        $"#{nameof(trackPurchase)}({sku}, {inappPurchaseData}, {inappSignature})"
      );
      bridge.trackPurchase(sku.sku, inappPurchaseData, inappSignature);
    }
  }
}
