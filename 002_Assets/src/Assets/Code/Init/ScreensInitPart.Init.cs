/*
 * Sets up the menus and their navigation in one call to init: it builds the more-games module, the
 * screens binding and the screen controller, then ties the controller's active screen to the
 * backgrounds, analytics, the back button and the subscription banner. Screen events from the
 * controller pass one filter that drops an event arriving in the same frame as a handled one, or
 * while the active screen blocks events, before they reach the flows part's handlers. The
 * settings' no-ads button and the start screen's promo are shown or hidden from ads, billing and
 * offerwall state. initFlows runs before screenChanged is subscribed, because screenChanged reads
 * cmcInScreens and loadState, which initFlows sets.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Screens.PlayUI;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using static Code.Screens.AboutScreen;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using static com.beltelor.TLPLib.Extensions.UIExts;
using static com.beltelor.TLPLib.Reactive.ObservableOps;
using DataCollectionConsent = com.beltelor.ObroVia.user_consent.DataCollectionConsent;

namespace Assets.Code.Init {
  public abstract partial class ScreensInitPart {
    /// <summary>
    /// The fields set here (moreGames, screens, sc, subscriptionOpt, backButton, showNoAdsButton)
    /// are read by the flows part and the purchases part, so those reads need this call to have run
    /// first.
    /// </summary>
    public virtual void init(
      Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor,
      IRxRef<bool> cmcInScreens, Promise<Fn<CurrentScreenInfo>> screenDataP,
      ITiming timing, IRxVal<bool> subscribedToValsaViaKids,
      IRxRef<float> cameraBackgroundScale, DataCollectionConsent lawSet
    ) {
      using (timing.frameScope("moreGames")) {
        moreGames = new Assets.Code.GameType.TryMoreGamesLORVARELModule.Init(
          gameData.tryMoreGamesLORVARELModule, analytics,
          args.lorvarelXPromoConfig, eventStream, canvasCamera,
          controllerMouseCursor.cursorPosition, gameData.voiceOver.flatMap(sm => sm.finishedAllLevels),
          subscribedToValsaViaKids
        );
      }
      using (timing.frameScope("screens")) {
        // Some only when gameData is a DataForGameTypeFKR; for other game types the shop button
        // and the level coins and premium currency data handed to the binding are none.
        var fkrGameDataOpt = F.opt(gameData as DataForGameTypeFKR);
        // moreGames.screens joins the additional screens here, so moreGames has to be built first;
        // the mini-games world maker is passed only when miniGamesOpt has a value.
        screens = new ScreensBinding.Init(
          args.screens, additionalScreens.Concat(moreGames.screens),
          start => new StartScreen.Init(
            start, args.lorvarelXPromoConfig, gameData.logoUI, gameData.playIcon, eventStream,
            args.ggPromotion, createStartScreenMiniGamesButton, args.mainArgs.unlockedFeatures,
            args.mainArgs.gpsBinding, args.leaderboardsAchievementsOpt, analytics, gamePrefs,
            adsPart.adsDisabled, adsPart.rewardedAds, gameData.settingsButton, gameData.aboutButtonOpt,
            // The purchases part opens the game type's shop from it.
            fkrGameDataOpt.flatMap(_ => _.shopButtonOpt.value),
            enableCoinsView: maybeCoinsModuleOpt.isSome
          ),
          settings => new SettingsScreen.Init(settings, iabOpt, analytics, eventStream, dialogFactory),
          parentalGate => new ParentalGateScreen.Init(parentalGate, analytics, dialogFactory, eventStream),
          wModels, selectedWorld, analytics, args.gameConfig,
          args.gameConfigCommon, adsPart.rewardedAds, runOnEveryScreen,
          eventStream, gameData.gamePrefabs.revivePopupPrefab,
          gameData.voiceOver.flatMap(sm => sm.watchAdToGetMoreCoins), args.mainCamera, canvasCamera,
          controllerMouseCursor.cursorPosition, dialogFactory,
          args.carUnlocksController, args.ggPromotion,
          miniGamesOpt.SelectMany(miniGamesInitData => createMinigamesWorld, (miniGames, createMiniGamesWorldFn) => createMiniGamesWorldFn),
          iabOpt,
          args.carMaterialFactory, lawSet,
          gameData.promoImage.value,
          gameData.gamePrefabs.worldSelectButtonPrefab,
          gameData.gamePrefabs.buyAllBannerPrefab,
          gameData.maybeFreeCoinsPopup,
          gameData.settingsSreen,
          gameData.aboutScreen,
          args.canvasTransform,
          fkrGameDataOpt.map(_ => _.currencyModule.levelCoinsData),
          fkrGameDataOpt.flatMap(_ => _.currencyModule.levelPremiumCurrencyDataOpt.value),
          maybeCoinsModuleOpt,
          maybePremiumCurrencyModuleOpt,
          levelUpModule,
          selectedCar, gameData.voiceOver.flatMap(sm => sm.weaponSelectSound.value),
          args.gamePrefs,
          adsPart.ads.beltarix.map<Fn<Future<Unit>>>(maybeBeltarixF_ => () =>
            Future.a<Unit>(p => {
              // With Beltarix ads but no current instance, the future completes at once, so callers
              // never wait on a permission prompt that will not be shown.
              if (maybeBeltarixF_.value.valueOut(out var beltarixF_))
                beltarixF_.askForPermissions.strict.onComplete(_ => p.complete(F.unit));
              else
                p.complete(F.unit);
            })
          )
        );
      }
      // The subscription banner shows over the start screen where the store has subscriptions.
      subscriptionOpt = args.mainArgs.subscriptions.map(handler => new SubscriptionBinding.Init(
        screens.subscriptionPrefab.clone(parent: additionalButtonsPanel), analytics, handler.subscriptionActive,
        handler.contactingServer, args.gameConfigCommon.subscriptionData, args.lorvarelXPromoConfig.future.value, tracker
      ));
      // On the start screen the banner shows its top bar; on any other screen it is closed.
      foreach (var subscription in subscriptionOpt) isStartScreen.subscribe(tracker, start => subscription.setDisplayState(
        start ? SubscriptionBinding.DisplayState.TopBarVisible : SubscriptionBinding.DisplayState.Closed
      ));
      using (timing.frameScope("ScreenController")) {
        // The back-click filter calls ignoreBackPresses on each back press, so its answer can
        // change after init.
        sc = new Assets.Code.Screens.ScreenController(
          analytics,
          new InitialScreen(),
          eventStream,
          new ScreenController<GameUsableScreen, ScreenEvent, ScreensEnum>.IgnoreBackClicks(
            () => args.mainArgs.ignoreBackPresses()
          ),
          null, screenOf
        );
      }
      // Follows the selected world; the black background is on only while the active screen uses a
      // background and that world has colors, so a world with no colors keeps it off on every
      // screen.
      var mBackgroundColorsRx = selectedWorld.map(wm => wm.binding.backgroundColors.value);
      sc.active.zip(mBackgroundColorsRx, (screen, bgColors) =>
        screen.useBackground && bgColors.isSome
      ).subscribe(screens.blackBackground.gameObject, screens.blackBackground.gameObject.SetActive);
      mBackgroundColorsRx.subscribe(tracker, mBgColors => {
        // A world without colors sets nothing, leaving the previous world's colors in place.
        foreach (var bgColors in mBgColors) {
          backgrounds.setColors(bgColors);
        }
      });
      // The promise gets a function, not a snapshot: each call reads whatever screen is active at
      // that moment.
      screenDataP.complete(() => new CurrentScreenInfo(
        sc.active.value.analyticsScreenName(),
        sc.active.value.analyticsAdditionalData
      ));
      sc.active.subscribe(tracker, screen => LORVARELSettings.currentScreen = screen.analyticsScreenName().some());
      _cameraBackgroundScale = cameraBackgroundScale;
      backButton = gameData.gamePrefabs.backButton.clone(parent: additionalButtonsPanel);
      // On a screen with backButtonEnabled false a click does nothing; otherwise the button plays
      // its default click feedback and then the controller goes back.
      backButton.gameObject.uiClick().subscribe(backButton.gameObject, _ => {
        // Back clicks are ignored on screens that turn off the back button.
        if (sc.active.value.backButtonEnabled) {
          backButton.gameObject.simulateDefaultButtonClick();
          OnBackClicked();
        }
      });

      screens.start.startClick.subscribe(screens.start.gameObject, _ => this.sc.ForceGoTo(ScreensEnum.WorldSelect));

      // Reported each time the start screen becomes active, not only the first time.
      screens.start.onBecomeActiveObs.subscribe(screens.start.gameObject, _ => {
        analytics.progress(ProgressItemAction.WORLDMAP_WORLDS_IMPRESSED);
      });
 
      screens.levelFinished.onComplete(lf => { });
      screens.worldSelect.onComplete(_ => { });
      screens.levelSelect.onComplete(ls => { });

      // A frame count never equals Int32.MinValue, so the first event is never dropped by the
      // frame check.
      var lastScreenEventFrame = Int32.MinValue;
      // flatMap follows the blocker of whichever screen is active, so changing screens changes the
      // blocker.
      var blockScreenEvents = sc.active.flatMap(s => s.blockScreenEvents);
      sc.eventStream.subscribe(tracker, evt =>
      {
        // Only StartGame and events passed on to onScreenEvent stamp the frame; after one of them
        // every other event that frame is dropped. For example, two StartGame events in frame 300:
        // the first plays, the second is dropped. Revive and NextLevel are checked but do not
        // stamp, so several can run in one frame.
        if (lastScreenEventFrame == Time.frameCount) {
          Log.d.debug($"[ScreenEvent] blocked event {evt} due to event in this frame");
          return;
        }
        if (blockScreenEvents.value) {
          Log.d.debug($"[ScreenEvent] blocked event {evt} due to blockScreenEvents blocker");
          return;
        }
        
        switch (evt) {
          case ScreenEvent.StartGame se: 
            lastScreenEventFrame = Time.frameCount;
            StartGameClicked(se.worldIndex, promote50PercentPopup: false);
            break;
          case ScreenEvent.Revive _:
            ReviveClicked();
            break;
          // ScreenEvent.NextLevel goes straight to the next level; ScreenEventNextLevelClicked
          // instead goes through onScreenEvent, where goToOnNextPress can send it to another
          // screen.
          case ScreenEvent.NextLevel _:
            NextLevelClicked();
            break;
          default:
            lastScreenEventFrame = Time.frameCount;
            onScreenEvent(evt);
            break;
        }
      });

      // Set our banner play state.
      isBannerShowing.value = false;

      settingsButton = screens.start.settings;
      settingsButton.gameObject.uiClick().subscribe(settingsButton.gameObject, _ => sc.PushState(ScreensEnum.Settings));
      foreach (var aboutButton in screens.start.aboutButtonOpt) {
        aboutButton.uiClick().subscribe(aboutButton.gameObject, _ => sc.PushState(ScreensEnum.About));
      }

      // Set our no ads clicker, and subscribe to our no ads observable.
      var noAdsClicker = screens.settings.project(settings => settings.noAds);
      // Without an iab, or until billingSupported completes with a supported store, billing counts
      // as false.
      var billingSupported = iabOpt.map(a =>
        a.billingSupported.toRxVal().map(billingOpt => billingOpt.flatten().isSome)
      ).getOrElse(RxVal.cached(false));
      // True only while ads are not disabled and billing is supported; initFlows turns the
      // settings' no-ads button on and off with it.
      showNoAdsButton = 
        adsPart.adsDisabled
          .zip(billingSupported, (disabled, supported) => !disabled && supported);

      // The click goes through BuyAllClicked to onNoAdsClicked, which the purchases part turns
      // into a visit to the no-ads screen.
      noAdsClicker.onComplete(na => {
        na.onClick.subscribe(tracker, _ => BuyAllClicked());
      });

      sc.active
        .zip(selectedWorld, (screen, world) => F.t(screen, world))
        .subscribe(tracker, tuple => { });

      // The promo shows only with no banner showing, no offerwall button on the current screen, no
      // offerwall loaded, and a more-games URL in the build; any one of these failing hides it.
      isBannerShowing.zip(doShowOfferwallButton, adsPart.offerwallF.toRxVal(), (bannerShowing, showOfferwallButton, offerwallOpt) =>
        !bannerShowing && !showOfferwallButton && !offerwallOpt.isSome && GeneratedBuildInfo.moreGamesUrl.isSome
      ).subscribe(screens.start.gameObject, screens.start.setTLPXPromoVisible);

      // isActive is true when no level is playing (no play screen instance, or a paused one) and
      // the loading screen is not active; the value is only logged.
      PlayScreen.rxInstance.map(rx => rx.map(levelInit => levelInit.pauseState))
        .optFlatMap(pauseState => pauseState)
        .map(opt => opt.fold(false, ps => ps == PlayUI.PauseState.PLAYING))
        .zip(args.loading.isActive, (_isPlaying, _loadingActive) => 
                                      !_isPlaying && !_loadingActive)
        .subscribe(tracker, isActive => {
          Log.d.debug($"{(isActive ? "Activating" : "Deactivating") } no ads controller");
        });

      initFlows(cmcInScreens);
      sc.active.subscribe(tracker, screenChanged);

      selectedWorld.zip(sc.active, (world, screen) => F.t(world, screen)).subscribe(tracker, tuple => { });
    }
  }
}
