/*
 * Builds the world selection screen. Init clones a buy-all banner and one button per world under
 * the backing grid, and each button click is reported to analytics and then pushed to worldClick.
 * Controller scrolling runs only while the screen is entered and the scroll content fits
 * horizontally. An optional mini-games world gets a paused bounce tween that plays in onEnter and
 * pauses in disable. Dispose releases the scrolling subscription and controller held by the
 * tracker.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Unlock;
using Assets.Code.UI;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  // ReSharper disable once InconsistentNaming
  public class WorldSelectScreen : ScreenBehaviour {
    [SerializeField] [NotNull] private GameObject grid;
    [SerializeField] [NotNull] private ControllerScrollingGameObject controllerScrolling;
    [SerializeField, NotNull] private CustomScrollRect customScrollRect;

    public class Init : DefaultScreen, GameUsableScreen, IHasBuyWholeGameButton {
      private readonly WorldSelectScreen backing;

      public Option<IScreenWithCoinsView> asScreenWithCoinsView =>
        F.none<IScreenWithCoinsView>();

      private readonly BuyAllBanner buyAllBanner;
      public UIClickForwarder buyAllContent => buyAllBanner.clickForwarder;

      public bool buyAllContentActive {
        get { return buyAllContent.gameObject.activeSelf; }
        set {
          buyAllContent.gameObject.SetActive(value);
          // After the banner's visibility changes, every world button refreshes its game objects.
          foreach (var world in worldButtons) world.refreshGameObjects();
        }
      }

      public bool buyAllContentHasPrice => false;

      private readonly Subject<WorldModel> _worldClick = new Subject<WorldModel>();
      public Observable<WorldModel> worldClick => _worldClick;

      private readonly DisposableTracker tracker = new DisposableTracker();
      public void Dispose() => tracker.Dispose();

      /// <summary>
      /// Starts false, so scrolling stays off until onEnter sets it; disable clears it again.
      /// </summary>
      private readonly IRxRef<bool> controllerScrollingEnabled = RxRef.a(false);

      private readonly Option<Tweener> miniGamesWorldAnimation;

      public Init(
        WorldSelectScreen backing,
        ImmutableArray<WorldModel> worlds, Camera canvasCamera,
        IRxVal<ScreenPosition> mouse,
        Option<ScreensInitPart.CreateMiniGamesWorldFn> createMiniGamesWorldFn,
        CarMaterialFactory carMaterialFactory, 
        WorldButton buttonPrefab,
        BuyAllBanner buyAllBannerPrefab,
        LORVARELAnalytics analytics
      ) : base(enums.ScreensEnum.WorldSelect) {
        this.backing = backing;

        buyAllBanner = buyAllBannerPrefab.clone(null, null, backing.transform);

        // configure all stuff
        var controllerScrollingInit =
          new ControllerScrollingGameObject.Init(
            backing.controllerScrolling, canvasCamera, mouse,
            backing.customScrollRect.some()
          );

        // Scrolling is enabled only when this flag and contentFitsHorizontal are both true; for
        // example, an entered screen whose content does not fit gives true and false, so scrolling
        // stays disabled.
        controllerScrollingEnabled.zip(backing.customScrollRect.contentFitsHorizontal, F.and2)
          .subscribe(tracker, controllerScrollingInit.setEnabled);
        tracker.track(controllerScrollingInit);

        miniGamesWorldAnimation = createMiniGamesWorldFn.map(
          fn => WorldButton.Init.createWorldBounceAnimation(fn(backing.grid.transform)._1.innerElement).Pause()
        );

        worldButtons = worlds.Select((world, idx) => {
          var worldBtn = buttonPrefab.clone(null, null, backing.grid.transform);
          worldBtn.gameObject.SetActive(true);
          // World numbers start at 1, so the world at index 0 gets 1.
          var button = new WorldButton.Init(worldBtn, world, idx + 1, carMaterialFactory);
          // This subscription is tied to the backing game object's lifetime, not to the tracker,
          // so Dispose does not remove it.
          button.onClick.subscribe(
            backing.gameObject,
            _ => {
              analytics.report(new AE_WorldSelection(AE_WorldSelection.Button.World, world.binding.worldName.some()));
              _worldClick.push(world);
            }
          );
          return button;
        }).ToImmutableArray();
      }

      public override void onEnter() {
        base.onEnter();
        controllerScrollingEnabled.value = true;
        foreach (var anim in miniGamesWorldAnimation) {
          anim.Play();
        }
      }

      public override void disable() {
        // Turning the flag off disables controller scrolling through the zip subscription before
        // the base disable runs.
        controllerScrollingEnabled.value = false;
        foreach (var anim in miniGamesWorldAnimation) {
          anim.Pause();
        }

        base.disable();
      }

      // ReSharper disable once InconsistentNaming
      public void disableNoAds() {
        buyAllBanner.disableNoAds();
      }

      private readonly ImmutableArray<WorldButton.Init> worldButtons;
      public override GameObject gameObject => backing.gameObject;
    }
  }
}
