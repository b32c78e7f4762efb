/*
 * Unity component that holds the scene's fixed screens and two backgrounds, and whose nested Init
 * turns them into screen initializers for the rest of the game. Apart from the start screen, which
 * is built at once, each screen is wrapped in a named lazy value and made only when first needed.
 * The lazy screens, together with any extra ones passed in, are gathered into allScreens. Each
 * screen is deactivated and passed to a shared callback when it is created. Car select, level
 * select and level finished come from per-world prefabs: when the selected world changes, the old
 * instance is disposed and destroyed, and a new one is cloned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Screens.Unlock;
using Assets.Code.UI;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using Code;
using Code.Screens;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code.Screens {
  using com.beltelor.TLPLib.Reactive;
  public class ScreensBinding : MonoBehaviour {
    [SerializeField] StartScreen start;
    [SerializeField] WorldSelectScreen worldSelect;
    [SerializeField] WorldUnlockScreen worldUnlock;
    [SerializeField] NoAdsScreen noAds;
    [SerializeField] PlayScreen play;
    [SerializeField] ParentalGateScreen parentalGate;
    /// <summary>
    /// Two full-screen images whose colours setColors replaces with a world's top and bottom
    /// colours.
    /// </summary>
    [SerializeField] Image blackBackground, whiteBackground;
    [SerializeField] SubscriptionBinding subscriptionPrefab;

    /// <summary>
    /// Builds every screen initializer from the serialized references and the game services passed
    /// to its constructor; backing must be the ScreensBinding whose fields are read here.
    /// </summary>
    public class Init {
      readonly ScreensBinding backing;
      readonly Act<IScreen<ScreensEnum>> runOnEveryScreen;
      readonly GamePrefs gamePrefs;
      /// <summary>
      /// Kept here and also passed into the level finished screen when it is created for a world.
      /// </summary>
      readonly Option<Fn<Future<Unit>>> finishScreenPermissionAsker;

      public StartScreen.Init start { get; }
      /// <summary>
      /// Lazy reactive values whose current screen is rebuilt for each selected world by
      /// worldBoundedScreen.
      /// </summary>
      public readonly LazyVal<IRxVal<CarSelectScreenBase.Init>> carSelect;
      public readonly LazyVal<IRxVal<LevelSelectScreen.Init>> levelSelect;
      public readonly LazyVal<IRxVal<LevelFinishedScreenBase.Init>> levelFinished;
      public Image blackBackground => backing.blackBackground;
      public Image whiteBackground => backing.whiteBackground;

      /// <summary>Colours the backgrounds: the black one with the top colour, the white one with the bottom.</summary>
      public void setColors(WorldBinding.BackgroundColors colors) {
        blackBackground.color = colors.top;
        whiteBackground.color = colors.bottom;
      }
      public SubscriptionBinding subscriptionPrefab => backing.subscriptionPrefab;

      /// <summary>
      /// Every screen except the three world-bound ones, including additionalScreens, in
      /// construction order.
      /// </summary>
      public readonly ImmutableArray<LazyVal<IScreen<ScreensEnum>>> allScreens;
      
      public readonly LazyVal<WorldSelectScreen.Init> worldSelect;
      public readonly LazyVal<WorldUnlockScreen.Init> worldUnlock;
      public readonly LazyVal<NoAdsScreen.Init> noAds;
      public readonly LazyVal<PlayScreen.Init> play;
      public readonly LazyVal<ParentalGateScreen.Init> parentalGate;
      public readonly LazyVal<SettingsScreen.Init> settings;
      public readonly LazyVal<AboutScreen.Init> about;

      public Init(
        ScreensBinding backing, 
        IEnumerable<LazyVal<IScreen<ScreensEnum>>> additionalScreens,
        Fn<StartScreen, StartScreen.Init> startScreenInit,
        Fn<SettingsScreen, SettingsScreen.Init> settingsScreenInit,
        Fn<ParentalGateScreen, ParentalGateScreen.Init> parentalGateInit,
        ImmutableArray<WorldModel> worlds, IRxVal<WorldModel> selectedWorld,
        LORVARELAnalytics analytics, IGameSpecificConfig gameConfig, GameConfigCommon commonConfig,
        RewardedAds ads,
        Act<IScreen<ScreensEnum>> runOnEveryScreen,
        IObserver<ScreenEvent> eventStream,
        Option<TagPrefab<RevivePopupBinding>> revivePopupPrefab,
        Option<SoundInfo> watchAdToGetMoreCoinsSound,
        Camera mainCamera, Camera canvasCamera,
        IRxVal<ScreenPosition> mouse,
        LazyVal<DialogFactory> dialogFactory,
        Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt,
        Option<GreedyGamePromotion.Init> ggPromotion,
        Option<ScreensInitPart.CreateMiniGamesWorldFn> createMiniGamesWorldFn,
        Option<ITLPIAB> lorvarelIabOpt,
        CarMaterialFactory carMaterialFactory, 
        DataCollectionConsent lawSet,
        Option<Sprite> promoImage,
        WorldButton worldButtonPrefab,
        BuyAllBanner buyAllBannerPrefab,
        Option<FreeCoinsPopupPrefab> freeCoins,
        TagPrefab<SettingsScreen> settingsScreen,
        TagPrefab<AboutScreen> aboutScreen,
        Transform canvasTransform,
        Option<LevelCoinsData> levelCoinDataOpt,
        Option<LevelPremiumCurrencyData> levelPremiumCurrencyDataOpt,
        Option<VirtualCoinsModule.Init> coinsModuleOpt,
        Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
        Option<LevelUpModule.Init> levelUpModule,
        IRxRef<Option<CarsSkinModel>> selectedCar,
        Option<SoundInfo> weaponSelectSound,
        GamePrefs gamePrefs,
        Option<Fn<Future<Unit>>> finishScreenPermissionAsker
        ) {
        this.backing = backing;
        this.runOnEveryScreen = runOnEveryScreen;
        this.gamePrefs = gamePrefs;
        this.finishScreenPermissionAsker = finishScreenPermissionAsker;

        // Built eagerly, unlike the screens below, so start is available as soon as the
        // constructor returns.
        start = startScreenInit(backing.start);

        worldSelect = F.loggedLazy("WorldSelectScreen", () =>
          new WorldSelectScreen.Init(
            backing.worldSelect, worlds, canvasCamera, mouse, createMiniGamesWorldFn, carMaterialFactory, worldButtonPrefab, buyAllBannerPrefab, analytics
          )
        );
        worldUnlock = F.loggedLazy("WorldUnlockScreen", () =>
          new WorldUnlockScreen.Init(backing.worldUnlock, ads, analytics, selectedWorld)
        );
        noAds = F.loggedLazy("NoAdsScreen", () => new NoAdsScreen.Init(backing.noAds));
        play = F.loggedLazy("PlayScreen", () =>
          new PlayScreen.Init(
            mainCamera, backing.play, revivePopupPrefab, ads,
            coinsModuleOpt, premiumCurrencyModuleOpt,
            levelCoinDataOpt,
            levelPremiumCurrencyDataOpt,
            carMaterialFactory,
            canvasCamera,
            dialogFactory, 
            analytics,
            weaponSelectSound
          )
        );
        // The settings screen is cloned from a prefab under canvasTransform, not taken from a
        // serialized scene object.
        settings = F.loggedLazy("SettingsScreen", () =>
          settingsScreenInit(settingsScreen.prefab.clone(parent: canvasTransform))
        );
        parentalGate = F.loggedLazy("ParentalGateScreen", () => parentalGateInit(backing.parentalGate));
        about = F.loggedLazy("AboutScreenFKR", () => {
          // Cloned under the same parent as the start screen and moved to sibling index 0, so
          // Unity UI draws it before its siblings.
          var clone = aboutScreen.prefab.clone(parent: backing.start.transform.parent);
          clone.transform.SetAsFirstSibling();
          // Picks the Init type that matches the concrete subtype of the cloned about screen; each
          // of the three cases needs different arguments.
          return clone.asSubtype.fold<AboutScreen.Init>(
            _fkr => new AboutScreenFKR.Init(_fkr, eventStream, dialogFactory, lawSet, promoImage),
            _eltanix => new AboutScreenEltanix.Init(_eltanix, eventStream),
            _welvetec => new AboutScreenWelvetec.Init(_welvetec, eventStream, promoImage)
          );
        });
        
        var screens = F.list(
          F.lazyLift<IScreen<ScreensEnum>>(start),
          worldSelect.upcast<WorldSelectScreen.Init, IScreen<ScreensEnum>>(),
          worldUnlock.upcast<WorldUnlockScreen.Init, IScreen<ScreensEnum>>(),
          noAds.upcast<NoAdsScreen.Init, IScreen<ScreensEnum>>(),
          this.play.upcast<PlayScreen.Init, IScreen<ScreensEnum>>(),
          parentalGate.upcast<ParentalGateScreen.Init, IScreen<ScreensEnum>>(),
          settings.upcast<SettingsScreen.Init, IScreen<ScreensEnum>>(),
          about.upcast<AboutScreen.Init, IScreen<ScreensEnum>>()
        );
        // Extra screens are moved under the start screen's parent at index 1 when they are
        // created, then added to the same list.
        foreach (var additionalScreen in additionalScreens) {
          additionalScreen.onComplete(screen => {
            // Passing false keeps the screen's local transform values unchanged under the new
            // parent.
            screen.gameObject.transform.SetParent(start.gameObject.transform.parent, false);
            screen.gameObject.transform.SetSiblingIndex(1);
          });
          screens.Add(additionalScreen);
        }
        allScreens = screens.ToImmutableArray();
        // Once created, every screen in allScreens is hidden and then passed to runOnEveryScreen.
        foreach (var screenF in allScreens) {
          screenF.onComplete(s => {
            s.gameObject.SetActive(false);
            runOnEveryScreen(s);
          });
        }

        carSelect = F.loggedLazy("CarSelectScreen", () =>
          worldBoundedScreen(
            selectedWorld, w => w.binding.carSelectScreenPrefab,
            (p, w) => p.createScreen(
              w, gameConfig, ads, analytics,
              carUnlocksControllerOpt,
              canvasCamera, mouse,
              ggPromotion,
              inAppPurchasesEnabled: lorvarelIabOpt.fold<IRxVal<bool>>(
                RxVal.cached(false),
                iab => iab.billingSupported.toRxVal().map(opt => Option.flatten(opt).isSome)
              ),
              carMaterialFactory: carMaterialFactory,
              selectedCar
            )
          )
        );
        levelSelect = F.loggedLazy("LevelSelectScreen", () =>
          worldBoundedScreen(
            selectedWorld, w => w.binding.levelSelectScreenPrefab,
            (p, w) => p.createScreen(eventStream, w, canvasCamera, mouse)
          )
        );
        levelFinished = F.loggedLazy("LevelFinishedScreen", () =>
          worldBoundedScreen(
            selectedWorld, w => w.binding.finishScreenPrefab,
            (p, w) => (LevelFinishedScreenBase.Init) p.createScreen(
              eventStream,
              w,
              gameConfig, commonConfig,
              analytics, watchAdToGetMoreCoinsSound, ads,
              carMaterialFactory,
              freeCoins,
              levelUpModule,
              coinsModuleOpt,
              premiumCurrencyModuleOpt, 
              finishScreenPermissionAsker
            )
          )
        );
      }

      /// <summary>
      /// Maps the selected world to a screen cloned from that world's prefab. extract picks the
      /// prefab, and create turns the clone and the world into the screen.
      /// </summary>
      IRxVal<Scr> worldBoundedScreen<Prefab, Scr>(
        IRxVal<WorldModel> selectedWorld, Fn<WorldModel, Prefab> extract, Fn<Prefab, WorldModel, Scr> create
      ) where Prefab : ScreenBehaviour where Scr : class, IUsableScreen<ScreensEnum>, IWorldBoundedScreen {
        // Captured by the mapping closure, so each call of this method tracks its own current
        // screen between world changes.
        Scr currentScreen = null;
        return selectedWorld.map(world => {
          // Before a new world's screen is built, the previous one is disposed and its GameObject
          // destroyed, so at most one instance per call stays alive.
          if (currentScreen != null) {
            currentScreen.disposeWorldBoundedScreen();
            Destroy(currentScreen.gameObject);
          }

          // Cloned beside the start screen and placed at sibling index 1, the same slot given to
          // additional screens.
          var prefab = extract(world).clone(parent: backing.start.transform.parent);
          prefab.gameObject.transform.SetSiblingIndex(1);
          currentScreen = create(prefab, world);
          // Passing true also reaches inactive children, so every element under the screen
          // receives the world.
          foreach (var wbse in currentScreen.gameObject.GetComponentsInChildren<IWorldBoundedScreenElement>(true)) 
            wbse.init(world);
          // The callback runs first, and the screen is hidden afterwards, so a new world's screen
          // begins inactive.
          runOnEveryScreen(currentScreen);
          currentScreen.gameObject.SetActive(false);
          return currentScreen;
        });
      }
    }

    /// <summary>
    /// Lets worldBoundedScreen release a screen's world-specific state before destroying it when
    /// the world changes.
    /// </summary>
    public interface IWorldBoundedScreen {
      void disposeWorldBoundedScreen();
    }
  }
}
