/*
 * Builds a stripped-down level-finished screen whose Init receives only the event stream and
 * rewarded ads, with no coin, level-up or premium-currency modules. prepareForShowing stores the
 * show sequence as a closure in workflow, and onEnter later runs it, so prepareForShowing must
 * come first.
 */
using System;
using Assets.Code.Configuration;
using Assets.Code.Experience;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.LevelFinish;
using Assets.modules.module_sounds;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.TLPLib.Reactive;
using Assets.Code.Cars.Customizable;
using Assets.Code.Currency;

namespace Assets.Code.Screens.Forwarded {
using com.beltelor.TLPLib.Reactive;
// LevelFinishedScreenNoCoins
public class LevelFinishedScreenNoCoins: LevelFinishedScreen {
    /// <summary>
    /// Only this screen, the event stream and the ads are handed to Init; every other argument is
    /// ignored by this variant.
    /// </summary>
    public override LevelFinishedScreenNormal.Init createScreen(IObserver<ScreenEvent> eventStream, WorldModel world, IGameSpecificConfig config, GameConfigCommon commonConfig, LORVARELAnalytics analytics, Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads, CarMaterialFactory carMaterialFactory, Option<FreeCoinsPopupPrefab> freeCoins, Option<LevelUpModule.Init> levelUpModule, Option<VirtualCoinsModule.Init> coinsModuleOpt, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt, Option<Fn<Future<Unit>>> permissionAskerOpt) {
        return new LevelFinishedScreenNoCoins.Init(
            this, eventStream, ads
        );
    }

    public class Init : LevelFinishedScreen.Init {
        /// <summary>
        /// A home click always emits the one shared ScreenEventHomeClicked instance.
        /// </summary>
        protected override ScreenEvent onHomeClicked { get {
            return ScreenEventHomeClicked.instance;
        } }

        public Init(
            LevelFinishedScreenNoCoins backing, IObserver<ScreenEvent> eventStream, RewardedAds ads
        ) : base(backing, eventStream, ads) {}

        public override void prepareForShowing(
            Either<ExtraLevelId, LevelId> levelId, LevelCompletedNormalData data
        ) {
            base.prepareForShowing(levelId, data);

            // The sequence is wrapped in a closure so that nothing animates until onEnter runs it.
            // On a win, refreshTimers and showStars start after the complete screen and are zipped
            // into one Unit. On a loss only refreshTimers follows the failed screen. Both paths
            // then show the buttons and rate-us prompt.
            workflow = () => {
                return (
                    data.commonData.state.isWon() ?
                        showCompleteScreen().flatMap(_ => refreshTimers(data).zip(
                            showStars(), (__, ___) => Unit.instance
                        )) :
                        showFailedScreen().flatMap(_ => refreshTimers(data))
                ).flatMap(_ => showButtonsAndRateUs());
            };
        }

        public override void onEnter() {
            base.onEnter();
            // This assumes prepareForShowing already assigned workflow; base.onEnter runs before
            // the sequence starts.
            workflow();
        }
    }
}

}
