using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Cars.events;
using Assets.Code.Firefighters;
using Assets.Code.MiniGames;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.LevelFinish;
using Assets.Code.Screens.MoreGames;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.Forwarded;
using Assets.Code.SolvoNor;
using Assets.Code.Utils;
using Assets.Code.Weapons;
using Assets.modules.screen_controller;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Init {
  public abstract partial class ScreensInitPart {
    /// <summary>How long a level goes on once the car is past the finish line.</summary>
    static readonly Duration LEVEL_FINISH_DELAY = 1500.millis();

    /// <summary>The menus' cursor is on while no level is played.</summary>
    IRxRef<bool> cmcInScreens;

    /// <summary>
    /// The part of init that moves between the screens as they ask: world select (games with more
    /// than one world), car select, level select and play, and the screen events the screens send.
    /// </summary>
    void initFlows(IRxRef<bool> cmcInScreens) {
      this.cmcInScreens = cmcInScreens;
      loadState = new LoadState(F.none<string>(), F.none<GameObject>());
      levelsLoaded = 0;
      selectedLevel = new LevelId(0);
      adsPart.bannerIsShowing.subscribe(tracker, showing => isBannerShowing.value = showing);

      screens.worldSelect.onComplete(worldSelect => worldSelect.worldClick.subscribe(worldSelect.gameObject, world => {
        selectedWorld.value = world;
        // A locked world is opened on the unlock screen; the purchases part goes on to car select
        // from there once the world is bought.
        if (world.isUnlocked.value) sc.goToNextScreen(screens.carSelect.strict.value);
        else sc.goToNextScreen(screens.worldUnlock.strict);
      }));
      // Car select and level select are made anew for each world: each new one is subscribed.
      screens.carSelect.onComplete(carSelectRx => carSelectRx.subscribe(tracker, carSelect =>
        carSelect.carClick.subscribe(carSelect.gameObject, car => {
          selectedCar.value = car.some();
          carChosen(car);
        })
      ));
      screens.levelSelect.onComplete(levelSelectRx => levelSelectRx.subscribe(tracker, levelSelect =>
        levelSelect.levelClick.subscribe(levelSelect.gameObject, level => startLevel(level))
      ));
      screens.settings.onComplete(settings => showNoAdsButton.subscribe(settings.gameObject, settings.noAds.gameObject.SetActive));
    }

    /// <summary>Sets the menus, the level's scene and the buttons for the screen that became active.</summary>
    void screenChanged(GameUsableScreen screen) {
      isStartScreen.value = screen.screenType == ScreensEnum.Start;
      // The controller's cursor is for the menus; a level is driven with the play UI.
      cmcInScreens.value = screen.screenType != ScreensEnum.Play;
      // The level's scene stays while its level is played and finished, and goes with the menus;
      // the main camera shows the menu's layer and terrain only in the menus.
      var inLevel = screen.screenType == ScreensEnum.Play || screen.screenType == ScreensEnum.LevelFinished;
      if (!inLevel) unloadLevelScene();
      args.mainCamera.cullingMask = inLevel ? defaultCullingMask : menuCullingMask;
      menuTerrain.gameObject.SetActive(!inLevel);
      doShowOfferwallButton.value = adsPart.showOfferwallScreens.ContainsKey(screen.screenType);
      backButton.gameObject.SetActive(screen.backButtonEnabled);
    }

    /// <summary>Nothing is done to every screen besides what the screens binding does itself.</summary>
    void runOnEveryScreen(IScreen<ScreensEnum> screen) {}

    /// <summary>The menus' backgrounds, which the screens binding holds.</summary>
    ScreensBinding.Init backgrounds => screens;

    /// <summary>The back button goes where the device's back key goes.</summary>
    void OnBackClicked() => sc.userClickedBack();

    /// <summary>Tells the purchases part that the player asked to buy the game free of ads.</summary>
    void BuyAllClicked() => _onNoAdsClicked.push(F.unit);

    /// <summary>Plays the world with the index, at its first level not won yet.</summary>
    void StartGameClicked(int worldIndex, bool promote50PercentPopup) {
      var world = wModels[worldIndex];
      selectedWorld.value = world;
      startLevel(new LevelId(Math.Min(world.levelsCompleted.value, world.binding.numberOfLevels - 1)));
    }

    /// <summary>Goes on with the level being played: the car's parts that take a revive get it.</summary>
    void ReviveClicked() {
      foreach (var level in PlayScreen.instance)
        foreach (var part in level.car.GetComponentsInChildren<IOnCarRevive>()) part.onRevive();
    }

    /// <summary>Where a car chosen on the car select leads: the level select, unless the game type
    /// has its own screen for the car.</summary>
    protected virtual void carChosen(CarsSkinModel car) => sc.goToNextScreen(screens.levelSelect.strict.value);

    /// <summary>The start screen's mini games button, where the config puts it there.</summary>
    Option<StartScreen.Init.CreateMiniGameButton> createStartScreenMiniGamesButton =>
      miniGamesOpt.flatMap(miniGames => {
        var type = miniGames.cfg.miniGamesButtonType;
        var large = type.showStartScreenLargeButton();
        if (!large && !type.showStartScreenSmallButton()) return F.none<StartScreen.Init.CreateMiniGameButton>();
        return F.some<StartScreen.Init.CreateMiniGameButton>((smallContainer, largeContainer) => {
          var button = (large ? miniGames.data.buttonPrefabLarge : miniGames.data.buttonPrefabSmall)
            .clone(parent: large ? largeContainer : smallContainer);
          button.onClick.subscribe(tracker, _ => sc.goToNextScreen(miniGames.init.strict));
          return (RectTransform) button.transform;
        });
      });

    /// <summary>Goes where the screen event asks.</summary>
    void onScreenEvent(ScreenEvent evt) {
      switch (evt) {
        case ScreenEventChangeToScreen change:
          sc.goToNextScreen(change.screen);
          break;
        case ScreenEventBackClicked back:
          // A back with no tags goes to the screen the player navigates back to (start or level
          // select). A back with tags comes from a screen opened from one of the tagged screens:
          // it goes back just once, to that screen.
          if (back.skipIfContainsAnyOfTheseTags.IsEmpty)
            sc.backToTags(ImmutableSortedSet.Create(ScreenTag.navigateBack), ScreenTags.tagsFor);
          else sc.back();
          break;
        case StartScreenBack _:
          Application.Quit();
          break;
        case ScreenEventHomeClicked _:
          sc.backTo(screens.start);
          break;
        case ScreenEventLevelSelectClicked _:
          sc.goToNextScreen(screens.levelSelect.strict.value);
          break;
        case ScreenEventAboutButtonClick _:
          sc.goToNextScreen(screens.about.strict);
          break;
        case ScreenEventNextLevelClicked next:
          foreach (var screenType in next.goToOnNextPress) {
            foreach (var screen in screenOf(screenType)) sc.goToNextScreen(screen);
            return;
          }
          NextLevelClicked();
          break;
        case ScreenEventMoreGamesClicked moreGamesClicked:
          sc.goToNextScreen(new LORVARELMoreGamesScreen.InitBase.Init(
            moreGames.moreGames.strict, moreGamesClicked.fromScreen, moreGamesClicked.gameToOpen
          ));
          break;
        case ScreenEventOpenUrl openUrl:
          // Links lead out of the game: behind the parental gate where it is used.
          void open() => StartScreen.openUrl(openUrl.url, analytics);
          if (useParentalGate) sc.goToNextScreen(screens.parentalGate.strict.show(open, openUrl.callSource));
          else open();
          break;
        case ScreenEventNoAdsClicked _:
          BuyAllClicked();
          break;
        case ScreenEventBuyExpBoostClicked _:
          _buyExpBoostClicked.push(F.unit);
          break;
        case ScreenEventOpenUpgradeScreen _:
          foreach (var screen in screenOf(ScreensEnum.WeaponsUpgrade)) sc.goToNextScreen(screen);
          break;
        case ScreenEventNeedMorePremiumCurrency _:
          foreach (var screen in screenOf(ScreensEnum.Shop)) sc.goToNextScreen(screen);
          break;
        default:
          if (!onGameTypeScreenEvent(evt) && Log.d.isDebug()) Log.d.debug($"[ScreenEvent] not handled here: {evt}");
          break;
      }
    }

    /// <summary>The screen events of a game type's own screens; true when it handled the event.</summary>
    protected virtual bool onGameTypeScreenEvent(ScreenEvent evt) => false;

    /// <summary>The screen of the type that a screen event names, where the game has it.</summary>
    Option<GameUsableScreen> screenOf(ScreensEnum screenType) {
      switch (screenType) {
        case ScreensEnum.Start: return F.some<GameUsableScreen>(screens.start);
        // A game without the world select has its car select in that place.
        case ScreensEnum.WorldSelect when !useWorldSelectScreen: return screenOf(ScreensEnum.CarSelect);
        case ScreensEnum.WorldSelect: return F.some<GameUsableScreen>(screens.worldSelect.strict);
        case ScreensEnum.CarSelect: return F.opt<GameUsableScreen>(screens.carSelect.strict.value as GameUsableScreen);
        case ScreensEnum.LevelSelect: return F.some<GameUsableScreen>(screens.levelSelect.strict.value);
        case ScreensEnum.Settings: return F.some<GameUsableScreen>(screens.settings.strict);
        case ScreensEnum.About: return F.some<GameUsableScreen>(screens.about.strict);
        case ScreensEnum.FinishedAllLevels: return F.some<GameUsableScreen>(moreGames.finishedAllLevels.strict);
        default:
          var screen = gameTypeScreen(screenType);
          if (screen.isNone) Log.d.error($"[ScreenEvent] no screen of type {screenType}");
          return screen;
      }
    }

    /// <summary>The level after the one played, or the level select once the world is done.</summary>
    protected void NextLevelClicked() {
      var world = selectedWorld.value;
      var next = selectedLevel.fold(_ => F.none<LevelId>(), level => new LevelId(level.value + 1).some())
        .filter(level => level.value < world.binding.numberOfLevels && world.canPlayLevel(level));
      foreach (var level in next) {
        startLevel(level);
        return;
      }
      if (world.worldIsCompleted.value && wModels.All(w => w.worldIsCompleted.value))
        sc.goToNextScreen(moreGames.finishedAllLevels.strict);
      else sc.goToNextScreen(screens.levelSelect.strict.value);
    }

    /// <summary>
    /// Plays the level (or extra level) of the selected world with the selected car: the world's
    /// scene is loaded beside the menus, and the level is set up on the play screen once it is there.
    /// </summary>
    void startLevel(Either<ExtraLevelId, LevelId> level) {
      selectedLevel = level;
      levelsLoaded++;
      // The remote config and the ads start only after this many levels, to keep the first ones quick.
      if (levelsLoaded >= loadTLPConfigAt) tlpConfig.tryInit();
      if (levelsLoaded >= loadTLPAdsAt) foreach (var ads in adsPart.ads.lorvarel) ads.tryInit();

      var world = selectedWorld.value;
      var play = screens.play.strict;
      // A restart is already on the play screen.
      if (!ReferenceEquals(sc.active.value, play)) sc.goToNextScreen(play);
      unloadLevelScene();
      loadState = new LoadState(world.binding.sceneName.some(), F.none<GameObject>());
      SceneManager.LoadSceneAsync(world.binding.sceneName, LoadSceneMode.Additive).toFuture().onComplete(_ => {
        // The player left the play screen while the level loaded.
        if (!ReferenceEquals(sc.active.value, play)) return;
        // The selected car's own prefab where it has one, else the car that the level's scene holds.
        var carOpt = selectedCar.value.flatMap(car => car.binding.carPrefabOverride.value).map(prefab => prefab.clone());
        loadState = new LoadState(loadState.levelScene, carOpt.map(car => car.gameObject));
        if (carOpt.isNone) carOpt = F.opt(UnityEngine.Object.FindObjectOfType<BaseCar>());
        // The play UI that the level's scene holds, else the play screen's own.
        var levelObjects = SceneManager.GetSceneByPath(world.binding.sceneName).GetRootGameObjects();
        var playUIOpt = F.opt(
          levelObjects.SelectMany(go => go.GetComponentsInChildren<StandardPlayUI>()).FirstOrDefault()
          ?? levelObjects.SelectMany(go => go.GetComponentsInChildren<BenTenPlayUI>()).FirstOrDefault()
          ?? (StandardPlayUIBase) play.gameObject.GetComponentInChildren<StandardPlayUI>()
        );
        if (carOpt.isNone || playUIOpt.isNone) {
          Log.d.error($"[{nameof(ScreensInitPart)}] level {level} of {world} has no car or no play UI");
          sc.goToNextScreen(screens.levelSelect.strict.value);
          return;
        }
        // The player's car, with the selected car's look and parts and the engine sound.
        carOpt.get.init(true, selectedCar.value.map(car => new BaseCar.CarInitData(
          car.binding.sprites, car.currentCarParts.parts.value, args.carMaterialFactory,
          new BaseCar.PlayerCarSpecificInitData(args.mainArgs.commonArgs.defaultCarDriveAudio).some()
        )));
        foreach (var onLoad in levelObjects.SelectMany(go => go.GetComponentsInChildren<IOnLevelLoad>())) onLoad.run();
        // A gem of the level, collected, is the player's for good and counts for the finish screen.
        var gemsCollected = 0u;
        foreach (var gem in levelObjects.SelectMany(go => go.GetComponentsInChildren<GemRewardBinding>(true)))
          gem.init(level, new WorldId(world.name), () => {
            gemsCollected++;
            foreach (var gems in maybePremiumCurrencyModuleOpt) gems.model.value += 1;
          });
        var weaponData = args.mainArgs.commonArgs.modelsInitPart.weaponData;
        var levelInit = new PlayScreen.Init.LevelInit(
          play, carOpt.get, minecraftPlayUI(play).getOrElse(play.playUIFor(
            playUIOpt.get, carOpt.get, weaponData, wModels.Count(w => w.isUnlocked.value),
            level.fold(extra => extra.prefKey, l => l.value.ToString())
          )), F.none<uint>(),
          LEVEL_FINISH_DELAY,
          goHome: () => sc.goToNextScreen(screens.levelSelect.strict.value),
          restart: () => startLevel(level),
          revived: () => eventStream.push(new ScreenEvent.Revive())
        );
        var startedAt = Time.time;
        var startX = levelInit.car.transform.position.x;
        // The car has come at least as far as the finish line it drove through.
        var finishX = startX;
        levelInit.car.finishTrigger.subscribe(tracker, line => finishX = line.transform.position.x);
        var finishData = new FinishData(1, true);
        FinishPlace.create(
          tracker, play.gameObject, F.opt(UnityEngine.Object.FindObjectOfType<FinishPlaceCounter>()), F.none<uint>(),
          levelInit.playState, data => finishData = data
        );
        levelInit.playState.subscribe(tracker, state => {
          if (state != PlayScreen.PlayState.ENDED) return;
          // A level ends won past the finish line, or lost; winning the last open level opens the
          // next one and gives the level its stars (an extra level has neither).
          var won = levelInit.levelState.isWon();
          foreach (var l in level.rightValue) {
            if (won && world.levelsCompleted.value == l.value) world.levelsCompleted.value = l.value + 1;
            if (won) world.addStars(l);
          }
          var finished = screens.levelFinished.strict.value;
          prepareFinishScreen(finished, level, new LevelCompletedCommonData(
            levelInit.levelState, Time.time - startedAt,
            Mathf.Max(Mathf.Abs(levelInit.car.transform.position.x - startX), Mathf.Abs(finishX - startX))
          ), won ? finishData : new FinishData(finishData.place, false), levelInit.car, weaponData, gemsCollected);
          sc.goToNextScreen(finished);
        });
      });
    }

    /// <summary>
    /// Gets the finish screen ready with what it is made for: the race's place, the coins and the
    /// won car, the experience and gems of the weapons game, or the time and stars alone.
    /// </summary>
    void prepareFinishScreen(
      LevelFinishedScreenBase.Init finished, Either<ExtraLevelId, LevelId> level, LevelCompletedCommonData common, FinishData finish,
      BaseCar car, Option<WeaponUpgradeData.Init> weaponData, uint gemsCollected
    ) {
      var fkr = new LevelCompletedFkrData(new LevelCompletedNormalData(common));
      var rc = new LevelCompletedRcData(fkr, finish);
      var race = new RaceEventData(
        selectedWorld.value.name, level.fold(extra => extra.prefKey, l => l.value.ToString()), selectedCar.value.fold("", c => c.binding.title)
      );
      // Bought, the experience boost doubles the level's experience.
      var expBoostIsBought = iabOpt.flatMap(iab => iab.billingSupported.value.flatten())
        .zip(gameData.gameIAPs.expBoostIapOpt.value).map(t => t._1.getState(t._2).isPurchasedBool())
        .getOrElse(RxVal.cached(false));
      switch (finished) {
        case LevelFinishedScreenSolvoNor.Init solvoNor:
          solvoNor.prepareForShowing(
            level, new LevelCompletedSolvonorData(rc, gemsCollected, car is SolvoNorHeroCar), gamePrefs, race, expBoostIsBought,
            weaponData
          );
          break;
        case LevelFinishedScreenRC.Init rcScreen:
          rcScreen.prepareForShowing(level, rc, gamePrefs, race);
          break;
        case LevelFinishedScreenWithCoins.Init coins:
          coins.prepareForShowing(level, fkr, false);
          break;
        case LevelFinishedScreen.Init normal:
          normal.prepareForShowing(level, fkr.levelCompleteData);
          break;
      }
    }

    /// <summary>Unloads the scene of the level played last, and the car put in it, if one is loaded.</summary>
    void unloadLevelScene() {
      foreach (var scene in loadState.levelScene) SceneManager.UnloadSceneAsync(scene);
      foreach (var car in loadState.levelCar) UnityEngine.Object.Destroy(car);
      loadState = new LoadState(F.none<string>(), F.none<GameObject>());
    }
  }
}
