/*
 * Gathers what the screens part of the main controller is built from into one object. The
 * constructor stores the values the caller passes, and the expression-bodied properties below read
 * the rest through the main controller's arguments on each access instead of holding their own
 * copies. The screens parts take this object as their base arguments, and the FKR game type wraps
 * it in its own argument class.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.u3d_gps_bridge;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// What the screens part of the main controller is built from: the main controller's arguments
  /// and the game type's own choices.
  /// </summary>
  public class ScreensInitPartArgs {
    public readonly MainControllerInitArgs mainArgs;
    public readonly DataForGameType gameData;
    public readonly IRxRef<WorldModel> selectedWorld;
    public readonly AdsInitPart adsPart;
    public readonly IGameSpecificConfig gameConfig;
    public readonly Option<LazyVal<CarUnlocksController>> carUnlocksController;
    public readonly bool showCarsButton;
    public readonly ModelsInitPart.AllCars allCars;
    public readonly Option<LeaderboardsAchievements> leaderboardsAchievementsOpt;
    public readonly IWelvinorAPI welvinorApi;
    public readonly IRxRef<Option<CarsSkinModel>> selectedCar;
    /// <summary>
    /// Not passed in: the constructor builds it from the main controller's loading cover binding,
    /// so every screens part gets a cover bound to that same binding.
    /// </summary>
    public readonly LoadingCoverBinding.Init loading;

    public ScreensInitPartArgs(
      MainControllerInitArgs args, DataForGameType data, IRxRef<WorldModel> selectedWorld,
      AdsInitPart ads, IGameSpecificConfig gameConfig,
      Option<LazyVal<CarUnlocksController>> additionalArgsPrefab, bool showCarsButton,
      ModelsInitPart.AllCars allCars, Option<LeaderboardsAchievements> leaderboardsAchievementsOpt,
      IWelvinorAPI welvinorApi, IRxRef<Option<CarsSkinModel>> selectedCar
    ) {
      mainArgs = args;
      gameData = data;
      this.selectedWorld = selectedWorld;
      adsPart = ads;
      this.gameConfig = gameConfig;
      // The parameter named additionalArgsPrefab is the one that fills carUnlocksController, so
      // callers must pass the lazy unlocks controller in that seventh position.
      carUnlocksController = additionalArgsPrefab;
      this.showCarsButton = showCarsButton;
      this.allCars = allCars;
      this.leaderboardsAchievementsOpt = leaderboardsAchievementsOpt;
      this.welvinorApi = welvinorApi;
      this.selectedCar = selectedCar;
      // The game's data has no loading text image: the cover shows none.
      loading = new LoadingCoverBinding.Init(args.loadingCoverBinding, null, F.none_);
    }

    /// <summary>
    /// The pass-throughs from here down read mainArgs at each call. If a member of mainArgs is
    /// replaced after construction, the change shows through them, unlike the readonly fields
    /// above, which are fixed once the constructor runs.
    /// </summary>
    public Subject<ScreenEvent> eventStream => mainArgs.eventStream;
    public LORVARELAnalytics analytics => mainArgs.analytics;
    public Option<ITLPIAB> iab => mainArgs.iab;
    public LazyVal<DialogFactory> dialogFactory => mainArgs.dialogFactory;
    /// <summary>Every purchase goes through the parental gate: it is never turned off.</summary>
    public bool useParentalGate => true;
    public RateUs rateUs => mainArgs.rateUs;
    public RectTransform additionalButtonsPanel => mainArgs.additionalButtonsPanel;
    /// <summary>
    /// wModels and gamePrefs come from the models part of the common arguments, two levels below
    /// mainArgs.
    /// </summary>
    public ImmutableArray<WorldModel> wModels => mainArgs.commonArgs.modelsInitPart.wModels;
    public GamePrefs gamePrefs => mainArgs.commonArgs.modelsInitPart.gamePrefs;
    public Ferr2DT_PathTerrain menuTerrain => mainArgs.commonArgs.menuTerrain;
    public IDelayedInitSubsystem<LORVARELConfig> tlpConfig => mainArgs.lorvarelConfig;
    public IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig => mainArgs.lorvarelXPromoConfig;
    public Camera mainCamera => mainArgs.commonArgs.mainCamera;
    public CarMaterialFactory carMaterialFactory => mainArgs.commonArgs.carMaterialFactory;
    public GameConfigCommon gameConfigCommon => mainArgs.gameConfigCommon;
    public ScreensBinding screens => mainArgs.screens;
    public Option<GreedyGamePromotion.Init> ggPromotion => mainArgs.ggPromotion;
    public Transform canvasTransform => mainArgs.canvasTransform;

    /// <summary>
    /// Names only the game data, the game config and the cars button flag, so a logged instance
    /// stays short and does not print every member.
    /// </summary>
    public override string ToString() =>
      $"{nameof(ScreensInitPartArgs)}({nameof(gameData)}: {gameData}, {nameof(gameConfig)}: {gameConfig}, " +
      $"{nameof(showCarsButton)}: {showCarsButton})";
  }
}
