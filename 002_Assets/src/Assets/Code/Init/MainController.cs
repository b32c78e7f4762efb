/*
 * Declares three Unity asset types that each hold one reference set in the inspector, plus two
 * immutable argument bundles that carry the services, scene objects and promises a main controller
 * needs at start-up. MainControllerInitArgs embeds a MainControllerCommonArgs and reads
 * somethingEverPurchased through it, so the common bundle has to be built first and passed in.
 * Both bundles only store what their constructors receive and add field-by-field equality, hashing
 * and ToString. Nothing here holds shared mutable state, and no call order is required beyond
 * building the common bundle before the init bundle.
 */
using System;
using AdvancedInspector;
using Assets.Code.Cars.assets;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using UnityEngine;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Events;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Components.MouseCursor;
using JetBrains.Annotations;
using com.beltelor.ObroVia.welvinor;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.tlpiab.subscriptions;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;

namespace Assets.Code.Init {
    /// <summary>
    /// CreateAssetMenu adds a "Game/Loader Logo" entry to Unity's Create menu, so instances are
    /// made as project assets and their single field is filled in the inspector.
    /// </summary>
    [CreateAssetMenu(menuName = "Game/Loader Logo"), AdvancedInspector(true)]
    public class LoaderLogo : ScriptableObject {
        /// <summary>
        /// Left null until assigned in the inspector; nothing in this class checks it.
        /// </summary>
        public GameObject logo;
	}
	
	/// <summary>
	/// Asset that wraps one GraphicStyle for the loading bar and is created from the "Game/Loader
	/// Style" menu entry.
	/// </summary>
	[CreateAssetMenu(menuName = "Game/Loader Style"), AdvancedInspector(true)]
	public class LoaderStyle : ScriptableObject {
		public GraphicStyle loadingBarStyle;
	}
	
	/// <summary>
	/// Asset that holds one Texture and is created from the "Game/Loading Image" menu entry.
	/// </summary>
	[CreateAssetMenu(menuName = "Game/Loading Image"), AdvancedInspector(true)]
	public class LoadingImage : ScriptableObject {
		public Texture loadingImage;
	}
	
    /// <summary>
    /// Immutable bundle of everything passed to the main controller at init. Every field except the
    /// computed somethingEverPurchased is readonly and set once in the constructor, and equality
    /// compares those fields pairwise.
    /// </summary>
    public class MainControllerInitArgs : IEquatable<MainControllerInitArgs> {
        public readonly ScreensBinding screens;
        /// <summary>
        /// Option-wrapped fields such as this one, ggPromotion, subscriptions and
        /// leaderboardsAchievementsOpt allow a service to be absent without using null, and they
        /// are hashed and compared through their own methods.
        /// </summary>
        public readonly Option<ITLPIAB> iab;
        public readonly RateUs rateUs;
        public readonly RectTransform additionalButtonsPanel;
        public readonly OfferwallButtonPositions offerwall;
        public readonly UnlockedFeatures unlockedFeatures;
        public readonly LORVARELAnalytics analytics;
        public readonly AdsSubsystem ads;
        public readonly IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig;
        public readonly GameConfigCommon gameConfigCommon;
        public readonly LazyVal<DialogFactory> dialogFactory;
        public readonly IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig;
        public readonly Subject<ScreenEvent> eventStream;
        public readonly MainControllerCommonArgs commonArgs;
        /// <summary>
        /// Computed on each read from commonArgs rather than stored. For that reason it is left out
        /// of Equals and GetHashCode, which already cover it by comparing commonArgs.
        /// </summary>
        public IRxVal<bool> somethingEverPurchased => commonArgs.modelsInitPart.somethingEverPurchased;
        public readonly ScreenController<GameUsableScreen, ScreenEvent, ScreensEnum>.IgnoreBackClicks ignoreBackPresses;
        public readonly Option<Assets.Code.Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion;
        public readonly LoadingCoverBinding loadingCoverBinding;
        public readonly Option<ISubscriptionHandler> subscriptions;
        public readonly IRxVal<bool> adsDisabled;
        public readonly IGpsBinding gpsBinding;
        public readonly Transform canvasTransform;
        public readonly IWelvinorAPI welvinorApi;
        public readonly Option<com.beltelor.u3d_gps_bridge.LeaderboardsAchievements> leaderboardsAchievementsOpt;

