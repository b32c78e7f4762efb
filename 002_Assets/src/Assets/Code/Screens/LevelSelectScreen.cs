using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Code.Screens.ScreenElements;
using Code.UI;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens {
  /// <summary>
  /// Lists the levels of the selected world, one button a level, and its extra levels where the
  /// screen has a button for them. A click on a level that can be played picks it.
  /// </summary>
  public class LevelSelectScreen : ScreenBehaviour {
    [SerializeField, NotNull] LevelButtonBase _levelButtonPrefab;
    [SerializeField, NotNull] RectTransform _levelButtonsParent;
    [SerializeField] ExtraLevelButtonPrefabOption _extraLevelButtonPrefab;

    public Init createScreen(
      com.beltelor.TLPLib.Reactive.IObserver<ScreenEvent> eventStream, WorldModel world,
      Camera canvasCamera, IRxVal<ScreenPosition> mouse
    ) => new Init(this, world);

    public class Init : DefaultScreen, GameUsableScreen, ScreensBinding.IWorldBoundedScreen {
      readonly LevelSelectScreen backing;
      readonly WorldModel world;
      readonly DisposableTracker tracker = new DisposableTracker();
      readonly List<LevelButtonBase> buttons = new List<LevelButtonBase>();
      readonly Subject<Either<ExtraLevelId, LevelId>> _levelClick = new Subject<Either<ExtraLevelId, LevelId>>();
      readonly Subject<Unit> refreshed = new Subject<Unit>();

      /// <summary>The level the player picked.</summary>
      public IObservable<Either<ExtraLevelId, LevelId>> levelClick => _levelClick;

      public Init(LevelSelectScreen backing, WorldModel world) : base(ScreensEnum.LevelSelect) {
        this.backing = backing;
        this.world = world;
        for (var idx = 0; idx < world.binding.numberOfLevels; idx++) {
          var levelId = new LevelId(idx);
          var button = backing._levelButtonPrefab.clone(parent: backing._levelButtonsParent);
          button.onClick.subscribe(tracker, _ => {
            if (world.canPlayLevel(levelId)) _levelClick.push(levelId);
          });
          buttons.Add(button);
        }
        // The extra levels open once the world's levels are all done.
        foreach (var extraPrefab in backing._extraLevelButtonPrefab.value)
          foreach (var extraLevel in world.binding.extraLevels) {
            var button = extraPrefab.prefab.clone(parent: backing._levelButtonsParent);
            var extra = button.create(button, tracker, refreshed, world.worldIsCompleted, extraLevel, new WorldId(world.name));
            extra.onClick.subscribe(tracker, _ => {
              if (extra.levelIsUnlocked.value) _levelClick.push(extraLevel);
            });
          }
      }

      public override GameObject gameObject => backing.gameObject;
      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

      /// <summary>Buttons show the world's state as it is each time the screen opens.</summary>
      public override void onEnter() {
        base.onEnter();
        for (var idx = 0; idx < buttons.Count; idx++) buttons[idx].setWorld(world, new LevelId(idx));
        refreshed.push(F.unit);
      }

      public void disposeWorldBoundedScreen() => tracker.Dispose();
      public void Dispose() {}
    }
  }
}
