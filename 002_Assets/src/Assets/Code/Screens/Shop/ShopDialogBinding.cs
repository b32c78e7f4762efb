/*
 * Wires the shop dialog's tab buttons and per-currency purchase panels into one reactive tab
 * state. The MonoBehaviour holds optional, inspector-set references to UI pieces. Its nested Init
 * builds a child binding for each panel that can run, using those references plus the purchase, ad
 * and analytics services passed in. Clicking a tab button writes the tab into openedTab. A
 * subscription on openedTab then switches exactly one panel on and the rest off. All click and tab
 * subscriptions live in one tracker, so disposing Init releases them together.
 */
using System;
using System.Collections.Immutable;
using JetBrains.Annotations;
using Assets.Code.Experience;
using static Assets.Code.Init.PurchasesInitPartFKRs;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using static Assets.Code.GameType.GameIAPs;
using Assets.Code.Currency;
using Assets.Code.Configuration;

namespace Assets.Code.Screens.Shop {
    using com.beltelor.TLPLib.Reactive;
    public class ShopDialogBinding : MonoBehaviour {
        [SerializeField] [NotNull] private UnityOptionUIClickForwarder _coinsButton;
        [SerializeField] [NotNull] private UnityOptionUIClickForwarder _gemsButton;
        [SerializeField] [NotNull] private UnityOptionUIClickForwarder _boostsButton;
        [SerializeField] [NotNull] private BuyCoinsDialogBinding _buyCoinsDialogBinding;

        public BuyCoinsDialogBinding buyCoinsDialogBinding {
            get { return _buyCoinsDialogBinding; }
        }
        [SerializeField] [NotNull] private BuyCurrencyDialogBindingOpt _gemsDialogBindingOpt;

        public BuyCurrencyDialogBindingOpt gemsDialogBindingOpt {
            get { return _gemsDialogBindingOpt; }
        }
        [SerializeField] [NotNull] private BuyExperienceBoostBindingOpt _buyExpBoostBindingOpt;

        public BuyExperienceBoostBindingOpt buyExpBoostBindingOpt {
          get { return _buyExpBoostBindingOpt; }
        }

        /// <summary>
        /// Optional close button; when present, its click stream is exposed through
        /// Init.closeButtonClick for the owning screen to subscribe to.
        /// </summary>
        [SerializeField] [NotNull] private UnityOptionUIClickForwarder closeButtonOpt;
        /// <summary>
        /// Optional replacement for the system back button; its presence is passed through
        /// unchanged and read by the screen as a whole.
        /// </summary>
        [SerializeField] [NotNull] private UnityOptionUIClickForwarder _overridenBackButtonOpt;

        /// <summary>
        /// Runtime state for one opened shop dialog; it owns every subscription it makes through
        /// tracker, and Dispose ends them.
        /// </summary>
        public class Init : IDisposable {
            public void Dispose() { tracker.Dispose(); }

            private readonly IDisposableTracker tracker = new DisposableTracker();

            public readonly BuyCoinsDialogBinding.Init buyCoinsDialogBinding;
            public readonly Option<BuyCurrencyDialogBinding.Init> buyGemsDialogBindingOpt;
            /// <summary>
            /// Shared tab state that starts on Coins; both the tab buttons and callers outside this
            /// class write it, and the subscription below reacts to each change.
            /// </summary>
            public readonly IRxRef<ShopScreen.Init.ShopTab> openedTab = RxRef.a(ShopScreen.Init.ShopTab.Coins);
            public readonly Option<IObservable<Unit>> closeButtonClick;
            public readonly Option<UIClickForwarder> overridenBackButtonOpt;