        /// <summary>
        /// Assigns each argument to the field of the same name, with no null checks or copies, so
        /// callers keep sharing the same objects. ToString, GetHashCode and Equals list the fields
        /// in the same order, so a new field must be added to all four places.
        /// </summary>
        public MainControllerInitArgs(
            ScreensBinding screens, Option<ITLPIAB> iab, RateUs rateUs, RectTransform additionalButtonsPanel,
            OfferwallButtonPositions offerwall, UnlockedFeatures unlockedFeatures, LORVARELAnalytics analytics,
            AdsSubsystem ads, IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig, GameConfigCommon gameConfigCommon, LazyVal<DialogFactory> dialogFactory,
            IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig, Subject<ScreenEvent> eventStream,
            MainControllerCommonArgs commonArgs,
            ScreenController<GameUsableScreen, ScreenEvent, ScreensEnum>.IgnoreBackClicks ignoreBackPresses, Option<Assets.Code.Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion, LoadingCoverBinding loadingCoverBinding,
            Option<ISubscriptionHandler> subscriptions, IRxVal<bool> adsDisabled, IGpsBinding gpsBinding, Transform canvasTransform, IWelvinorAPI welvinorApi,
            Option<com.beltelor.u3d_gps_bridge.LeaderboardsAchievements> leaderboardsAchievementsOpt
        ) {
            this.screens = screens;
            this.iab = iab;
            this.rateUs = rateUs;
            this.additionalButtonsPanel = additionalButtonsPanel;
            this.offerwall = offerwall;
            this.unlockedFeatures = unlockedFeatures;
            this.analytics = analytics;
            this.ads = ads;
            this.lorvarelConfig = lorvarelConfig;
            this.gameConfigCommon = gameConfigCommon;
            this.dialogFactory = dialogFactory;
            this.lorvarelXPromoConfig = lorvarelXPromoConfig;
            this.eventStream = eventStream;
            this.commonArgs = commonArgs;
            this.ignoreBackPresses = ignoreBackPresses;
            this.ggPromotion = ggPromotion;
            this.loadingCoverBinding = loadingCoverBinding;
            this.subscriptions = subscriptions;
            this.adsDisabled = adsDisabled;
            this.gpsBinding = gpsBinding;
            this.canvasTransform = canvasTransform;
            this.welvinorApi = welvinorApi;
            this.leaderboardsAchievementsOpt = leaderboardsAchievementsOpt;
        }

        /// <summary>
        /// Interpolation prints a null field as an empty string, so a missing reference shows up as
        /// "name: ," in the output instead of throwing.
        /// </summary>
        public override string ToString() =>
            $"MainControllerInitArgs(screens: {screens}, iab: {iab}, rateUs: {rateUs}, " +
            $"additionalButtonsPanel: {additionalButtonsPanel}, offerwall: {offerwall}, " +
            $"unlockedFeatures: {unlockedFeatures}, analytics: {analytics}, ads: {ads}, " +
            $"lorvarelConfig: {lorvarelConfig}, gameConfigCommon: {gameConfigCommon}, dialogFactory: {dialogFactory}, " +
            $"lorvarelXPromoConfig: {lorvarelXPromoConfig}, eventStream: {eventStream}, commonArgs: {commonArgs}, " +
            $"ignoreBackPresses: {ignoreBackPresses}, ggPromotion: {ggPromotion}, " +
            $"loadingCoverBinding: {loadingCoverBinding}, subscriptions: {subscriptions}, " +
            $"adsDisabled: {adsDisabled}, gpsBinding: {gpsBinding}, canvasTransform: {canvasTransform}, " +
            $"welvinorApi: {welvinorApi}, leaderboardsAchievementsOpt: {leaderboardsAchievementsOpt})";

