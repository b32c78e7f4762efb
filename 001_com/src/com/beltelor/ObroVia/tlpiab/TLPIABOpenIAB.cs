/*
 * Wraps OpenIAB billing behind ITLPIAB. Initial builds store options from the init data, calls
 * OpenIAB.init and completes billingSupported when OpenIABEventManager raises a supported or
 * not-supported event. On support it creates Supported and passes it the same IAPStateStorage, so
 * states handed out earlier by Initial.getState are the ones later filled with purchase flags and
 * prices. Supported queries the inventory with retries, maps store SKUs back to IAPs, and runs
 * purchases and consumptions through queues that allow one operation at a time. Most asynchronous
 * steps subscribe to static OpenIABEventManager events and remove their own handlers once a result
 * arrives.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Retry;
using OnePF;

namespace com.beltelor.ObroVia.tlpiab {
  static class TLPIABOpenIAB {
    /// <summary>
    /// Entry point before billing support is known; it owns the state storage that Supported later
    /// shares.
    /// </summary>
    public class Initial : ITLPIAB, IAPStateProvider {
      public const string TAG = "TLPIAB";

      /// <summary>
      /// Completes with Some(Supported) once billing is confirmed, or None if the store reports it
      /// is not supported.
      /// </summary>
      public Future<Option<ITLPSupportedIAB>> billingSupported { get; }

      readonly IAPStateStorage<IAPStateOpenIAB> states = 
        new IAPStateStorage<IAPStateOpenIAB>(iap => new IAPStateOpenIAB(iap));

      public Initial(
        LORVARELAnalytics analytics, TLPIAB.InitData data, ImmutableArray<IAP> iaps, 
        Option<SweetPricingInitialized> sweetPricing, IAP.Store store
      ) {
        // The promise is completed from the handlers that initListeners attaches to the OpenIAB
        // support events.
        var billingSupported = Future.a<Option<Supported>>(p => 
          initListeners(p, analytics, iaps, sweetPricing, store)
        );
        // Only upcasts the wrapped Supported to its interface; None stays None.
        this.billingSupported = billingSupported.map(opt => opt.map(iab => (ITLPSupportedIAB) iab));

        // OpenIAB debug output follows whether Log.d is at debug level, and every line carries the
        // TAG prefix.
        OpenIAB.enableDebugLogging(Log.d.isDebug(), $"[{TAG}]");

        var options = dataToOptions(data);
        // These two settings are applied after dataToOptions, so they hold for both the iOS and
        // the Android options.
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        OpenIAB.init(options);
      }

      public IAPState getState(IAP iap) { return states.getState(iap); }

      static Options dataToOptions(TLPIAB.InitData data) {
        // The iOS branch allows only "appstore". On Android the loop body runs for the first
        // public key, if there is one, and returns STORE_GOOGLE options with that key; with no key
        // it falls through to STORE_AMAZON options without a key.
        return data.os.fold(ios => {
          var options = new Options();
          options.prefferedStoreNames = new[] { "appstore" };
          options.availableStoreNames = new[] { "appstore" };
          return options;
        }, ao => {
          foreach (var publicKey in ao.publicKey) {
            var options = new Options();
            options.prefferedStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE };
            options.availableStoreNames = new[] { OpenIAB_Android.STORE_GOOGLE };
            options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, publicKey);
            return options;
          }
          var o2 = new Options();
          o2.prefferedStoreNames = new[] { OpenIAB_Android.STORE_AMAZON };
          o2.availableStoreNames = new[] { OpenIAB_Android.STORE_AMAZON };
          return o2;
        });
      }

      void initListeners(
        Promise<Option<Supported>> billingSupported, LORVARELAnalytics analytics,
        ImmutableArray<IAP> iaps, Option<SweetPricingInitialized> sweetPricing, IAP.Store store
      ) {
        // Both handlers are removed by whichever event fires first, so the promise is completed
        // once and later support events are ignored.
        System.Action unsubscribe = null;
        unsubscribe = () => {
          OpenIABEventManager.billingSupportedEvent -= onSupported;
          OpenIABEventManager.billingNotSupportedEvent -= onNotSupported;
        };

        OpenIABEventManager.billingSupportedEvent += onSupported;
        OpenIABEventManager.billingNotSupportedEvent += onNotSupported;

        void onSupported() {
          unsubscribe();
          if (Log.d.isInfo()) Log.d.info($"[{TAG}] Billing is supported.");
          // Supported receives the same states instance, which keeps earlier getState results
          // live.
          billingSupported.complete(new Supported(analytics, iaps, states, sweetPricing, store).some());
        }

        void onNotSupported(string error) {
          unsubscribe();
          if (Log.d.isInfo()) Log.d.info($"[{TAG}] Billing is not supported: {error}");
          billingSupported.complete(F.none<Supported>());
        }

        // OpenIAB does not work without GameObject that has OpenIABEventManager
        new UnityEngine.GameObject().AddComponent<OpenIABEventManager>();
      }
    }

    /// <summary>
    /// Usable billing: the constructor starts the inventory fetch at once and builds the purchase
    /// queue that reads the inventory result.
    /// </summary>
    class Supported : ITLPSupportedIAB, IAPStateProvider {
      const string TAG = "TLPIAB";

      readonly ASyncNAtATimeQueue<IAP, Option<PurchaseResult>> 
        purchaseProductQueue;

      /// <summary>
      /// Consumption queue with a limit of 1. The success handler ignores which purchase the event
      /// names, so only one consume may be in flight for events to match their request.
      /// </summary>
      readonly ASyncNAtATimeQueue<Purchase, Option<ErrorMsg>> consumeQueue =
        ASyncNAtATimeQueue.a<Purchase, Option<ErrorMsg>>((purchase, promise) => {
          // Declared as null first so the unsubscribe lambda can refer to both handlers before
          // they are assigned.
          System.Action<Purchase> onSuccess = null;
          System.Action<string> onError = null;

          System.Action unsubscribe = () => {
            OpenIABEventManager.consumePurchaseSucceededEvent -= onSuccess;
            OpenIABEventManager.consumePurchaseFailedEvent -= onError;
          };

          onSuccess = _purchase => {
            unsubscribe();
            promise.tryComplete(
              Option<ErrorMsg>.None
            );
          };
          onError = error => {
            unsubscribe();
            if (Log.d.isWarn())
              Log.d.warn($"Failed consumption of {purchase}: {error}");
            // The store's error text becomes Some(ErrorMsg); None means success.
            promise.tryComplete(new ErrorMsg(error).some());
          };

          OpenIABEventManager.consumePurchaseSucceededEvent += onSuccess;
          OpenIABEventManager.consumePurchaseFailedEvent += onError;
          OpenIAB.consumeProduct(purchase);
        }, 1);

      // ----- Public 

      public IAP.Store store { get; }

      readonly IAPStateStorage<IAPStateOpenIAB> states;
      readonly Option<SweetPricingInitialized> sweetPricingOpt;
      /// <summary>
      /// Completes only after a successful inventory query; the purchase queue reads its current
      /// value to handle error 7.
      /// </summary>
      readonly Future<Inventory> inventoryF;

      public Supported(
        LORVARELAnalytics analytics, ImmutableArray<IAP> iaps, 
        IAPStateStorage<IAPStateOpenIAB> states, Option<SweetPricingInitialized> sweetPricingOpt,
        IAP.Store store
      ) {
        this.store = store;
        this.states = states;
        this.sweetPricingOpt = sweetPricingOpt;

        // The sweet pricing variant, when present, decides which SKU of each IAP is queried for
        // this session.
        inventoryF = fetchInventory(analytics, iaps, sweetPricingOpt.map(_ => _.variant), states, store);
        purchaseProductQueue = createPurchaseProductQueue(analytics, store);
      }

      public IAPState getState(IAP iap) { return states.getState(iap); }

      public void trackStoreView() { sweetPricingOpt.trackStoreView(); }

      /// <summary>
      /// Only PurchaseState 0 counts as purchased; any other state is treated as not owned.
      /// </summary>
      static bool isPurchased(Purchase purchase) => purchase.PurchaseState == 0;

      /// <summary>
      /// Restored SKUs reach the states through the transactionRestoredEvent handler added in
      /// fetchInventory.
      /// </summary>
      public Future<Option<ErrorMsg>> restorePurchases() => OpenIAB.restoreTransactions();

      /// <summary>
      /// With a queue limit of 1, a second purchase waits until the first one's promise completes.
      /// </summary>
      public Future<Option<PurchaseResult>> purchase(IAP iap) =>
        purchaseProductQueue.enqueue(iap);

      // ----- Private stuff

      static Future<Inventory> fetchInventory(
        LORVARELAnalytics analytics, ImmutableArray<IAP> iaps, Option<Variant> spVariant,
        IAPStateStorage<IAPStateOpenIAB> states, IAP.Store store
      ) {
        // The future is returned at once; its promise is completed only in onSuccess.
        var future = Future.async<Inventory>(out var promise);

        System.Action unsubscribe = null;

        // Each IAP maps to every SKU it has for this store, and storeSkuToIap inverts that so a
        // purchase of any of those SKUs maps back to its IAP.
        var iapToSkus =
          iaps.toDict(_ => _, _ => 
            ImmutableList.ToImmutableList(_.allSkusForStore(store, true))
          );
        var storeSkuToIap =
          iapToSkus.SelectMany(kv => kv.Value, (kv, sku) => F.kv(sku.sku, kv.Key)).toDict();
        // Only the session SKU of each IAP is queried, while storeSkuToIap still covers all SKUs.
        var storeSkusThatWillBeQueried = iapToSkus.Select(_ => _.Key.skuForSession(store, spVariant).store).ToArray();
        if (Log.d.isVerbose()) {
          Log.d.verbose($"[{TAG}] {nameof(storeSkusThatWillBeQueried)}: {storeSkusThatWillBeQueried.mkStringEnum()}");
          Log.d.verbose($"[{TAG}] {nameof(storeSkuToIap)}: {storeSkuToIap.mkString('\n')}");
        }

        // Each attempt calls queryInventory; onFail reports retriable failures through
        // retry.failure, and onRetriesExhausted runs when no attempts remain.
        var retry = new Retry<string>(
          5, 2, () => {
            OpenIAB.queryInventory(storeSkusThatWillBeQueried);
          }, onRetriesExhausted,
          TimeScale.Realtime
        );

        // Assigned before any handler is subscribed, so it is set before a handler can call it.
        unsubscribe = () => {
          OpenIABEventManager.queryInventorySucceededEvent -= onSuccess;
          OpenIABEventManager.queryInventoryFailedEvent -= onFail;
        };

        void onSuccess(Inventory inventory) {
          unsubscribe();

          if (Log.d.isVerbose()) 
            Log.d.verbose($"[{TAG}] {nameof(inventory)}: {inventory}");
            
          var purchasesList = inventory.GetAllPurchases();
          // Details for SKUs that were not requested are dropped before prices are set.
          var requestedSkus = storeSkusThatWillBeQueried.toHashSet();
          var availableSkusList = 
            inventory.GetAllAvailableSkus().Where(skuDetail => requestedSkus.Contains(skuDetail.Sku));

          // States are updated before the promise completes, so code waiting on inventoryF sees
          // purchase flags and prices already set.
          registerInventory(purchasesList, availableSkusList, storeSkuToIap, states);
          promise.complete(inventory);
        }

        // Reports the failure to analytics and logs it; unsubscribe removes the success and
        // failure handlers.
        void onRetriesExhausted(string msg) {
          unsubscribe();
          analytics.report(new AE_TLPIAB_QuerySKUsError(msg));
          if (Log.d.isInfo()) Log.d.info(msg);
        }

        void onFail(string error) {
          string errorMsg() =>
            $"Querying for skus {storeSkusThatWillBeQueried.asDebugString(false, false)} failed with {error}";

          // Only these two response texts lead to a retry; any other failure is logged and both
          // handlers are removed.
          if (
            error.Contains("(response: 6:Error)") ||
            error.Contains("(response: -1001:Remote exception during initialization)")
          ) {
            retry.failure(errorMsg);
            return;
          }
          Log.d.error(errorMsg());
          unsubscribe();
        }

        // This handler is not part of unsubscribe, so it stays attached and marks any known
        // restored SKU as purchased.
        OpenIABEventManager.transactionRestoredEvent += sku => {
          if (storeSkuToIap.TryGetValue(sku, out var iap))
            states.getState(iap).setPurchased();
          else if (Log.d.isWarn()) Log.d.warn($"SKU '{sku}' was restored via " +
            $"{nameof(OpenIABEventManager.transactionRestoredEvent)}, "+
            "but it could not be found in store sku -> iap map");
        };
        OpenIABEventManager.queryInventorySucceededEvent += onSuccess;
        OpenIABEventManager.queryInventoryFailedEvent += onFail;

        // Started after all subscriptions so the first query result has a listener.
        retry.start();

        return future;
      }

      static void registerInventory(
        ICollection<Purchase> purchasesList,
        IEnumerable<SkuDetails> availableSkusList,
        IDictionary<string, IAP> storeSkuToIAP,
        IAPStateStorage<IAPStateOpenIAB> states
      ) {
        // Purchase flags are set first, then prices.
        setPurchasedStates(purchasesList, storeSkuToIAP, states);
        setIAPPrices(availableSkusList, storeSkuToIAP, states);
      }

      /**
       * Retrieve info about all purchased IAPs from Purchase list and set default purchases state.
       */
      static void setPurchasedStates(
        ICollection<Purchase> purchases,
        IDictionary<string, IAP> storeSkuToIAP,
        IAPStateStorage<IAPStateOpenIAB> states
      ) {
        // Grouping by the Option lookup puts every unmapped SKU under a single None group.
        var purchasesByIaps = 
          purchases.GroupBy(_ => storeSkuToIAP.get(_.Sku));
        if (Log.d.isVerbose()) {
          Log.d.verbose(
            $"[{TAG}] Purchased products from initial inventory: {purchases.mkString("\n")}"
          );
        }
        foreach (var purchasesByIap in purchasesByIaps) {
          if (purchasesByIap.Key.isSome) {
            var iap = purchasesByIap.Key.__unsafeGetValue;
            // The first purchase in the group with PurchaseState 0 supplies the details; if there
            // is none, setPurchasedWithDetails gets None.
            var purchaseEOption = 
              purchasesByIap
              .Where(isPurchased)
              .collectFirst(p => new IAPPurchaseDetails(p.Sku, p.Token).some());

            states.getState(iap).setPurchasedWithDetails(purchaseEOption);
          }
          else {
            // Unmapped SKUs are only logged when they are actually purchased; others are skipped
            // silently.
            foreach (var purchase in purchasesByIap)
              if (isPurchased(purchase))
                Log.d.error($"Store SKU '{purchase.Sku}' was previously purchased, but we can't find an IAP " +
                            "to map it to!");
          }
        }
      }

      /**
       * Retrieve info about all possibly buyable IAPs from SkuDetailes and update price.
       */
      static void setIAPPrices(
        IEnumerable<SkuDetails> skuDetailses,
        IDictionary<string, IAP> storeSkuToIAP,
        IAPStateStorage<IAPStateOpenIAB> states
      ) {
        foreach (var skuDetails in skuDetailses) {
          if (Log.d.isVerbose()) {
            Log.d.verbose($"SKU info from store: {skuDetails}");
          }
          var storeSku = skuDetails.Sku;
          var iapOpt = storeSkuToIAP.get(storeSku);
          
          if (iapOpt.isSome) {
            var iap = iapOpt.@get;
            var state = states.getState(iap);

            // If parsing fails the error is logged and priceValue falls back to 0, e.g. a
            // PriceValue of "abc" gives StorePrice(Price, 0, CurrencyCode), keeping the formatted
            // price and currency.
            var priceValueDoubleE = skuDetails.PriceValue.parseDouble();
            if (priceValueDoubleE.leftValueOut(out var err)) {
              Log.d.error(LogEntry.extras_(
                $"Could not parse {nameof(skuDetails.PriceValue)}.", 
                ImmutableArray.Create(F.t("value", err))
                ));
            }

            var storePrice = new StorePrice(
              skuDetails.Price, priceValueDoubleE.getOrElse(0), skuDetails.CurrencyCode
            );

            // tryComplete returns false if a price was already set, for instance when two queried
            // SKUs map to one IAP; the later price is logged and discarded.
            if (!state.storePricePromise.tryComplete(storePrice)) {
              Log.d.error($"Details for SKU '{storeSku}' mapped to {iap}/{storePrice}, but its store price was already " +
                          $"set to {state.storePrice}!");
            }
          }
          else {
            Log.d.error($"Details for sku '{storeSku}' were fetched, but we could not map this SKU to an IAP!");
          }
        }
      }

      PurchaseResult purchaseToResult(Purchase purchase) {
        // Consumption is deferred: the purchase enters consumeQueue only when the caller invokes
        // consume on the result.
        return new PurchaseResultLambda(() => consumeQueue.enqueue(purchase));
      }

      /// <summary>
      /// Not static because the handlers use the sweetPricingOpt, states and inventoryF fields.
      /// </summary>
      ASyncNAtATimeQueue<IAP, Option<PurchaseResult>> createPurchaseProductQueue(
        LORVARELAnalytics analytics, IAP.Store store
      ) {
        return ASyncNAtATimeQueue.a<IAP, Option<PurchaseResult>>(
          (iap, promise) => {
            // Same SKU choice as fetchInventory, so the purchase targets the SKU whose price was
            // queried.
            var sku = iap.skuForSession(store, sweetPricingOpt.map(_ => _.variant));
            
            System.Action unsubscribe = null;

            unsubscribe = () => {
              OpenIABEventManager.purchaseSucceededEvent -= onSucceeded;
              OpenIABEventManager.purchaseFailedEvent -= onFailed;
            };

            void onSucceeded(Purchase purchase) {
              var state = states.getState(iap);
              // A PurchaseState other than 0 still marks the state, but without details.
              state.setPurchasedWithDetails(isPurchased(purchase) ? 
                new IAPPurchaseDetails(purchase.Sku, purchase.Token).some() :
                F.none<IAPPurchaseDetails>()
              );
              
              sweetPricingOpt.trackPurchase(sku.sweetPricing, purchase.OriginalJson, purchase.Signature);

              unsubscribe();
              analytics.report(new AE_TLPIAB_Purchase(
                sku.store, Option<AE_TLPIAB_Purchase.Error>.None
                ));
              analytics.report(new AE_TLPIAB_SuccessfulPurchase(sku.store));
              // Not sent for subscriptions. It waits on the store price future, so it is sent only
              // once a price has been registered for this IAP.
              if (iap.type != IAP.Type.Subscription) {
                state.storePrice.onComplete(price =>
                  analytics.report(new AE_FacebookPurchase(price.priceValue,
                    price.priceCurrencyCode,
                    sku.store, iap.type))
                );
              }

              var result = purchaseToResult(purchase);
              // On an Amazon store kind, every item that is not NonConsumable is consumed at once;
              // otherwise the caller decides when to consume.
              if (iap.type != IAP.Type.NonConsumable && store.storeKind == IAP.StoreKind.Amazon)
                result.consume();
              promise.complete(result.some());
            }

            void onFailed(int errorNo, string errorMsg) {
              unsubscribe();
              var msg = $"Purchasing {sku} failed with {errorMsg} ({errorNo})";
              analytics.report(new AE_TLPIAB_Purchase(
                sku.store, new AE_TLPIAB_Purchase.Error(errorNo, errorMsg).some()
                ));
              // These codes complete with None without an error log; the analytics event above has
              // already recorded the failure.
              if (
                errorNo == -1005 ||
                errorNo == -1002 ||
                errorNo == -1003 ||
                errorNo == 6
              ) {
                promise.complete(F.none<PurchaseResult>());
              }
              else if (errorNo == 7) {
                if (!inventoryF.value.isSome) {
                  if (Log.d.isInfo()) Log.d.info($"{msg} (inventory not fetched yet, returning None)");
                  promise.complete(F.none<PurchaseResult>());
                }
                else {
                  F.opt(inventoryF.value.@get.GetPurchase(sku.store)).voidFold(() => {
                    if (Log.d.isWarn()) Log.d.warn(
                      $"Store returned that '{sku}' is already purchased, but we couldn't find it " +
                      $"in the retrieved inventory!"
                    );
                    promise.complete(F.none<PurchaseResult>());
                  }, purchase => promise.complete(purchaseToResult(purchase).some()));
                }
              }
              else {
                // Any other error code is logged as an exception and completes with None.
                Log.d.error(new System.Exception(msg));
                promise.complete(F.none<PurchaseResult>());
              }
            }

            // Handlers are attached before the purchase call so a result from that call has a
            // listener.
            OpenIABEventManager.purchaseSucceededEvent += onSucceeded;
            OpenIABEventManager.purchaseFailedEvent += onFailed;

            // Subscriptions and other IAP types go through separate OpenIAB calls.
            if (iap.type == IAP.Type.Subscription)
              OpenIAB.purchaseSubscription(sku.store, "");
            else
              OpenIAB.purchaseProduct(sku.store, "");
          }, 1
        );
      }
    }
  }
}
