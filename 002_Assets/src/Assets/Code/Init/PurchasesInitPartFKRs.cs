/*
 * Wires coin spending and real-money currency purchases into the game's screens, on top of the
 * shared purchase setup in PurchasesInitPart. init attaches handlers to the world unlock,
 * customization and car select screens. Every coin purchase first goes through
 * checkIfItIsPossibleToBuyWithCoinsAndOfferMoreCoinsIfNot, which resolves a Future<bool>. When
 * that future is true, the item-specific buy method either asks for confirmation through buyDialog
 * or deducts the coins directly. onBillingSupported routes the currency views and the shop button
 * to the shop screen. It also turns each buyCurrencyButtonPressed event into a store purchase that
 * credits the chosen currency model on success.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.CarCustomization;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.Shop;
using Assets.Code.Screens.Unlock;
using Assets.Code.Utils;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.tlpiab.subscriptions;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Init {
    public class PurchasesInitPartFKRs : PurchasesInitPart {
        private readonly FKRsGameConfig gameConfig;
        /// <summary>
        /// Stream of requests to buy virtual currency with real money. It is only subscribed to
        /// inside onBillingSupported, so requests made before that subscription exists are not
        /// handled here.
        /// </summary>
        private readonly com.beltelor.TLPLib.Reactive.IObservable<BuyingCurrency> buyCurrencyButtonPressed;
        private readonly LazyVal<ShopScreen.Init> shopScreen;
        private readonly VirtualCoinsModule.Init coinsModule;
        /// <summary>
        /// None when the game has no premium currency; in that case no gem view is hooked up.
        /// </summary>
        private readonly Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt;

        public PurchasesInitPartFKRs(PurchasesInitPartArgs baseArgs, FKRsGameConfig gameConfig, com.beltelor.TLPLib.Reactive.IObservable<BuyingCurrency> buyCurrencyButtonPressed, LazyVal<ShopScreen.Init> shopScreen, VirtualCoinsModule.Init coinsModule, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt) : base(baseArgs) {
            this.gameConfig = gameConfig;
            this.buyCurrencyButtonPressed = buyCurrencyButtonPressed;
            this.shopScreen = shopScreen;
            this.coinsModule = coinsModule;
            this.premiumCurrencyModuleOpt = premiumCurrencyModuleOpt;
        }

        public override void init() {
            // The base setup runs first, so the members used below are initialised by the time
            // these handlers are attached.
            base.init();

            // With testing shortcuts enabled, the configured world unlock duration is replaced by
            // 600f.
            var unlockTime = TestingShortcuts.enabled ? 600f : gameConfig.generalKids.worldUnlockDuration;
            // Handlers attach once the lazily created world unlock screen is available, and their
            // subscriptions are bound to that screen's gameObject.
            screens.worldUnlock.onComplete(worldUnlockScreen => {
                worldUnlockScreen.watchedIncentivized.subscribe(
                    worldUnlockScreen.gameObject, _ => {
                        analytics.report(new AE_RVWatchedForWorld(selectedWorld.value.name));
                        analytics.report(new AE_WorldUnlock(selectedWorld.value.binding.worldName, AE_WorldUnlock.Type.WatchAds, true));
                        // The world is unlocked for the timed duration only. Navigation then
                        // returns to world select and moves forward to car select, so the player
                        // continues with the unlocked world.
                        selectedWorld.value.unlockTimed(unlockTime);
                        sc.backTo(screens.worldSelect.strict);
                        sc.goToNextScreen(screens.carSelect.strict.value);
                    }
                );

                worldUnlockScreen.buyWithCoins.gameObject.SetActive(true);

                var worldPrice = gameConfig.coins.worldCoinPrice;
                worldUnlockScreen.coinPrice.text = Str.s(worldPrice);
                worldUnlockScreen.buyWithCoins.onClick.subscribe(
                    worldUnlockScreen.gameObject, _ => {
                        // The world is captured before the asynchronous check. The purchase
                        // therefore applies to the world selected at click time, even if
                        // selectedWorld changes while a dialog or the shop is open.
                        var world = selectedWorld.value;
                        checkIfItIsPossibleToBuyWithCoinsAndOfferMoreCoinsIfNot(worldPrice, "buying_world", selectedWorld.value.name)
                            .onComplete(enoughCoins => {
                                if (enoughCoins) buyWorld(world, worldPrice);
                                // Reported for both outcomes, with enoughCoins as the result flag.
                                analytics.report(new AE_WorldUnlock(world.binding.worldName, AE_WorldUnlock.Type.PurchasedWithCoins, enoughCoins));
                            });
                    }
                );
            });

            // Runs only when screensInitPart is a ScreensInitPartFKR that has a customization
            // screen; otherwise the loop body never executes.
            foreach (var clientSelectScreen in F.opt(screensInitPart as ScreensInitPartFKR).flatMap(a => a.customizationScreenOpt))
                clientSelectScreen.onComplete(
                    screen => screen.unlockPartWithCoins.subscribe(
                        screen.gameObject, data =>
                            checkIfItIsPossibleToBuyWithCoinsAndOfferMoreCoinsIfNot(data.price, "buying_part", data.uniqueId).onComplete(
                                enoughCoins => {
                                    // Parts skip the confirmation dialog: buyPart deducts the
                                    // coins and unlocks the part immediately.
                                    if (enoughCoins) buyPart(data.uniqueId, data.price, data.unlock);
                                }
                            )
                    )
                );

            // Each new screen init emitted by screenRx first disposes the subscriptions made for
            // the previous one. This stops an old car select screen from still reacting to clicks.
            // Two screen variants get different unlock flows.
            void setupCarSelect(IRxVal<CarSelectScreenBase.Init> screenRx) {
                var carUnlocksSubscriptions = new DisposableTracker();
                screenRx.subscribe(tracker, init => {
                    carUnlocksSubscriptions.Dispose();
                    if (init is CarSelectScreen.Init carSelect) {
                        var carUnlocks = carSelect.carUnlocksData;

                        // The "unlock all content" button is wired only when lorvarelIabOpt has a
                        // value. On each click, buyAllClicked runs only if billing is supported at
                        // that moment.
                        foreach (var lorvarelIab in lorvarelIabOpt) {
                            carUnlocks.unlockAllContent.subscribe(
                                carUnlocksSubscriptions, _ => {
                                    foreach (var supportedIab in lorvarelIab.billingSupported.value.flatten())
                                        buyAllClicked(supportedIab, false);
                                }
                            );
                        }

                        carUnlocks.unlockCarWithCoins.subscribe(
                            carUnlocksSubscriptions, _ => {
                                var carUnlocksController = carUnlocks.controller;
                                // The price is read once per click, so the balance check and the
                                // confirmation dialog use the same number even if the controller's
                                // price changes meanwhile.
                                var unlockTimerToZeroPrice = carUnlocksController.currentPrice;
                                foreach (var car in carUnlocks.currentUnlockableCar) {
                                    checkIfItIsPossibleToBuyWithCoinsAndOfferMoreCoinsIfNot(unlockTimerToZeroPrice, "buying_unlock_timer", car.binding.uniqueIdentifier)
                                        .onComplete(enoughCoins => {
                                            // On confirmation, the coins are deducted and the
                                            // timer is set to zero. The remaining time at click
                                            // time goes into the analytics event.
                                            if (enoughCoins) buyCarUnlockTimerToZero(
                                                car, carUnlocksController.remainingUnlockTime.some(), unlockTimerToZeroPrice,
                                                () => { carUnlocksController.setTimerToZero(); }
                                            );
                                        });
                                }
                            }
                        );
                    } else if (init is CarSelectScreenSolvonor.Init solvoNorCarSelect) {
                        solvoNorCarSelect.unlockCarWithCoins.subscribe(
                            carUnlocksSubscriptions, car => {
                                var carSelectCfg = gameConfig.carSelectCfg;
                                // This variant has no timer: the lower bound of the configured
                                // price range is used as a flat price, and the remaining time is
                                // passed as None.
                                var price = carSelectCfg.newCarUnlockingModel.carUnlockPriceRange.from;
                                checkIfItIsPossibleToBuyWithCoinsAndOfferMoreCoinsIfNot(price, "buying_unlock", car.binding.uniqueIdentifier)
                                    .onComplete(enoughCoins => {
                                        if (enoughCoins) buyCarUnlockTimerToZero(
                                            car, Option<Duration>.None, price,
                                            () => {
                                                solvoNorCarSelect.carUnlockedSound.playIfSet();
                                                car.unlockPermanently();
                                            }
                                        );
                                    });
                            }
                        );
                    }
                });
            }
            screens.carSelect.onComplete(setupCarSelect);
        }

        /// <summary>
        /// Resolves true at once when the balance covers the price. Otherwise it reports the
        /// shortfall. If billing is supported, it asks whether to get more coins; a refusal
        /// resolves false. Without billing, it only shows an information dialog and resolves false.
        /// Example: with a balance of 80 and a price of 100, buying 50 coins in the shop gives 130
        /// ≥ 100, so the result is true.
        /// </summary>
        private Future<bool> checkIfItIsPossibleToBuyWithCoinsAndOfferMoreCoinsIfNot(int price, string analyticsContext, string itemName) {
            if (coinsModule.model.value >= price) return Future.successful(true);

            analytics.report(new AE_NotEnoughCoins(analyticsContext, itemName));

            if (lorvarelIabOpt.flatMap(a => a.billingSupported.value.flatten()).isSome)
                return BuyBoxScreen.notEnoughCoinsDialog(dialogFactory.strict)
                    .flatMap(
                        result => {
                            if (!result) return Future.successful(false);

                            // The shop is opened on the Coins tab and the future stays pending
                            // until one of the two callbacks settles it. The first callback uses
                            // tryComplete(false), which has no effect if the promise is already
                            // settled.
                            return Future<bool>.async(promise => {
                                sc.goToNextScreen(new ShopScreen.Init.InitEphemeral(
                                    shopScreen.strict, ShopScreen.Init.ShopTab.Coins,
                                    () => { promise.tryComplete(false); },
                                    () => {
                                        // The balance is checked again after the shop interaction,
                                        // so the result reflects any coins just bought. The method
                                        // then navigates back out of the shop.
                                        promise.complete(coinsModule.model.value >= price);
                                        sc.back();
                                    }
                                ));
                            });
                        }
                    );
            BuyBoxScreen.notEnoughCoinsInfo(dialogFactory.strict);
            return Future.successful(false);
        }

        /// <summary>
        /// Shows a yes/no question built from the price and action text. Yes deducts the price and
        /// then runs unlockAction. reportAnalytics is only called here with false; buyWorld reports
        /// its own success from inside unlockAction.
        /// </summary>
        private void buyDialog(Act<bool> reportAnalytics, Action unlockAction, int price, string action) {
            var buttonYes = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("Yes", ModalDialog.ButtonType.POSITIVE),
                new ModalDialog.BA_Code(() => {
                    // Coins are deducted before the unlock action runs.
                    coinsModule.model.value -= price;
                    unlockAction();
                })
            );

            // The same action object serves as the No button and as createQuestion's final
            // argument, so both paths report false the same way.
            var buttonNoAction = new ModalDialog.BA_Code(() => reportAnalytics(false));
            var buttonNo = new ModalDialog.ButtonData(
                new ModalDialog.ButtonCommonData("No", ModalDialog.ButtonType.NEGATIVE),
                buttonNoAction
            );

            dialogFactory.strict.createQuestion(
                $"Are you sure you want to spend {price} coins to {action}?",
                buttonYes, buttonNo, buttonNoAction);
        }

        private void buyWorld(WorldModel world, int price) {
            buyDialog(success => {
                analytics.report(new AE_WorldUnlockConfirmation(world.name, AE_WorldUnlockConfirmation.Method.Coins, success, price));
            }, () => {
                world.unlockPermanently();
                ((Act<bool>)(success => {
                    analytics.report(new AE_WorldUnlockConfirmation(world.name, AE_WorldUnlockConfirmation.Method.Coins, success, price));
                }))(true);
                // Like the timed unlock, the flow returns to world select and then opens car
                // select.
                sc.backTo(screens.worldSelect.strict);
                sc.goToNextScreen(screens.carSelect.strict.value);
            }, price, "buy this world");

            // This is reported when the dialog is created, regardless of the player's answer.
            analytics.report(new AE_Coins(false, price, AE_Coins.Action.WorldPurchase));
        }

        private void buyCarUnlockTimerToZero(CarsSkinModel car, Option<Duration> timeRemaining, int price, Action unlockCar) {
            // Declining reports AE_CarUnlockedByUser with false. Confirming deducts the price and
            // runs the caller's unlock action.
            buyDialog(success => { analytics.report(new AE_CarUnlockedByUser(success, timeRemaining, price, AE_UnlockedByUser.Method.Coins, car.binding.uniqueIdentifier)); }, unlockCar, price, "unlock this car");
        }

        private void buyPart(string uniqueId, int price, Action unlockPart) {
            analytics.report(new AE_Coins(false, price, AE_Coins.Action.CarPart));

            // There is no confirmation here: the caller has already checked the balance, so the
            // coins are subtracted straight away.
            coinsModule.model.value -= price;
            unlockPart();
        }

        /// <summary>
        /// Event payload for buyCurrencyButtonPressed. It carries the store item, the currency
        /// model to credit, and a callback that receives the concrete IAP type after a successful
        /// purchase.
        /// </summary>
        public struct BuyingCurrency : IEquatable<BuyingCurrency> {
            public readonly VirtualCurrencyIAP iap;
            public readonly CurrencyModel model;
            public readonly Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onSuccess;

            public BuyingCurrency(VirtualCurrencyIAP iap, CurrencyModel model, Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onSuccess) {
                this.iap = iap;
                this.model = model;
                this.onSuccess = onSuccess;
            }

            public override string ToString() => $"BuyingCurrency(iap: {iap}, model: {model}, onSuccess: {onSuccess})";

            public override int GetHashCode() {
                unchecked {
                    // Fields are combined as (h * 397) ^ next, with null fields contributing 0.
                    // unchecked lets the multiplication wrap around instead of throwing on
                    // overflow.
                    var hashCode = iap == null ? 0 : iap.GetHashCode();
                    hashCode = (hashCode * 397) ^ (model == null ? 0 : model.GetHashCode());
                    hashCode = (hashCode * 397) ^ (onSuccess == null ? 0 : onSuccess.GetHashCode());
                    return hashCode;
                }
            }

            /// <summary>
            /// Compares each field with its own Equals. For onSuccess this is delegate equality.
            /// </summary>
            public bool Equals(BuyingCurrency other) => iap.Equals(other.iap) && model.Equals(other.model) && onSuccess.Equals(other.onSuccess);

            public override bool Equals(object obj) {
                if (ReferenceEquals(null, obj)) return false;
                // Only a boxed BuyingCurrency can be equal; any other type yields false.
                return obj is BuyingCurrency && Equals((BuyingCurrency) obj);
            }

            public static bool operator ==(BuyingCurrency left, BuyingCurrency right) => left.Equals(right);

            public static bool operator !=(BuyingCurrency left, BuyingCurrency right) => !left.Equals(right);
        }

        protected override void onItemPurchaseComplete(ITLPSupportedIAB iab, IAP iap, bool purchaseSuccessful) {
            // Records the current coin balance and the amount only when the item is a
            // VirtualCurrencyIAP, otherwise None. It also records the price for the active store
            // kind as a string and the active screen's analytics name.
            analytics.report(new AE_StoreIAP(
                args.screensInitPart.args.gamePrefs, coinsModule.model.value, Option<CarsSkinModel>.None, purchaseSuccessful,
                F.opt(iap as VirtualCurrencyIAP).map(a => a.amount),
                iap.price(iab.store.storeKind).ToString().some(),
                sc.active.value.analyticsScreenName()
            ));
        }

        protected override void onBillingSupported(Option<ISubscriptionHandler> subscriptions, ITLPSupportedIAB iab, ImmutableArray<WorldModel> wModels, LazyVal<UIClickForwarder> noAdsButton) {
            // The base billing setup runs before the currency-specific wiring.
            base.onBillingSupported(subscriptions, iab, wModels, noAdsButton);

            void setupCoinView(GameCurrencyView.Init view) {
                view.onViewClick.subscribe(tracker, _ => {
                    analytics.report(new AE_MainMenu(AE_MainMenu.Button.CoinsView));
                    // A coin view click always opens the shop on the Coins tab.
                    sc.goToNextScreen(new ShopScreen.Init.InitEphemeral(shopScreen.strict, ShopScreen.Init.ShopTab.Coins));
                });
            }
            setupCoinView(coinsModule.view.strict);
            // The shop button is optional on the start screen; when it is absent, nothing is
            // wired.
            foreach (var shopButton in screens.start.shopButtonOpt)
                shopButton.uiClick().subscribe(tracker, _ => {
                    analytics.report(new AE_MainMenu(AE_MainMenu.Button.Shop));
                    sc.goToNextScreen(new ShopScreen.Init.InitEphemeral(shopScreen.strict, ShopScreen.Init.ShopTab.Coins));
                });

            // Runs at most once, and only when a premium currency module was supplied.
            foreach (var premiumCurrencyModule in premiumCurrencyModuleOpt) {
                void setupGemView(GameCurrencyView.Init view) {
                    view.onViewClick.subscribe(
                        tracker, _ => {
                            analytics.report(new AE_MainMenu(AE_MainMenu.Button.PremiumCurrencyView));
                            // A gem view click opens the shop on the Gems tab instead.
                            sc.goToNextScreen(new ShopScreen.Init.InitEphemeral(shopScreen.strict, ShopScreen.Init.ShopTab.Gems));
                        }
                    );
                }
                setupGemView(premiumCurrencyModule.view.strict);
            }

            shopScreen.onComplete(
                s => s.onBecomeActiveObs.subscribe(s.gameObject, _ => iab.trackStoreView())
            );

            buyCurrencyButtonPressed.subscribe(
                tracker, buyingCurrency => {
                    // Runs the shared purchase flow, with parental gate and dialogs, for the
                    // requested currency item.
                    purchaseItem(sc, useParentalGate, analytics, iab, buyingCurrency.iap, screens, dialogFactory)
                        .onComplete(
                            purchaseSuccessful => {
                                // A failed or cancelled purchase leaves the balance untouched.
                                if (!purchaseSuccessful) return;
                                var count = buyingCurrency.iap.totalAmount;
                                // The item's total amount is added to the saved value and then
                                // written to disk. For example, a saved value of 120 plus a
                                // totalAmount of 500 gives 620.
                                buyingCurrency.model.savedValue += count;
                                CurrencyModel.saveOnDisk();
                                // onSuccess receives the concrete IAP type. A VirtualCurrencyIAP
                                // of any other type is still credited, but nothing is reported and
                                // no callback is made.
                                switch (buyingCurrency.iap) {
                                    case VirtualCoinsIAP coinsIap:
                                        analytics.report(new AE_Coins(true, count, AE_Coins.Action.CoinPurchase));
                                        buyingCurrency.onSuccess(coinsIap);
                                        break;
                                    case VirtualPremiumCurrencyIAP premiumIap:
                                        analytics.report(new AE_PremiumCurrency(true, count, AE_PremiumCurrency.Action.PremiumCurrencyPurchase));
                                        buyingCurrency.onSuccess(premiumIap);
                                        break;
                                }
                            }
                        );
                }
            );
        }
    }
}
