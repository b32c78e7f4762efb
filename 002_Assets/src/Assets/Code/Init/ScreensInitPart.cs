/*
 * Builds the shared state for setting up the menu screens, all of it in the constructor. The
 * constructor copies values from the args object and records the camera's starting culling mask.
 * It then decides whether mini games can run: that needs mini games data, a mini games config and
 * at least one car that supports them, and each missing piece is logged. When all three are
 * present, a lazily built mini games screen is appended to the extra screens passed in. It also
 * reads the level-load thresholds, decides whether the world select screen is used, and
 * initialises the rate-us helper.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.MiniGames;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.UI;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using Code;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Code.Init {
  public abstract partial class ScreensInitPart {
    public readonly ScreensInitPartArgs args;
    private readonly int menuCullingMask = Layers.Menu.mask;
    /// <summary>
    /// Read from the main camera's culling mask when the constructor runs.
    /// </summary>
    private readonly int defaultCullingMask;

    /// <summary>
    /// Holds the screens passed to the constructor, plus the mini games screen when mini games are
    /// enabled.
    /// </summary>
    private readonly IEnumerable<LazyVal<IScreen<ScreensEnum>>> additionalScreens;
    
    public Option<SubscriptionBinding.Init> subscriptionOpt { get; private set; } = F.none<SubscriptionBinding.Init>();
    private readonly bool useWorldSelectScreen;
    private readonly Option<MiniGamesInitData> miniGamesOpt;
    private SoundInfo.AudioOperations voiceOver = SoundInfo.AudioOperations.empty;

    /// <summary>
    /// Number of level loads at which the config is initialised; the next field does the same for
    /// ads. Both come from the common game config.
    /// </summary>
    private readonly uint loadTLPConfigAt;
    private readonly uint loadTLPAdsAt;
    
    private readonly Subject<Unit> _onNoAdsClicked = new Subject<Unit>();
    private readonly Subject<Unit> _buyExpBoostClicked = new Subject<Unit>();
    private readonly IRxRef<bool> isStartScreen            = RxRef.a(false);
    private readonly IRxRef<bool> doShowOfferwallButton    = RxRef.a(false);
    protected readonly IDisposableTracker tracker          = new DisposableTracker();
    private readonly IRxRef<bool> isBannerShowing          = RxRef.a(false);
    protected Either<ExtraLevelId, LevelId> selectedLevel;
    private IRxVal<bool> showNoAdsButton;
    private readonly Option<Configuration.HeroDamageMultiplier> heroDamageMultiplierOpt;

    private uint levelsLoaded;

    protected abstract Option<ShopDialog> createShopDialog();
    protected Subject<ScreenEvent> eventStream => args.eventStream;
    protected LORVARELAnalytics analytics => args.analytics;
    protected Option<ITLPIAB> iabOpt => args.iab;
    protected RectTransform settingsButton;
    protected RectTransform backButton;

    protected IRxRef<Option<CarsSkinModel>> selectedCar => args.selectedCar;
    private IRxRef<float> _cameraBackgroundScale;
    
    protected LazyVal<DialogFactory> dialogFactory => args.dialogFactory;

    public ScreenController sc { get; private set; }
    
    public IRxRef<WorldModel> selectedWorld { get; }
    public bool useParentalGate => args.useParentalGate;

    private LoadState loadState;
    private TryMoreGamesLORVARELModule.Init moreGames { get; set; }
    public ScreensBinding.Init screens { get; private set; }
    private RateUs rateUs => args.rateUs;
    private RectTransform additionalButtonsPanel => args.additionalButtonsPanel;
    private DataForGameType gameData => args.gameData;
    private ImmutableArray<WorldModel> wModels => args.wModels;
    protected GamePrefs gamePrefs => args.gamePrefs;
    protected AdsInitPart adsPart => args.adsPart;
    private Ferr2DT_PathTerrain menuTerrain => args.menuTerrain;
    private IDelayedInitSubsystem<LORVARELConfig> tlpConfig => args.tlpConfig;
    public IObservable<Unit> onNoAdsClicked => _onNoAdsClicked;
    public IObservable<Unit> buyExpBoostClicked => _buyExpBoostClicked;

    protected ScreensInitPart(
      ScreensInitPartArgs args, 
      IEnumerable<LazyVal<IScreen<ScreensEnum>>> additionalScreens
    ) {
      this.args = args;
      defaultCullingMask = args.mainCamera.cullingMask;

      if (gameData.miniGamesData.isNone && Log.d.isDebug()) Log.d.debug("Not starting mini games, mini game data is empty.");
      // Yields a data and config pair only when both exist. When the data is missing the lambda
      // never runs, so the config message is logged only if data exists but config does not.
      var miniGamesDataAndCfg = gameData.miniGamesData.flatMap(_ => {
        var cfgOpt = args.gameConfig.miniGames;
        if (cfgOpt.isNone && Log.d.isDebug()) Log.d.debug("Not starting mini games, because they are turned off from config.");
        return cfgOpt.map(cfg => F.t(_, cfg));
      });
      this.miniGamesOpt = miniGamesDataAndCfg.flatMap(minigames => {
        // Keeps only the bindings of cars whose binding supports mini games. toNonEmpty gives none
        // for an empty list, which turns off mini games and logs an error.
        var carsNonEmptyOpt = 
          args.allCars.models
              .Where(car => car.binding.supportsMiniGames)
              .Select(car => car.binding)
              .ToImmutableList()
              .toNonEmpty();
        if (carsNonEmptyOpt.isNone) Log.d.error("Can't start mini games because cars are empty!");
        return carsNonEmptyOpt.map(carsNonEmpty => {
          if (Log.d.isDebug()) Log.d.debug($"Initializing mini games with {carsNonEmpty.a.Count} cars");

          var data = minigames._1;
          var cfg = minigames._2;
          // The screen, including the clone of its prefab, is built only when the lazy value is
          // first read.
          var miniGames = F.loggedLazy("MiniGamesScreen", () => new MiniGamesScreen.Init(
            data.screenPrefab.clone(), args.loading, carsNonEmpty,
            eventStream, args.mainCamera, dialogFactory, cfg, adsPart.rewardedAds,
            adsPart.bannerIsShowing, args.carMaterialFactory, analytics, maybeCoinsModuleOpt
          ));
          return new MiniGamesInitData(data, miniGames, cfg);
        });
      });
      // The upcast lets the mini games screen join the sequence of generic screens. ToArray
      // evaluates the concatenation once, so later enumerations do not rerun the map.
      this.additionalScreens = 
        additionalScreens.Concat(miniGamesOpt.map(_ => _.init.upcast<MiniGamesScreen.Init, IScreen<ScreensEnum>>())).ToArray();

      selectedWorld = args.selectedWorld;
      loadTLPConfigAt = args.gameConfigCommon.init.initLORVARELConfigAtNthLevelLoad;
      loadTLPAdsAt = args.gameConfigCommon.init.initLORVARELAdsAtNthLevelLoad;
      // True only when mini games data exists and the config's button type is shown in world
      // select. With no config, fold returns false.
      var useMiniGamesInWorldSelect = args.gameData.miniGamesData.isSome && args.gameConfig.miniGames.fold(false, a => a.miniGamesButtonType.showInWorldSelect());
      // For example, two worlds enable the world select screen regardless of mini games. One world
      // enables it only when the mini games button is shown there.
      useWorldSelectScreen = wModels.Length > 1 || useMiniGamesInWorldSelect;
      rateUs.init(tlpConfig.future, args.gameConfigCommon, dialogFactory, gameData.mascot);

      // The as cast gives null, and so none, when the game config is not an FKRsGameConfig. The
      // result is also none when level settings or the multiplier are absent.
      heroDamageMultiplierOpt = F.opt(args.gameConfig as FKRsGameConfig)
        .flatMap(config => config.levelSettings)
        .flatMap(level => level.heroDamageMultiplierOpt.value);
    }
  }
}
