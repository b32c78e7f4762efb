/*
 * Decides whether an Android subscription is active by gathering subscription tokens and checking
 * them with a server validator. A static factory reads shared subscription data from disk to
 * decide whether the subscription counts as active while offline, then builds the handler. The
 * constructor builds a reactive array of tokens, one entry per IAP that has a token, and validates
 * the array with the device's Google accounts every time it changes. Each result updates the
 * inherited state, deletes or keeps the token files and reports analytics, and the
 * contactingServer flag is raised while a request runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using static com.beltelor.ObroVia.tlpiab.subscriptions.ServerSubscriptionValidator;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Android.Bindings.android.accounts;
using com.beltelor.TLPLib.caching;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Filesystem;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.ObroVia.tlpiab.subscriptions.android {
  /// <summary>
  /// Android Subscription Handler, which uses Server Subscription Validator.
  /// </summary>
  class SubscriptionHandlerAndroid : SubscriptionHandlerBase {
    /// <summary>
    /// Computed once per class load. It is None when the device has no Google accounts, and then
    /// shared data is never saved and the server is never contacted.
    /// </summary>
    private static readonly Option<NonEmpty<ImmutableArray<string>>> accountsOpt =
      AccountManager.getGoogleAccounts().map(a => a.name).toNonEmpty();

    /// <summary>
    /// Set to true just before a validation request and back to false when that request's future is
    /// mapped to a State.
    /// </summary>
    private readonly IRxRef<bool> _contactingServer = new RxRef<bool>(false);
    public override IRxVal<bool> contactingServer => _contactingServer;

    public static ISubscriptionHandler a(
      IAPStateProvider iab, string uniqueId, ICollection<SubscriptionIAP> iaps,
      LORVARELAnalytics analytics
    ) {
      var file = AndroidSubscriptionPaths.subscriptionDataPath(uniqueId);
      var subsDataBlob =
        FileCachedBlob.a(SerializedRW.opt(AndroidSharedSubscriptionData.serializedRW),
          file, F.none<AndroidSharedSubscriptionData>());

      var optData = AndroidSharedSubscriptionData.readData(subsDataBlob);

      // True only when accounts and saved data both exist, the data holds any current account
      // email, and its expiration is after the local time now.
      var subscriptionActiveWhileOffline = accountsOpt.zip(optData)
        .exists(_ => {
          var (accounts, data) = _;
          return data.containsAnyEmail(accounts) && data.expirationDate > DateTime.Now;
        });

      return new SubscriptionHandlerAndroid(
        iab, uniqueId, iaps, analytics, subscriptionActiveWhileOffline, subsDataBlob
      );
    }

    private readonly DisposableTracker tracker = new DisposableTracker();
    private readonly LORVARELAnalytics analytics;
    private readonly IRxVal<Tpl<AndroidSubscriptionToken, ICachedBlob<Option<AndroidSubscriptionToken>>>[]> allSubscriptionsAndroidTokens;

    private SubscriptionHandlerAndroid(
      IAPStateProvider iab, string uniqueId, ICollection<SubscriptionIAP> iaps,
      LORVARELAnalytics analytics, bool subscriptionActiveWhileOffine,
      ICachedBlob<Option<AndroidSharedSubscriptionData>> subsDataBlob
    ) : base(iab, uniqueId, iaps, subscriptionActiveWhileOffine) {
      this.analytics = analytics;

      var rw = SerializedRW.opt(AndroidSubscriptionToken.serializedRW);

      // Pairs each IAP with its own file-cached token blob. The blob defaults to none, so a
      // missing file reads as no token.
      var iapsWithCachedBlobs = iaps.Select(iap =>
        F.t(iap, FileCachedBlob.a(
          rw,
          AndroidSubscriptionPaths.tokenFilePath(iap),
          F.none<AndroidSubscriptionToken>()
        ))
      ).ToArray();

      // Runs at most once, only when accounts exist. From then on, every state carrying a date is
      // written to the shared data file along with those accounts.
      foreach (var accounts in accountsOpt) {
        state.subscribe(tracker, _state => {
          foreach (var _ in _state.s.cValue)
            subsDataBlob.saveToFile(AndroidSharedSubscriptionData.a(accounts, _.date));
        });
      }

      // Re-registers read and delete commands for every token blob each time the debug console is
      // shown.
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor(nameof(SubscriptionHandlerAndroid));
        foreach (var (iap, tokenBlob) in iapsWithCachedBlobs) {
          r.register($"{iap.uniqueId} readFromFile", () => tokenBlob.readFromFile());
          r.register($"{iap.uniqueId} deleteFile", () => tokenBlob.deleteFile());
        }
      };

      // For each IAP, if the purchase state gives no details, the token comes from that IAP's
      // file. Otherwise it is built from the details. Flattening keeps only the IAPs that produced
      // a token, so the array can be empty.
      allSubscriptionsAndroidTokens = RxValOps.traverse(iapsWithCachedBlobs.Select(
        _ => {
          var (iap, tokenBlob) = _;
          return RxValOps.map(
            RxValOps.flatMap(
              iab.getState(iap).isPurchased,
              purchaseDetailsOpt =>
                purchaseDetailsOpt.fold(
                  () => RxVal.a(tokenBlob.readFromFile()),
                  f =>
                    f.collect(d => {
                      // If the token cannot be built, the failure is logged with the purchase
                      // details and this IAP yields no token.
                      var eTok = AndroidSubscriptionToken.a(GeneratedBuildInfo.bundleIdentifier, d.sku, d.token);
                      if (eTok.isLeft) {
                        Log.d.log(Log.Level.ERROR, new LogEntry(
                          $"Could not create token from purchase details: {eTok.__unsafeGetLeft}",
                          logExtraFields: ImmutableArray.Create(F.t("purchase_details", d.ToString()))
                        ));
                      }

                      return eTok.rightValue;
                    }).toRxVal()
                )
            ),
            tokenOpt => tokenOpt.map(token => F.t(token, tokenBlob))
          );
        }
      ), opts => opts.flatten().ToArray());

      // The returned future is ignored here. Each new token array starts a server check.
      allSubscriptionsAndroidTokens.subscribe(tracker, tokens => validateTokens(analytics, tokens));
    }

    /// <summary>
    /// With accounts, the server is asked even when the token list is empty. Without accounts, the
    /// result is an immediate Some(false).
    /// </summary>
    private Future<Option<bool>> validateTokens(
      LORVARELAnalytics analytics,
      ICollection<Tpl<AndroidSubscriptionToken, ICachedBlob<Option<AndroidSubscriptionToken>>>> tokens
    ) {
      if (Log.d.isDebug())
        Log.d.debug($"Subscription purchase data: {tokens.mkStringEnum(", ", "[", "]")}");

      if (tokens.nonEmpty()) {
        if (accountsOpt.isNone)
          Log.d.error("No google accounts found after purchasing subscription!");
      }

      foreach (var accounts in accountsOpt) {
        var future = checkSubscription(
          accounts, tokens.Select(b => b._1).ToArray(), analytics
        );
        // On a server reply, the state is updated and the token files are deleted. Otherwise the
        // tokens are saved to their files, which the no-details branch above reads back later.
        future.onComplete(newState => {
          var contactedWitServer = newState.contactedWithServer;
          if (contactedWitServer) updateState(newState);

          foreach (var (token, tokenBlob) in tokens) {
            if (contactedWitServer) tokenBlob.deleteFile();
            else tokenBlob.saveToFile(token);
          }
        });

        // noInfo maps to None, notSubscribed maps to Some(false), and a dated state gives Some of
        // its valid flag.
        return future.map(newState => newState.s.fold(
          noInfo => Option<bool>.None,
          notSubscribed => false.some(),
          hasDate => hasDate.valid.some()
        ));
      }

      return Future.successful(false.some());
    }

    /// <summary>
    /// Validates a snapshot of the current token array, the same way a change to it does.
    /// </summary>
    public override Future<Option<bool>> checkIfSubscribed() =>
      validateTokens(analytics, allSubscriptionsAndroidTokens.value);

    private Future<State> checkSubscription(
      NonEmpty<ImmutableArray<string>> accounts,
      ICollection<AndroidSubscriptionToken> subscriptionTokens,
      LORVARELAnalytics analytics
    ) {
      if (Log.d.isDebug())
        Log.d.debug(
          "Checking subscription for " +
          $"{nameof(accounts)}: [{accounts.a.mkStringEnum(", ", "[", "]")}], " +
          $"{nameof(subscriptionTokens)}: {subscriptionTokens.mkStringEnum(", ", "[", "]")}"
        );

      _contactingServer.value = true;
      var future = ServerSubscriptionValidator.validateSubscription(accounts, subscriptionTokens);
      future.onComplete(result => {
        if (Log.d.isDebug())
          Log.d.debug($"Checking subscription result: {result}");

        // Analytics are sent only for server responses that carry a subscription state. Connection
        // failures report nothing.
        foreach (var response in result.cValue.flatMap(_ => _.state)) {
          var purchaseSkus = response.purchaseSkusThatAreNew;
          if (purchaseSkus.Length > 1 && Log.d.isWarn()) {
            Log.d.warn(new LogEntry("More than one subscription token purchased at a time!",
              logExtraFields: ImmutableArray.Create(
                F.t("accounts", accounts.a.mkStringEnum(", ", "[", "]")),
                F.t("known-skus", subscriptionTokens.Select(_ => _.purchaseSku).mkStringEnum(", ", "[", "]")),
                F.t("purchased-skus", purchaseSkus.mkStringEnum(", ", "[", "]"))
              )
            ));
          }

          // Each new SKU gets its own purchase event, and then one validity event follows for the
          // valid subscription.
          foreach (var purchaseSku in purchaseSkus)
            analytics.report(new AE_TLPIAB_Subscription(purchaseSku));

          analytics.report(
            new AE_TLPIAB_Subscription_Valid(
              response.validSubscription.purchaseSku,
              response.validSubscription.freeTrial
            )
          );

          foreach (var payment in response.newPayments) {
            analytics.report(new AE_FacebookPurchase(
              (double) payment.priceAmountMicros / 1000000d,
              currency: payment.priceCurrencyCode,
              itemSku: payment.sku,
              itemType: IAP.Type.Subscription
            ));
          }
        }
      });

      return future.map(result => {
        // Cleared here, inside the mapping, so the flag drops whatever the outcome of the request.
        _contactingServer.value = false;

        // Both failure kinds give noInfo, logged as an error or as a debug message. A response
        // without state means notSubscribed, and otherwise the state is hasDate with the
        // subscription's end date.
        return result.fold(
          logEntry => {
            Log.d.error(logEntry.withMessage(s => $"Connection error while validating subscription: {s}"));
            return State.noInfo;
          },
          noInternet => {
            Log.d.debug($"Connection error while validating subscription: No internet, {noInternet.message}");
            return State.noInfo;
          },
          response => response.state.fold(
            State.notSubscribed,
            state => State.hasDate(state.validSubscription.until)
          )
        );
      });
    }
  }
}