        /// <summary>
        /// Folds every stored field into one value, starting from 0 and doing hash = hash * 397 XOR
        /// fieldHash for each field. For example, if screens hashes to 5 and iab to 2, the first
        /// step gives 5 and the second gives 5 * 397 = 1985, then 1985 XOR 2 = 1987.
        /// </summary>
        public override int GetHashCode() {
            // Repeatedly multiplying by 397 soon passes int range, and unchecked makes that wrap
            // around silently instead of throwing in a checked build context.
            unchecked {
                var hashCode = 0;
                hashCode = (hashCode * 397) ^ (screens == null ? 0 : screens.GetHashCode());
                // No null test here, unlike the reference fields around it, because the hash is
                // read straight from the Option value.
                hashCode = (hashCode * 397) ^ iab.GetHashCode();
                hashCode = (hashCode * 397) ^ (rateUs == null ? 0 : rateUs.GetHashCode());
                hashCode = (hashCode * 397) ^ (additionalButtonsPanel == null ? 0 : additionalButtonsPanel.GetHashCode());
                hashCode = (hashCode * 397) ^ (offerwall == null ? 0 : offerwall.GetHashCode());
                hashCode = (hashCode * 397) ^ (unlockedFeatures == null ? 0 : unlockedFeatures.GetHashCode());
                hashCode = (hashCode * 397) ^ (analytics == null ? 0 : analytics.GetHashCode());
                hashCode = (hashCode * 397) ^ (ads == null ? 0 : ads.GetHashCode());
                hashCode = (hashCode * 397) ^ (lorvarelConfig == null ? 0 : lorvarelConfig.GetHashCode());
                // gameConfigCommon's GetHashCode is called directly, so the code treats this field
                // as never null here, and the same applies to Equals below.
                hashCode = (hashCode * 397) ^ gameConfigCommon.GetHashCode();
                hashCode = (hashCode * 397) ^ (dialogFactory == null ? 0 : dialogFactory.GetHashCode());
                hashCode = (hashCode * 397) ^ (lorvarelXPromoConfig == null ? 0 : lorvarelXPromoConfig.GetHashCode());
                hashCode = (hashCode * 397) ^ (eventStream == null ? 0 : eventStream.GetHashCode());
                hashCode = (hashCode * 397) ^ (commonArgs == null ? 0 : commonArgs.GetHashCode());
                hashCode = (hashCode * 397) ^ (ignoreBackPresses == null ? 0 : ignoreBackPresses.GetHashCode());
                hashCode = (hashCode * 397) ^ ggPromotion.GetHashCode();
                hashCode = (hashCode * 397) ^ (loadingCoverBinding == null ? 0 : loadingCoverBinding.GetHashCode());
                hashCode = (hashCode * 397) ^ subscriptions.GetHashCode();
                hashCode = (hashCode * 397) ^ (adsDisabled == null ? 0 : adsDisabled.GetHashCode());
                hashCode = (hashCode * 397) ^ (gpsBinding == null ? 0 : gpsBinding.GetHashCode());
                hashCode = (hashCode * 397) ^ (canvasTransform == null ? 0 : canvasTransform.GetHashCode());
                hashCode = (hashCode * 397) ^ (welvinorApi == null ? 0 : welvinorApi.GetHashCode());
                hashCode = (hashCode * 397) ^ leaderboardsAchievementsOpt.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Typed equality that compares each field and stops at the first pair that differs,
        /// because the &amp;&amp; chain short-circuits.
        /// </summary>
        public bool Equals(MainControllerInitArgs other) {
            // ReferenceEquals is used instead of == because == is overloaded below and forwards
            // back into Equals, which would recurse.
            if (ReferenceEquals(null, other)) return false;
            // Fast path: the same instance is equal to itself without comparing its fields.
            if (ReferenceEquals(this, other)) return true;
            // The static object.Equals(a, b) returns true when both are null, false when only one
            // is null, and otherwise calls a.Equals(b), so null reference fields compare safely.
            // Two bundles built from the same references therefore compare equal.
            return Equals(screens, other.screens)
                && iab.Equals(other.iab)
                && Equals(rateUs, other.rateUs)
                && Equals(additionalButtonsPanel, other.additionalButtonsPanel)
                && Equals(offerwall, other.offerwall)
                && Equals(unlockedFeatures, other.unlockedFeatures)
                && Equals(analytics, other.analytics)
                && Equals(ads, other.ads)
                && Equals(lorvarelConfig, other.lorvarelConfig)
                && gameConfigCommon.Equals(other.gameConfigCommon)
                && Equals(dialogFactory, other.dialogFactory)
                && Equals(lorvarelXPromoConfig, other.lorvarelXPromoConfig)
                && Equals(eventStream, other.eventStream)
                && Equals(commonArgs, other.commonArgs)
                && Equals(ignoreBackPresses, other.ignoreBackPresses)
                && ggPromotion.Equals(other.ggPromotion)
                && Equals(loadingCoverBinding, other.loadingCoverBinding)
                && subscriptions.Equals(other.subscriptions)
                && Equals(adsDisabled, other.adsDisabled)
                && Equals(gpsBinding, other.gpsBinding)
                && Equals(canvasTransform, other.canvasTransform)
                && Equals(welvinorApi, other.welvinorApi)
                && leaderboardsAchievementsOpt.Equals(other.leaderboardsAchievementsOpt);
        }

        /// <summary>
        /// Untyped override used by collections and by object.Equals. It applies the same null and
        /// identity shortcuts, then passes to the typed overload.
        /// </summary>
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The class is not sealed, so an instance of a subclass also passes the is test and is
            // compared on these fields only.
            return obj is MainControllerInitArgs && Equals((MainControllerInitArgs) obj);
        }

        /// <summary>
        /// Both operators go through object.Equals, which handles null operands, so null == null is
        /// true and null == instance is false without touching instance members.
        /// </summary>
        public static bool operator ==(MainControllerInitArgs left, MainControllerInitArgs right) => Equals(left, right);
        public static bool operator !=(MainControllerInitArgs left, MainControllerInitArgs right) => !Equals(left, right);
    }
    
