/*
 * Builds the start menu: the serialized component holds scene references, and its nested Init
 * wires them at construction into play, settings, about, shop, mini-games, cross-promotion and
 * leaderboard buttons. Cross-promotion entries are built when the delayed config's future
 * completes, one per place for each app not installed, and stay hidden until the entry animation
 * reveals them. onEnter hides the title, plays a drop-in animation on the first entry only, and
 * starts a coroutine that waits for the entries and a logo, fades in a banner and then shows
 * entries and title. disable stops that coroutine and hides the entries again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.MoreGames;
using Assets.Code.UI;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.u3d_gps_bridge;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Components;
using Code;
using UnityEngine.Serialization;
using Log = com.beltelor.TLPLib.Logger.Log;

namespace Assets.Code.Screens {
  public class StartScreen : ScreenBehaviour {
    [SerializeField, NotNull, FormerlySerializedAs("start")]
    private UIClickForwarder _start;
    [SerializeField, NotNull, FormerlySerializedAs("startImage")]
    private Image _startImage;
    /// <summary>
    /// The constructor sets this transform's localPosition to the logo prefab's playButtonOffset,
    /// but only when a logo is present.
    /// </summary>
    [SerializeField, NotNull, Help(HelpType.Info, "This transforms position will be set to position set in LogoUIBinding")]
    private RectTransform _startButtonOffsetTransform;
    [SerializeField, NotNull]
    private UIClickForwarder lorvarelXPromo;
    [SerializeField, NotNull]
    private RectTransform promoGamePlacesParent;
    [SerializeField, NotNull, Help(HelpType.Info, "Where the mini games button will be instantiated if mini games are available.")]
    private RectTransform _miniGamesInstantiateTransform;
    [SerializeField, NotNull, Help(HelpType.Info, "Where the mini games button will be instantiated if mini games are available.")]
    private RectTransform _miniGamesInstantiateTransformLarge;
    /// <summary>
    /// The number of places caps how many promo entries are built, and entry i is cloned under
    /// place i.
    /// </summary>
    [SerializeField, NotNull]
    private List<Transform> promoGamePlaces;
    [SerializeField, NotNull]
    private GamePlaceBinding xpromoGamePrefabBinding;
    /// <summary>
    /// Its alpha at construction is kept as the fade target; the promo animation drops it to zero
    /// and fades back to it.
    /// </summary>
    [SerializeField, NotNull]
    private Image _xpromoBackgroundBanner;
    [SerializeField, NotNull] private Transform _freeCoinsHolder;
    [SerializeField, NotNull]
    private Text title;

    private StartScreen() { }

    public class Init : DefaultScreen, GameUsableScreen, IScreenWithCoinsView {
      /// <summary>
      /// Gets both the small and the large container and returns the created button's
      /// RectTransform, which is later given the drop-in animation.
      /// </summary>
      public delegate RectTransform CreateMiniGameButton(RectTransform smallButtonContainer, RectTransform largeButtonContainer);

      private readonly StartScreen backing;
      private readonly IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig;
      /// <summary>
      /// Reassigned in the constructor's logo loop; it stays None when neither a promotion logo nor
      /// a logo prefab is given.
      /// </summary>
      private readonly Option<LogoUIBinding> logoUIOpt = Option<LogoUIBinding>.None;
      private readonly IObserver<ScreenEvent> eventStream;
      private readonly bool enableCoinsView;
      private readonly Future<System.Collections.Immutable.ImmutableList<GamePlaceBinding.Init>> xPromoGames;
      private readonly float originalXpromoBackFade;
      private readonly Option<RectTransform> miniGamesButtonContainer;
      /// <summary>
      /// Set through setTLPXPromoVisible. The banner and promo places show only when this flag,
      /// after the external-links check, and activeXPromoSidebar are both true.
      /// </summary>
      private readonly IRxRef<bool> activeXPromoButton = RxRef.a(false);
      private readonly IRxRef<bool> activeXPromoSidebar = RxRef.a(false);
      private readonly UIClickForwarder start;
      /// <summary>
      /// Replaced on every onEnter and stopped in disable.
      /// </summary>
      private com.beltelor.TLPLib.Concurrent.Coroutine xPromoAnimCoroutine;

      public readonly Option<UnityEngine.GameObject> aboutButtonOpt, shopButtonOpt;
      public readonly RectTransform settings;
      private readonly Option<LeaderboardsAchievementsBinding.Init> leaderboardsAchievementsBindingOpt;
      public Option<IScreenWithCoinsView> asScreenWithCoinsView { get { return F.some(this as IScreenWithCoinsView); } }

      public Transform freeCoinsHolder { get { return backing._freeCoinsHolder; } }

      public Init(
        StartScreen backing,
        IDelayedInitSubsystem<TLPXPromoStatefulConfig> lorvarelXPromoConfig,
        Option<LogoUIBinding> logoUiPrefab,
        DataForGameType.PlayIconEither playButton,
        IObserver<ScreenEvent> eventStream,
        Option<GreedyGamePromotion.Init> ggPromotion,
        Option<CreateMiniGameButton> createMiniGamesButtonFn,
        UnlockedFeatures unlockedFeatures,
        IGpsBinding gpsBinding,
        Option<LeaderboardsAchievements> leaderboardsAchievementsOpt,
        LORVARELAnalytics analytics,
        GamePrefs gamePrefs,
        IRxVal<bool> adsDisabled,
        RewardedAds ads,
        UnityEngine.GameObject settingsPrefab,
        UnityOptionGameObject aboutButtonPrefabOpt,
        Option<UnityEngine.GameObject> shopButtonPrefabOpt,
        bool enableCoinsView
      ) : base(ScreensEnum.Start) {
        this.backing = backing;
        this.lorvarelXPromoConfig = lorvarelXPromoConfig;
        this.eventStream = eventStream;
        this.enableCoinsView = enableCoinsView;

        backing._start.onClick.subscribe(backing.gameObject, (Unit _) => analytics.report(new AE_MainMenu(AE_MainMenu.Button.Play)));

        // Instantiating with worldPositionStays false keeps the prefab's local layout under the
        // screen; the about and shop buttons below are placed the same way.
        var settingsButton = UnityEngine.Object.Instantiate(settingsPrefab, backing.gameObject.transform, false);
        settings = (RectTransform) settingsButton.transform;

        aboutButtonOpt = aboutButtonPrefabOpt.value.map(button => UnityEngine.Object.Instantiate(button, backing.gameObject.transform, false));
        shopButtonOpt = shopButtonPrefabOpt.map(button => UnityEngine.Object.Instantiate(button, backing.gameObject.transform, false));
        originalXpromoBackFade = backing._xpromoBackgroundBanner.color.a;

        // The button shows only when it was made visible and external links are unlocked, and the
        // subscription below also hides it under any of the three Parts flags.
        var activeShowButton = activeXPromoButton.map(active => active && unlockedFeatures.showExternalLinks);
        activeShowButton.subscribe(backing.gameObject,
          enabled => backing.lorvarelXPromo.gameObject.SetActive(enabled && !Parts.beltarix && !Parts.beltarix_with_mopub_mediation && !Parts.ralletec));

        // The sidebar needs both the shown button and the animation's flag, so hiding the button
        // also hides the banner and places.
        activeShowButton.zip(activeXPromoSidebar, F.and2)
          .subscribe(backing.gameObject, isEnabled => {
            backing._xpromoBackgroundBanner.gameObject.SetActive(isEnabled);
            backing.promoGamePlacesParent.gameObject.SetActive(isEnabled);
            });
        xPromoGames = lorvarelXPromoConfig.future.map(lorvarelXPromoCfg => {
          var sharedXpromoConfig = lorvarelXPromoCfg.shared;

          var boundedGameList = ImmutableList.CreateBuilder<GamePlaceBinding.Init>();
          // Only apps that are not installed are used, and their config order is kept.
          var xPromoGameSettings = lorvarelXPromoCfg.apps.Where(a => !a.isInstalled).ToImmutableArray();
          // A single cached false value is shared by every entry built in this loop.
          var pullInactiveState = RxVal.cached(false);
          // The loop stops at the smaller count. With 4 places and 6 uninstalled apps, 4 entries
          // are built; with 2 apps, 2 are built and the other places stay empty.
          for (var i = 0; i < backing.promoGamePlaces.Count && i < xPromoGameSettings.Length; i++) {
            var buttonSettings = xPromoGameSettings[i];
            var place = backing.promoGamePlaces[i];
            var these = backing.xpromoGamePrefabBinding
              .clone(parent: place);

            // Each tracking URL is requested once per built entry, and the response is not used.
            buttonSettings.gridButtonSettings.trackingIconView.forEach(url => new WWW((string) url).forSideEffects());

            var boundedButton = LORVARELMoreGamesScreen.InitBase.prepareButtonForStartScreen(
              sharedXpromoConfig, buttonSettings, these, pullInactiveState, textureFtr => {
                 eventStream.push(
                  new ScreenEventMoreGamesClicked(
                    this,
                    new ScreenEventMoreGamesClicked.XPromoGameData(buttonSettings, textureFtr)
                  )
                );
            });
            // Kept hidden until runXPromoAnimation shows it after its logo texture loads.
            boundedButton.gameObject.SetActive(false);
            boundedGameList.Add(boundedButton);
          }
          return boundedGameList.ToImmutable();
        });

        // A sprite reuses the scene's play button with that image. A prefab hides the scene button
        // and clones the prefab under the screen. The result backs startClick.
        start = playButton.value.fold(
          sprite => {
            backing._startImage.sprite = sprite;
            return backing._start;
          },
          prefab => {
            backing._start.gameObject.SetActive(false);
            return prefab.clone(parent: backing.transform);
          }
        );

        foreach (var logoUi in ggPromotion.map(_ => _.logo) | logoUiPrefab) {
          var logoUIBinding = UnityEngine.Object.Instantiate(logoUi);
          logoUIBinding.transform.SetParent(backing.transform, false);
          // The offset is read from the prefab, not from the new instance.
          backing._startButtonOffsetTransform.transform.localPosition = logoUi.playButtonOffset;
          logoUIOpt = logoUIBinding.some();
        }

        // This generic button pushes the event with no game data, unlike the per-game entries.
        backing.lorvarelXPromo.onClick.subscribe(backing.gameObject, _ => {
          eventStream.push(new ScreenEventMoreGamesClicked(this, Option<ScreenEventMoreGamesClicked.XPromoGameData>.None));
        });


        miniGamesButtonContainer = createMiniGamesButtonFn.map(create => create(backing._miniGamesInstantiateTransform, backing._miniGamesInstantiateTransformLarge));

        foreach(var leaderboardsAchievementsBinding in leaderboardsAchievementsOpt
          .map(leaderboardsAchievements => {
          return new GpsSignInButtonBinding.Init(
            UnityEngine.Object.Instantiate(leaderboardsAchievements.signInButtonBinding, backing.transform),
            gpsBinding.signedIn,
            t => UiAnimationsFkr.createShakeAnimation(t, 1f, TweenManager.Loop.forever(TweenManager.Loop.Mode.Normal), 5)
          );
        })) {
          leaderboardsAchievementsBinding.onClick.subscribe(backing.gameObject, _ => {
            analytics.report(new AE_MainMenu(AE_MainMenu.Button.GPGS));

            // When signed in, it opens at once. Otherwise it starts sign-in and opens once
            // signedIn, filtered with F.i, produces a value.
            if (gpsBinding.signedIn.value) openAchievements(); else {
              gpsBinding.signIn();
              var future = gpsBinding.signedIn.filter(F.i).toFuture();
              future.onComplete(_1 => openAchievements());
            }

            // Reads leaderboardsAchievementsBindingOpt when a click arrives. That field is
            // assigned only after this subscription, which works because clicks come after the
            // constructor has finished.
            void openAchievements() {
              foreach (var leaderboardsAchievementsBindingInit in this.leaderboardsAchievementsBindingOpt) {
                leaderboardsAchievementsBindingInit.setActive(true);
              }
            }
          });
        }

        leaderboardsAchievementsBindingOpt = leaderboardsAchievementsOpt
          .map(leaderboardsAchievements => new LeaderboardsAchievementsBinding.Init(
            binding: leaderboardsAchievements.binding.clone(parent: backing.gameObject.transform),
            leaderboards: leaderboardsAchievements.leaderboards,
            gps: gpsBinding,
            analytics: analytics
          ));
      }

      public override bool backButtonEnabled => false;

      /// <summary>
      /// Only the first onEnter plays the drop-in animation and passes the 1500 ms promo delay;
      /// later entries pass zero.
      /// </summary>
      private bool firstEnable = true;
      public override UnityEngine.GameObject gameObject => backing.gameObject;

      public void Dispose() { }

      public IObservable<Unit> startClick => start.onClick;

      /// <summary>
      /// Back is always reported as handled: an open leaderboards panel is closed first, otherwise
      /// StartScreenBack is pushed.
      /// </summary>
      bool IScreen.handleBack() {
        foreach (var binding in leaderboardsAchievementsBindingOpt) {
          if (binding.isActive.value) {
            binding.setActive(false);
            return true;
          }
        }
        eventStream.push(StartScreenBack.instance);
        return true;
      }

      public override void onEnter() {
        base.onEnter();
        // xPromoGames is mapped from this subsystem's future, which the promo coroutine waits on.
        lorvarelXPromoConfig.tryInit();
        // The title is shown again after the banner fade finishes, or at once when no sidebar shows.
        backing.title.gameObject.SetActive(false);
        if (firstEnable) {
          runAnimations();
        }
        xPromoAnimCoroutine = new UnityCoroutine(backing, runXPromoAnimation(delay: firstEnable ? 1500.millis() : 0.millis()));
        firstEnable = false;
      }

      public override void disable() {
        xPromoAnimCoroutine.stop();
        // Entries are hidden only if the promo future has already completed; otherwise there is
        // nothing built to hide.
        xPromoGames.value.forEach(games => {
          games.ForEach(gamePlace => gamePlace.gameObject.SetActive(false));
        });
        base.disable();
      }

      public void setTLPXPromoVisible(bool visible) {
        activeXPromoButton.value = visible;
      }

      /// <summary>
      /// Logo starts after 0.2 s, start image and mini-games button after 0.5 s.
      /// </summary>
      private void runAnimations() {
        foreach (var logo in logoUIOpt) {
          runAnimation(logo.transform, 0.2f);
        }
        runAnimation(backing._startImage.transform, 0.5f);
        foreach (var mgContainer in miniGamesButtonContainer) {
          runAnimation(mgContainer, 0.5f);
        }
      }
      private IEnumerator runXPromoAnimation(Duration delay) {
        // Hides the sidebar while the entries and logos load, so an earlier visit's banner does
        // not stay up.
        activeXPromoSidebar.value = false;

        // Recorded so time spent loading counts against the requested delay.
        var calledAt = UnityEngine.Time.time;
        yield return xPromoGames.coroutineWait();
        var xPromoGameList = xPromoGames.value.get;

        var gameImageList = xPromoGameList.Select(gamePlace => gamePlace.gameLogo).ToImmutableList();

        //If there are not any games, do not show the animation.
        if (!backing.lorvarelXPromo.gameObject.activeSelf || !gameImageList.nonEmpty()) {
          backing.title.gameObject.SetActive(true);
          yield break;
        }

        // Alpha goes to zero before the sidebar turns on, so the banner fades in instead of
        // appearing at full strength.
        backing._xpromoBackgroundBanner.color = backing._xpromoBackgroundBanner.color.withAlpha(0);
        activeXPromoSidebar.value = true;

        const int FADE_TIME = 500;
        // Waits only for the first logo texture to finish; the rest are handled one by one below.
        var logoLoaded = Future.firstOf(gameImageList.Select(gameLogo => gameLogo.textureFtr));
        yield return logoLoaded.coroutineWait();

        var passedTime = (UnityEngine.Time.time - calledAt).seconds();
        // With a 1500 ms delay and 0.4 s already spent loading, it waits 1.1 s. If loading took 2
        // s, the difference is clamped to zero. On later entries the delay is zero, so there is no
        // wait.
        var waitUntilXPromoVisibleSeconds = (delay - passedTime).max(Duration.zero).seconds;
        yield return new UnityEngine.WaitForSeconds(waitUntilXPromoVisibleSeconds);

        // 500 / 1000f gives a 0.5 s fade back to the banner's original alpha.
        var fadeAnim = backing._xpromoBackgroundBanner.DOFade(originalXpromoBackFade, FADE_TIME / 1000f);
        fadeAnim.Play();
        yield return fadeAnim.WaitForCompletion();
        foreach (var xPromoGame in xPromoGameList) {
          // Each entry appears and scales in when its own texture completes, so entries can pop in
          // at different times after the fade.
          xPromoGame.gameLogo.textureFtr.onComplete(_ => {
            xPromoGame.gameObject.SetActive(true);
            scaleAnimationSequence(xPromoGame.transform).Play();
          });
        }

        backing.title.gameObject.SetActive(true);
        scaleAnimationSequence(backing.title.transform).Play();
      }

      /// <summary>
      /// Starts squashed at (0.8, 0). Height grows to 1.1 over 0.15 s, then width grows to 1.1 over
      /// 0.3 s, then both settle to 1 over 0.15 s, for 0.6 s in all. The sequence is returned
      /// unplayed, and callers call Play.
      /// </summary>
      static Sequence scaleAnimationSequence(Transform transformToAnimate) {
        transformToAnimate.localScale = new Vector3(0.8f, 0f, 1f);

        var firstStep = transformToAnimate.DOScale(new Vector3(0.8f, 1.1f, 1f), 0.15f);
        var secondStep = transformToAnimate.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.3f);
        var lastStep = transformToAnimate.DOScale(new Vector3(1f, 1f, 1f), 0.15f);

        return DOTween.Sequence()
                      .Append(firstStep)
                      .Append(secondStep)
                      .Append(lastStep);
      }

      private static void runAnimation(Transform t, float delay) {
        // From() makes local y -1000 the starting point, so the object bounces up over 1 s to
        // where it was placed, after the given delay.
        t.DOLocalMoveY(-1000, 1f)
          .From()
          .SetDelay(delay)
          .SetEase(DG.Tweening.Ease.OutBounce);
      }

      /// <summary>
      /// All three views follow the same constructor flag, as fixed cached values.
      /// </summary>
      public IRxVal<bool> coinsViewEnabled => RxVal.cached(enableCoinsView);

      public IRxVal<bool> expViewEnabled => RxVal.cached(enableCoinsView);

      public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(enableCoinsView);
    }

    /// <summary>
    /// Opens the URL first, then reports the click to analytics.
    /// </summary>
    public static void openUrl(string url, LORVARELAnalytics analytics) {
      Application.OpenURL(url);
      analytics.report(new AE_LinkClicked(url));
    }
  }
}
