using System.Collections.Immutable;
using Assets.Code.Models;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.tlpiab.subscriptions;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  /// <summary>Purchases part of the Pony game type: the common purchases, on a game with no coins.</summary>
  public class PurchasesInitPartPony : PurchasesInitPart {
    readonly ScreensInitPartPony screensPart;

    public PurchasesInitPartPony(PurchasesInitPartArgs args, ScreensInitPartPony screensPart) : base(args) {
      this.screensPart = screensPart;
    }

    /// <summary>The pony screen's buy-all button buys the whole game, as the other buy-all buttons do.</summary>
    protected override void onBillingSupported(
      Option<ISubscriptionHandler> subscriptions, ITLPSupportedIAB iab, ImmutableArray<WorldModel> wModels,
      LazyVal<UIClickForwarder> noAdsButton
    ) {
      base.onBillingSupported(subscriptions, iab, wModels, noAdsButton);
      screensPart.ponyCustomizeScreen.buyAll.onClick.subscribe(tracker, _ => buyAllClicked(iab, false));
    }

    protected override void onItemPurchaseComplete(ITLPSupportedIAB iab, IAP iap, bool purchaseSuccessful) {
      analytics.report(new AE_StoreIAP(
        screensInitPart.args.gamePrefs, 0, Option<CarsSkinModel>.None, purchaseSuccessful,
        Option<uint>.None, iap.price(iab.store.storeKind).ToString().some(),
        sc.active.value.analyticsScreenName()
      ));
    }
  }
}