    /// <summary>
    /// Shared lower-level bundle of disposal tracking, stage reporting, timing, scene objects,
    /// cameras, factories and init promises. MainControllerInitArgs holds it as commonArgs and also
    /// reads model state through it.
    /// </summary>
    public class MainControllerCommonArgs : IEquatable<MainControllerCommonArgs> {
        public readonly IDisposableTracker tracker;
        public readonly StageReporting<InitStageName> stageReporting;
        public readonly ITiming timing;
        public readonly DataForGameType gameData;
        public readonly SpriteRenderer background;
        public readonly Ferr2DT_PathTerrain menuTerrain;
        public readonly Assets.modules.module_sounds.BackgroundMusicPlayer backgroundMusicPlayer;
        public readonly ModelsInitPart modelsInitPart;
        public readonly Camera canvasCamera;
        public readonly ControllerMouseCursor.Init controllerMouseCursor;
        public readonly IRxRef<bool> cmcInScreens;
        public readonly Transform gyroBackground;
        public readonly Camera mainCamera;
        /// <summary>
        /// onInitializationFinishedP and screenDataP are stored as promises rather than results.
        /// Equality and hashing compare the promise objects themselves, not any value they may
        /// later carry.
        /// </summary>
        public readonly Promise<Action> onInitializationFinishedP;
        public readonly Promise<Fn<CurrentScreenInfo>> screenDataP;
        public readonly IRxVal<bool> subscriptionActive;
        public readonly CarMaterialFactory carMaterialFactory;
        public readonly CarsSkinModel.Factory carSkinModelFactory;
        public readonly CarAudioDataSO defaultCarDriveAudio;
        public readonly DataCollectionConsent lawSet;

