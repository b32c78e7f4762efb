using System.Collections.Immutable;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.tlpiab.subscriptions;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Init {
  /// <summary>What the purchases part is built from.</summary>
  public class PurchasesInitPartArgs {
    public readonly MainControllerInitArgs mainArgs;
    public readonly GameIAPs iab;
    public readonly ScreensInitPart screensInitPart;

    public PurchasesInitPartArgs(MainControllerInitArgs args, GameIAPs iab, ScreensInitPart screensInitPart) {
      mainArgs = args;
      this.iab = iab;
      this.screensInitPart = screensInitPart;
    }

    public override string ToString() =>
      $"{nameof(PurchasesInitPartArgs)}({nameof(iab)}: {iab}, {nameof(screensInitPart)}: {screensInitPart})";
  }

  /// <summary>
  /// The purchases part of the main controller: once the store says billing is supported, it
  /// wires the game's buy buttons to the store, every purchase behind the parental gate.
  /// </summary>
  public abstract class PurchasesInitPart {
    protected readonly PurchasesInitPartArgs args;
    protected readonly IDisposableTracker tracker = new DisposableTracker();

    protected PurchasesInitPart(PurchasesInitPartArgs args) { this.args = args; }

    protected ScreensInitPart screensInitPart => args.screensInitPart;
    protected ScreensBinding.Init screens => screensInitPart.screens;
    protected ScreenController sc => screensInitPart.sc;
    protected LORVARELAnalytics analytics => args.mainArgs.analytics;
    protected IRxRef<WorldModel> selectedWorld => screensInitPart.selectedWorld;
    protected Option<ITLPIAB> lorvarelIabOpt => args.mainArgs.iab;
    protected LazyVal<DialogFactory> dialogFactory => args.mainArgs.dialogFactory;
    protected bool useParentalGate => screensInitPart.useParentalGate;

    public virtual void init() {
      foreach (var iab in lorvarelIabOpt) {
        iab.billingSupported.onComplete(supportedOpt => {
          foreach (var supported in supportedOpt) onBillingSupported(
            args.mainArgs.subscriptions, supported, args.mainArgs.commonArgs.modelsInitPart.wModels,
            screens.settings.project(settings => settings.noAds)
          );
        });
      }
    }

    protected virtual void onBillingSupported(
      Option<ISubscriptionHandler> subscriptions, ITLPSupportedIAB iab, ImmutableArray<WorldModel> wModels,
      LazyVal<UIClickForwarder> noAdsButton
    ) {
      // A no-ads click (the settings' noAdsButton, a level's pause panel) opens the no-ads screen:
      // no ads alone, or the whole game.
      screensInitPart.onNoAdsClicked.subscribe(tracker, _ => sc.goToNextScreen(screens.noAds.strict));
      screens.noAds.onComplete(noAds => {
        noAds.setItemPrice(iab.getState(args.iab.noAds));
        noAds.setAllContentPrice(iab.getState(args.iab.fullGame));
        noAds.buyOneItem.onClick.subscribe(tracker, _ =>
          purchaseItem(sc, useParentalGate, analytics, iab, args.iab.noAds, screens, dialogFactory)
        );
        noAds.buyAllContent.onClick.subscribe(tracker, _ => buyAllClicked(iab, false));
      });
      // The subscription banner: its own gate before the plans, each plan bought from its button.
      foreach (var subscription in screensInitPart.subscriptionOpt) {
        subscription.authorizeClicked.subscribe(tracker, _ =>
          sc.goToNextScreen(screens.parentalGate.strict.show(subscription.authorize, nameof(subscription)))
        );
        var buttons = new[] { subscription.subButton1, subscription.subButton2, subscription.subButton3 };
        foreach (var (button, plan) in buttons.zip(args.iab.subscriptionPlans.plans)) {
          button.setPeriod(plan.googlePlayBillingPeriod);
          iab.getState(plan).storePrice.onComplete(price => button.setPriceText(price.displayPrice));
          button.clickForwarder.onClick.subscribe(tracker, _ =>
            purchaseItem(sc, false, analytics, iab, plan, screens, dialogFactory)
          );
        }
        foreach (var handler in subscriptions)
          subscription.alreadySubscribedClicked.subscribe(tracker, _ => handler.checkIfSubscribed());
      }
      // The shop's boost button asks for the experience boost.
      screensInitPart.buyExpBoostClicked.subscribe(tracker, _ => {
        foreach (var expBoost in args.iab.expBoostIapOpt.value)
          purchaseItem(sc, useParentalGate, analytics, iab, expBoost, screens, dialogFactory);
      });
      setupWorldPurchases(iab);
    }

    /// <summary>
    /// The world unlock screen buys its world or the whole game; the world select's banner offers
    /// the whole game while it is not bought. A bought world goes on to car select.
    /// </summary>
    void setupWorldPurchases(ITLPSupportedIAB iab) {
      var fullGameBought = iab.getState(args.iab.fullGame).isPurchasedBool();
      screens.worldUnlock.onComplete(unlock => {
        unlock.setAllContentPrice(iab.getState(args.iab.fullGame));
        unlock.buyAllContent.onClick.subscribe(tracker, _ => buyAllClicked(iab, false));
        unlock.buyOneItem.onClick.subscribe(tracker, _ => {
          var world = selectedWorld.value;
          foreach (var iap in world.binding.iap) purchaseItem(sc, useParentalGate, analytics, iab, iap, screens, dialogFactory)
            .onComplete(bought => {
              if (!bought) return;
              sc.backTo(screens.worldSelect.strict);
              sc.goToNextScreen(screens.carSelect.strict.value);
            });
        });
      });
      screens.worldSelect.onComplete(worldSelect => {
        worldSelect.buyAllContent.onClick.subscribe(tracker, _ => buyAllClicked(iab, true));
        fullGameBought.subscribe(tracker, bought => worldSelect.buyAllContentActive = !bought);
      });
    }

    protected abstract void onItemPurchaseComplete(ITLPSupportedIAB iab, IAP iap, bool purchaseSuccessful);

    /// <summary>Buys the whole game.</summary>
    protected void buyAllClicked(ITLPSupportedIAB iab, bool fromBanner) =>
      purchaseItem(sc, useParentalGate, analytics, iab, args.iab.fullGame, screens, dialogFactory);

    /// <summary>
    /// Asks the store for the item, behind the parental gate where it is used. Completes with
    /// whether it was bought; a failed gate never completes it.
    /// </summary>
    protected Future<bool> purchaseItem(
      ScreenController sc, bool useParentalGate, LORVARELAnalytics analytics, ITLPSupportedIAB iab, IAP iap,
      ScreensBinding.Init screens, LazyVal<DialogFactory> dialogFactory
    ) => Future<bool>.async(promise => {
      void buy() => iab.purchase(iap).onComplete(result => {
        var successful = result.isSome;
        onItemPurchaseComplete(iab, iap, successful);
        promise.complete(successful);
      });

      if (useParentalGate) sc.goToNextScreen(screens.parentalGate.strict.show(buy, iap.ToString()));
      else buy();
    });
  }
}
