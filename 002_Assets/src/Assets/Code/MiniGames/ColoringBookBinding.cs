/*
 * Sets up the coloring-book gallery screen, where each serialized entry pairs a button with a
 * coloring scene and the nested Init wires those buttons into the screen system. On click, the
 * entry's scene loads additively, and once it has loaded, a change-to-screen event pushes a new
 * coloring screen built from it. One entry index is stored per player, drawn at random the first
 * time, and each button is set up with a flag telling whether its index differs from the stored
 * one. A flag blocks further clicks until this screen is entered again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Analytics;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine.SceneManagement;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using com.beltelor.TLPLib.validations;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using JetBrains.Annotations;
using UnityEngine;
using static Assets.modules.screen_controller.IScreenExts;
using static Assets.Code.Screens.enums.ScreensEnum;
using DefaultScreen = Assets.Code.Screens.DefaultScreen;

namespace Assets.Code.MiniGames {
  using com.beltelor.TLPLib.Reactive;
  public class ColoringBookBinding : ScreenBehaviour {
    [SerializeField, NotNull] [NonEmpty] MiniGameButtonWithColoringScreenRef[] _colorableImages;
    public IEnumerable<MiniGameButtonWithColoringScreenRef> colorableImages => _colorableImages;

    [Serializable]
    public class MiniGameButtonWithColoringScreenRef : MiniGameButtonWithRuntimeSceneRef<ColoringScreenRef> {
    }

    // Binding that connects with screens system
    public class Init : DefaultScreen, GameUsableScreen {
      readonly ColoringBookBinding backing;

      public override Option<IScreenAssociatedScene> associatedScene { get; }

      public Init(
        ColoringBookBinding backing, IObserver<ScreenEvent> eventStream, RuntimeSceneRef sceneRef,
        MiniGamesScreen.Init.SetupMiniGameLockableButtonFn setupButtonFn, LORVARELAnalytics analytics
      ) : base(MiniGameColoringBook, null) {
        this.backing = backing;
        // The array must be non-empty, as its validation attribute states, for get to yield the
        // images.
        var images = backing._colorableImages.ToImmutableArray().toNonEmpty().get;
        associatedScene = F.some<IScreenAssociatedScene>(new ScreenAssociatedScene(sceneRef));
        var rng = Rng.now;
        // The random default counts only when no value is stored yet; with 4 images, for example,
        // one index in 0..3 is picked once and then kept.
        var unlockedColoringImageIndex = PrefVal.player.integer(
          "mini-games-unlocked-coloring-image-index",
          rng.nextIntInRange(images.a.indexRange(), ref rng)
        );

        for (var i = 0; i < images.a.Length; ++i) {
          var index = i;

          var galleryImage = images.a[index];
          void onClick() {
            // Drops repeat clicks while a scene is loading or the coloring screen is shown, so
            // only one scene loads at a time; onEnter clears the flag when this screen is current
            // again.
            if (coloringScreenActive) return;
            coloringScreenActive = true;
            galleryImage.sceneRef.load(LoadSceneMode.Additive)
            .onComplete(binding => eventStream.push(new ScreenEventChangeToScreen(new ColoringScreenBinding.Init(
              binding, galleryImage.sceneRef, analytics
            ))));
          }

          // Availability is always true here, and the button's subscriptions live as long as its
          // game object.
          setupButtonFn(
            galleryImage.button, RxVal.cached(true), galleryImage.button.gameObject.asDisposableTracker(),
            unlockedColoringImageIndex.value != index,
            analyticsScreenName: this.analyticsScreenName(), run: onClick
          );
        }
      }

      bool coloringScreenActive;

      public override void onEnter() {
        base.onEnter();
        coloringScreenActive = false;
      }

      public void Dispose() {}

      public override GameObject gameObject => backing.gameObject;

      public override bool useBackground => false;

      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;
    }
  }

  [Serializable]
  public class ColoringBookSceneRef : RuntimeSceneRefWithComponent<ColoringBookBinding> {
    public ColoringBookSceneRef() { }
  }
}