        /// <summary>
        /// Stores each argument as given with no validation. The fully qualified
        /// DataCollectionConsent parameter is the same type as the lawSet field, which the using
        /// directives bring into scope.
        /// </summary>
        public MainControllerCommonArgs(
            IDisposableTracker tracker, StageReporting<InitStageName> stageReporting, ITiming timing,
            DataForGameType gameData, SpriteRenderer background, Ferr2DT_PathTerrain menuTerrain,
            Assets.modules.module_sounds.BackgroundMusicPlayer backgroundMusicPlayer, ModelsInitPart modelsInitPart,
            Camera canvasCamera, ControllerMouseCursor.Init controllerMouseCursor,
            IRxRef<bool> cmcInScreens, Transform gyroBackground,
            Camera mainCamera, Promise<Action> onInitializationFinishedP, Promise<Fn<CurrentScreenInfo>> screenDataP,
            IRxVal<bool> subscriptionActive, CarMaterialFactory carMaterialFactory,
            CarsSkinModel.Factory carSkinModelFactory, CarAudioDataSO defaultCarDriveAudio, com.beltelor.ObroVia.user_consent.DataCollectionConsent lawSet
        ) {
            this.tracker = tracker;
            this.stageReporting = stageReporting;
            this.timing = timing;
            this.gameData = gameData;
            this.background = background;
            this.menuTerrain = menuTerrain;
            this.backgroundMusicPlayer = backgroundMusicPlayer;
            this.modelsInitPart = modelsInitPart;
            this.canvasCamera = canvasCamera;
            this.controllerMouseCursor = controllerMouseCursor;
            this.cmcInScreens = cmcInScreens;
            this.gyroBackground = gyroBackground;
            this.mainCamera = mainCamera;
            this.onInitializationFinishedP = onInitializationFinishedP;
            this.screenDataP = screenDataP;
            this.subscriptionActive = subscriptionActive;
            this.carMaterialFactory = carMaterialFactory;
            this.carSkinModelFactory = carSkinModelFactory;
            this.defaultCarDriveAudio = defaultCarDriveAudio;
            this.lawSet = lawSet;
        }

        /// <summary>
        /// The field order in the string matches the constructor. Null fields print as empty
        /// strings.
        /// </summary>
        public override string ToString() =>
            $"MainControllerCommonArgs(tracker: {tracker}, stageReporting: {stageReporting}, timing: {timing}, " +
            $"gameData: {gameData}, background: {background}, menuTerrain: {menuTerrain}, " +
            $"backgroundMusicPlayer: {backgroundMusicPlayer}, modelsInitPart: {modelsInitPart}, " +
            $"canvasCamera: {canvasCamera}, controllerMouseCursor: {controllerMouseCursor}, " +
            $"cmcInScreens: {cmcInScreens}, gyroBackground: {gyroBackground}, mainCamera: {mainCamera}, " +
            $"onInitializationFinishedP: {onInitializationFinishedP}, screenDataP: {screenDataP}, " +
            $"subscriptionActive: {subscriptionActive}, carMaterialFactory: {carMaterialFactory}, " +
            $"carSkinModelFactory: {carSkinModelFactory}, defaultCarDriveAudio: {defaultCarDriveAudio}, " +
            $"lawSet: {lawSet})";

