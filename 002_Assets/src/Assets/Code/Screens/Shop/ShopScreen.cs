/*
 * Drives the shop screen. It creates the shop dialog and animates currency counters after
 * purchases and rewarded-ad payouts. When each animation settles, it signals completion to
 * listeners. Init is the long-lived screen. InitEphemeral is a per-visit wrapper that chooses the
 * starting tab and runs caller callbacks after a purchase animation. Both the close button and the
 * overriding back button show an exit interstitial, when that ad network is present, before
 * pushing a back event.
 */
using System;
using JetBrains.Annotations;
using Assets.Code.Init;
using static Assets.Code.Init.PurchasesInitPartFKRs;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Factories;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Assets.Code.Currency;
using static Assets.Code.GameType.GameIAPs;
using ScreenWithCoinsViewOpt = com.beltelor.TLPLib.Functional.Option<Assets.Code.Screens.IScreenWithCoinsView>;
using Assets.Code.Ads;

namespace Assets.Code.Screens.Shop {
    using com.beltelor.TLPLib.Reactive;
    public class ShopScreen : ScreenBehaviour {
        public class Init : DefaultScreen {

            public enum ShopTab : byte {
                Coins,
                Gems,
                Boosts
            }
            private readonly ShopScreen backing;
            private readonly IObservable<Unit> currencyAnimationCompleted;
            private readonly ShopDialogBinding.Init shopDialogInit;
            /// <summary>
            /// Holds the latest animation-completion subscription so onLeave can cancel it; each
            /// new animation replaces the stored value.
            /// </summary>
            private IDisposable sub = F.emptyDisposable;

            public override void onLeave()
            {
                sub.Dispose();
                base.onLeave();
            }

            public Init(
              ShopScreen backing,
              ScreensInitPart.ShopDialog createShopDialog,
              IObserver<ScreenEvent> eventStream,
              AdsSubsystem subsystem,
              VirtualCoinsModule.Init coinsModule,
              Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt
            )
              : base(ScreensEnum.Shop, null) {
                this.backing = backing;

                var _currencyAnimationCompleted = new Subject<Unit>();
                this.currencyAnimationCompleted = _currencyAnimationCompleted;
                // The callback passed to the dialog picks the animation by purchase type: coin
                // IAPs animate the coins module, and premium IAPs animate the premium module when
                // one exists.
                shopDialogInit = createShopDialog.Invoke(
                  this, backing.transform, e => e.voidFold(
                    coinsIAP => animateCoinIconAmount(
                       coinsIAP.totalAmount, coinsModule.transferBinding.strict, coinsModule.model
                    ),
                    premiumCurrencyIAP => {
                      if (premiumCurrencyModuleOpt.valueOut(out var module)) {
                        animateCoinIconAmount(
                          premiumCurrencyIAP.totalAmount, module.transferBinding.strict, module.model
                        );
                      }
                      else {
                        Log.d.error($"Premium currency was bought, but {nameof(premiumCurrencyModuleOpt)} is None");
                      }
                    }
                  )
                );
                // The reward amount is the gap between saved and displayed coins; for example,
                // saved 150 and shown 100 animates 50.
                shopDialogInit.buyCoinsDialogBinding.coinsForRewardedAdCollected.subscribe(
                  backing.gameObject, _ => animateCoinIconAmount(
                     coinsModule.model.savedValue - coinsModule.model.viewValue, coinsModule.transferBinding.strict, coinsModule.model
                  )
                );
                
                foreach (var b in shopDialogInit.closeButtonClick)
                    b.subscribe(backing.gameObject, _ => backButtonClicked(_));
                foreach (var b in shopDialogInit.overridenBackButtonOpt)
                    b.onClick.subscribe(backing.gameObject, _ => backButtonClicked(_));

                // Uses the local function's own Unit parameter so it can serve both as the
                // close-button and the back-button subscriber.
                void backButtonClicked(Unit _) {
                    if (subsystem.welvinor.valueOut(out var welvinorValue)) {
                      welvinorValue.showInterstitial(InterstitialPlacements.STORE_EXIT);
                    }
                    eventStream.push(ScreenEventBackClicked.default_);
                }
                
                // Once the animation's future completes, the displayed value is snapped to the
                // saved value. The completion of the value it yields then pushes to
                // currencyAnimationCompleted, which listeners receive.
                void animateCoinIconAmount(int amount, CurrencyTransferBinding.Init currencyTransfer, CurrencyModel model) {
                  currencyTransfer.animateCurrency(amount)
                    .onComplete(f => {
                      model.viewValue = model.savedValue;
                      sub = f.onCompleteCancellable(_ => _currencyAnimationCompleted.push(F.unit));
                    });
                }
            }

            public override GameObject gameObject => backing.gameObject;
            /// <summary>
            /// Disabled whenever the dialog supplies its own back button, so the system back action
            /// does not also fire.
            /// </summary>
            public override bool backButtonEnabled => shopDialogInit.overridenBackButtonOpt.isNone;
            [UsedImplicitly]
            public class InitEphemeral : ForwardedScreen<Init>, GameUsableScreen, IScreenWithCoinsView {

                private readonly DisposableTracker tracker = new DisposableTracker();
                private readonly Action runOnDispose;

                /// <summary>
                /// The tracker is disposed first, so afterPurchase can no longer run while the
                /// caller's dispose action executes.
                /// </summary>
                public void Dispose() {
                    tracker.Dispose();
                    runOnDispose?.Invoke();
                }

                public InitEphemeral(Init backing, ShopTab tabToOpen, Action runOnDispose = null, Action afterPurchase = null) : base(backing) {
                    this.runOnDispose = runOnDispose;
                    // Writing the shared tab state here switches panels immediately, so each visit
                    // opens on the tab the caller asked for.
                    backing.shopDialogInit.openedTab.value = tabToOpen;
                    backing.currencyAnimationCompleted.subscribe(tracker, _ => afterPurchase?.Invoke());
                }

                public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
                public IRxVal<bool> expViewEnabled => RxVal.cached(false);
                /// <summary>
                /// Shows the premium currency counter only when a gems panel was actually built.
                /// </summary>
                public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(backing.shopDialogInit.buyGemsDialogBindingOpt.isSome);
                public ScreenWithCoinsViewOpt asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);
            }
        }
    }
}