            public Init(
                ShopDialogBinding backing,
                 
                IScreen<ScreensEnum> screen,
                Future<ITLPSupportedIAB> iabF,
                VirtualCoinsModule.Init coinsModule, 
                Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,


                Option<ExpBoostIAP> expBoostIapOpt,
                Subject<BuyingCurrency> buyCurrencyButtonPressed,
                Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess,
                IRxVal<bool> adsDisabled,
                RewardedAds ads, 
                FreeCoinsForRewardedAd coinsForRewardedAd,
                LORVARELAnalytics analytics,
                IObserver<Assets.Code.Screens.Events.ScreenEvent> eventStream,
                LazyVal<DialogFactory> dialogFactory
            ) {
                closeButtonClick = backing.closeButtonOpt.value.map(clickForwarder => clickForwarder.onClick);
                overridenBackButtonOpt = backing._overridenBackButtonOpt.value;

                // The coins panel is required, so it is built unconditionally, unlike the gems and
                // boost panels that follow.
                buyCoinsDialogBinding = new BuyCoinsDialogBinding.Init(
                    backing._buyCoinsDialogBinding,
                  
                    screen,
                    iabF,
                    coinsModule.iaps, buyCurrencyButtonPressed, onPurchaseSuccess, adsDisabled,
                    ads, coinsModule.model, coinsForRewardedAd,
                    analytics,
                    dialogFactory
                );
                // A gems panel in the scene without a premium currency module, or the reverse, is
                // only logged; construction continues and the gems binding below ends up None.
                if (backing._gemsDialogBindingOpt.value.isSome != premiumCurrencyModuleOpt.isSome) {
                    Log.d.error(
                        $"{nameof(backing._gemsDialogBindingOpt)} option value : {backing._gemsDialogBindingOpt.value} does not match with" +
                        $"{nameof(premiumCurrencyModuleOpt)} option value : {premiumCurrencyModuleOpt}"
                    );
                }
                // flatMap plus map yields Some only when both the scene binding and the module
                // exist; the premium IAPs are upcast so the generic currency dialog can take them
                // as plain currency IAPs.
                buyGemsDialogBindingOpt = backing._gemsDialogBindingOpt.value.flatMap(b =>
                    premiumCurrencyModuleOpt.map(module => new BuyCurrencyDialogBinding.Init(
                        b,
                        
                        iabF, buyCurrencyButtonPressed,
                        onPurchaseSuccess, module.model,
                        module.iaps.upcast<VirtualPremiumCurrencyIAP, VirtualCurrencyIAP>().ToImmutableArray(),
                        adsDisabled
                    ))
                );
                // Same rule as for gems: a mismatch between the boost IAP and its scene binding is
                // logged, and the boost panel is then simply not created.
                if (expBoostIapOpt.isSome != backing._buyExpBoostBindingOpt.value.isSome) {
                    Log.d.error($"{nameof(expBoostIapOpt)} option state does not match {nameof(backing.buyExpBoostBindingOpt)} option state");
                }
                // Kept local rather than stored as a field; after construction it is reachable
                // only through the tab subscription below.
                var buyExpBoostBindingOpt = backing._buyExpBoostBindingOpt.value.flatMap(b =>
                  expBoostIapOpt.map(iap => new BuyExperienceBoostBinding.Init(
                    b, iabF, iap, eventStream
                  )
                ));

                bindButtonClick(backing._coinsButton,  ShopScreen.Init.ShopTab.Coins);
                bindButtonClick(backing._gemsButton, ShopScreen.Init.ShopTab.Gems);
                bindButtonClick(backing._boostsButton, ShopScreen.Init.ShopTab.Boosts);

                // Each emitted tab activates its panel and deactivates the others; for example,
                // Gems turns off coins and boosts and turns on gems if that panel exists.
                openedTab.subscribe(tracker, _state => {
                    buyCoinsDialogBinding.setDialogActive(_state == ShopScreen.Init.ShopTab.Coins);
                    foreach (var b in buyGemsDialogBindingOpt) b.setDialogActive(_state == ShopScreen.Init.ShopTab.Gems);
                    foreach (var b in buyExpBoostBindingOpt) b.setActive(_state == ShopScreen.Init.ShopTab.Boosts);
                    // Selecting a tab whose panel was never built leaves every panel inactive, so
                    // the case is logged instead of failing.
                    if (_state == ShopScreen.Init.ShopTab.Gems) {
                        if (buyGemsDialogBindingOpt.isNone) {
                            Log.d.error($"Tried to open gemsDialog, but {nameof(buyGemsDialogBindingOpt)} is None");
                        }
                    }

                    if (_state == ShopScreen.Init.ShopTab.Boosts) {
                        if (buyExpBoostBindingOpt.isNone) {
                            Log.d.error($"Tried to open experienceBoostBinding, but {nameof(buyExpBoostBindingOpt)} is None");
                        }
                    }
                });

                // Buttons absent from the scene add no subscription; present ones overwrite
                // openedTab on every click, even when that tab is already open.
                void bindButtonClick(UnityOptionUIClickForwarder button, ShopScreen.Init.ShopTab tabToOpen) {
                    foreach (var b in button.value) {
                        b.onClick.subscribe(tracker, _ => {
                            openedTab.value = tabToOpen;
                        });
                    }
                }
            }
        }
    }
}