        /// <summary>
        /// Uses the same multiply-by-397-then-XOR fold as the init bundle, starting from 0, with
        /// wrapping overflow under unchecked.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                var hashCode = 0;
                hashCode = (hashCode * 397) ^ (tracker == null ? 0 : tracker.GetHashCode());
                // stageReporting is hashed without a null test, so it must not be null when a hash
                // is taken. Equals below calls its Equals method directly under the same
                // condition.
                hashCode = (hashCode * 397) ^ stageReporting.GetHashCode();
                hashCode = (hashCode * 397) ^ (timing == null ? 0 : timing.GetHashCode());
                hashCode = (hashCode * 397) ^ (gameData == null ? 0 : gameData.GetHashCode());
                hashCode = (hashCode * 397) ^ (background == null ? 0 : background.GetHashCode());
                hashCode = (hashCode * 397) ^ (menuTerrain == null ? 0 : menuTerrain.GetHashCode());
                hashCode = (hashCode * 397) ^ (backgroundMusicPlayer == null ? 0 : backgroundMusicPlayer.GetHashCode());
                hashCode = (hashCode * 397) ^ (modelsInitPart == null ? 0 : modelsInitPart.GetHashCode());
                hashCode = (hashCode * 397) ^ (canvasCamera == null ? 0 : canvasCamera.GetHashCode());
                hashCode = (hashCode * 397) ^ (controllerMouseCursor == null ? 0 : controllerMouseCursor.GetHashCode());
                hashCode = (hashCode * 397) ^ (cmcInScreens == null ? 0 : cmcInScreens.GetHashCode());
                hashCode = (hashCode * 397) ^ (gyroBackground == null ? 0 : gyroBackground.GetHashCode());
                hashCode = (hashCode * 397) ^ (mainCamera == null ? 0 : mainCamera.GetHashCode());
                hashCode = (hashCode * 397) ^ (onInitializationFinishedP == null ? 0 : onInitializationFinishedP.GetHashCode());
                hashCode = (hashCode * 397) ^ (screenDataP == null ? 0 : screenDataP.GetHashCode());
                hashCode = (hashCode * 397) ^ (subscriptionActive == null ? 0 : subscriptionActive.GetHashCode());
                hashCode = (hashCode * 397) ^ (carMaterialFactory == null ? 0 : carMaterialFactory.GetHashCode());
                hashCode = (hashCode * 397) ^ (carSkinModelFactory == null ? 0 : carSkinModelFactory.GetHashCode());
                hashCode = (hashCode * 397) ^ (defaultCarDriveAudio == null ? 0 : defaultCarDriveAudio.GetHashCode());
                hashCode = (hashCode * 397) ^ (lawSet == null ? 0 : lawSet.GetHashCode());
                return hashCode;
            }
        }

        /// <summary>
        /// Field-wise equality in constructor order. It relies on each field type's own Equals, so
        /// fields that do not override it compare by reference.
        /// </summary>
        public bool Equals(MainControllerCommonArgs other) {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Equals(tracker, other.tracker)
                && stageReporting.Equals(other.stageReporting)
                && Equals(timing, other.timing)
                && Equals(gameData, other.gameData)
                && Equals(background, other.background)
                && Equals(menuTerrain, other.menuTerrain)
                && Equals(backgroundMusicPlayer, other.backgroundMusicPlayer)
                && Equals(modelsInitPart, other.modelsInitPart)
                && Equals(canvasCamera, other.canvasCamera)
                && Equals(controllerMouseCursor, other.controllerMouseCursor)
                && Equals(cmcInScreens, other.cmcInScreens)
                && Equals(gyroBackground, other.gyroBackground)
                && Equals(mainCamera, other.mainCamera)
                && Equals(onInitializationFinishedP, other.onInitializationFinishedP)
                && Equals(screenDataP, other.screenDataP)
                && Equals(subscriptionActive, other.subscriptionActive)
                && Equals(carMaterialFactory, other.carMaterialFactory)
                && Equals(carSkinModelFactory, other.carSkinModelFactory)
                && Equals(defaultCarDriveAudio, other.defaultCarDriveAudio)
                && Equals(lawSet, other.lawSet);
        }

        /// <summary>
        /// Same shape as the init bundle's object override: null check, identity check, then a type
        /// test before calling the typed comparison.
        /// </summary>
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is MainControllerCommonArgs && Equals((MainControllerCommonArgs) obj);
        }

        /// <summary>
        /// Delegates to object.Equals so that comparing with null does not throw and does not
        /// recurse into these operators.
        /// </summary>
        public static bool operator ==(MainControllerCommonArgs left, MainControllerCommonArgs right) => Equals(left, right);
        public static bool operator !=(MainControllerCommonArgs left, MainControllerCommonArgs right) => !Equals(left, right);
    }

    /// <summary>
    /// UsedImplicitly is a JetBrains annotation that tells the IDE's analysis not to report this
    /// type as unused even though nothing here refers to it.
    /// </summary>
    [UsedImplicitly]
	public class MainController
	{
	}
}
