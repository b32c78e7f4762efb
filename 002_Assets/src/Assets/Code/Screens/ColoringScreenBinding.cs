/*
 * Runs a Unity coloring mini-game in which the player picks a color from buttons and clicks 2D
 * shapes to paint them. The serialized component holds the color buttons, a swatch that shows the
 * picked color, the camera and event lists. Its nested Init mini-game merges all button clicks
 * into one reactive color and paints whatever Colorable lies under a left click. The component
 * forwards each frame's Update to Init. onEnter must run before disable, because disable cancels
 * the subscription that onEnter creates.
 */
using System;
using AdvancedInspector;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using Assets.modules.code_events.Events;
using Assets.modules.screen_controller;
using Code.Screens.MiniGames;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Code.Screens {
  public class ColoringScreenBinding : ScreenBehaviour, IMB_Update {
    /// <summary>
    /// Lets the inspector hold either a 3D Renderer or a UI Graphic as the swatch.
    /// </summary>
    [Serializable] public class UnityEitherRenderers : UnityEither<Renderer, UnityEngine.UI.Graphic> {
      public UnityEitherRenderers() { }
      public UnityEitherRenderers(Either<Renderer, UnityEngine.UI.Graphic> either) : base(either) { }
    }

    [SerializeField, NotNull, NonEmpty] ClickableColor[] clickableColors;
    [SerializeField, NotNull] UnityEitherRenderers pickedColor;
    [SerializeField, NotNull] Camera camera;

    /// <summary>
    /// Raised every frame, so Init, which is not a component, can poll input.
    /// </summary>
    event Action onUpdate;
    public void Update() => onUpdate?.Invoke();

    [SerializeField, NotNull, CreateDerived] CodeEvent[] onColorSelected = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onColorPainted = CodeEvent.empty;

    public class Init : MiniGame {
      readonly ColoringScreenBinding backing;
      readonly IRxVal<Color> lastPickedColor;
      ISubscription changingColorSub;
      
      public override Option<IScreenAssociatedScene> associatedScene { get; }
      public override bool useBackground => false;
      public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;
      protected override string minigamePrefKey => "Coloring";

      public Init(
        ColoringScreenBinding backing, RuntimeSceneRef sceneRef, LORVARELAnalytics analytics
      ) : base(ScreensEnum.MiniGameColoring, analytics) {
        this.backing = backing;
        associatedScene = new ScreenAssociatedScene(sceneRef).someI();
        // clickableColors must be non-empty, because the first button's color is the value until
        // any button is clicked; each later click replaces it.
        lastPickedColor = 
          backing.clickableColors.map(it => it.colorClicked).joinAll().toRxVal(backing.clickableColors[0].color);
        backing.onUpdate += onUpdate;
      }

      void onUpdate() {
        if (Input.GetMouseButtonDown(0)) {
          // ScreenToWorldPoint reads z as distance from the camera, so a camera at z = -10 gives z
          // = 10, which lands on the z = 0 plane.
          var paintedOrNone = Physics2D.OverlapPoint(
            backing.camera.ScreenToWorldPoint(
              Input.mousePosition.withZ(-backing.camera.transform.position.z)
            )
          ).opt().flatMap(col => col.gameObject.GetComponentInParent<Colorable>().opt());
          foreach (var paintedObj in paintedOrNone) {
            backing.onColorPainted.invoke();
            paintedObj.setColor(lastPickedColor.value);
          }
        }
      }

      public override void onEnter() {
        base.onEnter();
        reportStart();
          
        changingColorSub =
          lastPickedColor.subscribe(
            backing.gameObject,
            color => {
              backing.onColorSelected.invoke();
              // Tints the swatch through the material for a Renderer, or through color for a
              // Graphic.
              backing.pickedColor.value.voidFold(
                renderer => renderer.material.color = color,
                graphic => graphic.color = color
              );
            }
          );
      }

      public override void disable() {
        backing.onUpdate -= onUpdate;
        changingColorSub.unsubscribe();
        reportCompletion();
        base.disable();
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }

  /// <summary>
  /// Scene reference that resolves to a ColoringScreenBinding component.
  /// </summary>
  [Serializable] public class ColoringScreenRef : RuntimeSceneRefWithComponent<ColoringScreenBinding> { }
}
