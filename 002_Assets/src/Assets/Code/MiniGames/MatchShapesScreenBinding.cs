/*
 * A drag-and-drop mini game in which car sprites sit on shape pieces and each must be dragged onto
 * its matching hole, which is marked by a tinted silhouette of the same car. The binding holds the
 * scene references, colours and event lists, and the nested Init builds a round from them. Init
 * shuffles the parts, picks cars, puts each car on a shape and its silhouette on the paired hole,
 * then polls the mouse every frame. A click picks the nearest free car within tolerance, and
 * dragging moves it with the cursor. On release the car either snaps into its own hole or tweens
 * back to its shape; once no unslotted car remains, the completion events fire.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.code_events.Events;
using Assets.modules.screen_controller;
using Code.Screens.MiniGames;
using DG.Tweening;
using JetBrains.Annotations;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using static com.beltelor.TLPLib.Extensions.AnyExts;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.MiniGames {
  public class MatchShapesScreenBinding : ScreenBehaviour {
    [SerializeField] [NotNull] private Camera _camera;
    [SerializeField] [NotNull, Help(HelpType.Information, "Enabled if banner is showing.")]
    private GameObject bannerSpacer;
    /// <summary>
    /// Each entry pairs one hole with one shape, and the number of entries caps how many cars take
    /// part in a round.
    /// </summary>
    [SerializeField] [NotNull, NonEmpty] HoleAndShape[] _parts;
    [SerializeField] private Color _silhouetteMainColor;
    [SerializeField] [NotNull] private Material _silhouetteMaterial;

    [
      SerializeField, NotNull,
      Help(HelpType.Information, "Button that will go back to main screen when clicked")] 
    private UnityOptionUIClickForwarder quitButton;

    [
      SerializeField, NotNull,
      Help(HelpType.Information, "Button that will reload mini game when clicked")] 
    private UIClickForwarder replayButton;
    
    /// <summary>
    /// These event lists are invoked by Init at the matching moment of the drag handling; they
    /// default to empty arrays.
    /// </summary>
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onAnyShapeDragStarted = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onAnyShapeMatchedIntoSlot = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onAnyShapeMismatchedIntoSlot = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onAnyShapeEndedNotOnASlot = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onAnyShapeReturnedToStartPosition = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived, Help(HelpType.Information, "Emitted when all the slots have been filled.")]
    CodeEvent[] allSlotsFilled = CodeEvent.empty;

    #region DraggableShape structure

    /// <summary>
    /// Value type holding references, so every copy shares the same transforms, renderers and
    /// silhouette. Removing it from a list relies on default struct equality, which compares these
    /// fields.
    /// </summary>
    private struct DraggableCar {
      /// <summary>
      /// Added when a car is picked up and subtracted when it lands or returns, so the held car
      /// draws above the rest: a renderer at order 5 draws at 105 while dragged and at 5 again
      /// afterwards.
      /// </summary>
      public const int SORTING_ORDER_CHANGE = 100;

      public readonly HoleAndShape holeAndShape;
      public readonly Transform carTransform;
      public readonly CarSprites silhouette;
      /// <summary>
      /// Captured once from the car, not the silhouette, so renderers created under the car later
      /// are not affected by addSortingOrder.
      /// </summary>
      private readonly ImmutableList<SpriteRenderer> spriteRenderers;
      private readonly ImmutableList<MeshRenderer> meshRenderers;

      public DraggableCar(
        CarSprites car, HoleAndShape holeAndShape, Color silhouetteMainColor, Material silhouetteMaterial
      ) {
        this.holeAndShape = holeAndShape;

        spriteRenderers = car.gameObject.GetComponentsInChildren<SpriteRenderer>().ToImmutableList();
        meshRenderers = car.gameObject.GetComponentsInChildren<MeshRenderer>().ToImmutableList();

        carTransform = car.transform;

        // The silhouette is a clone of the already assembled car, placed under the paired hole.
        silhouette = createCarSilhouette(
          car: car,
          position: holeAndShape.hole.transform,
          silhouetteMainColor: silhouetteMainColor,
          silhouetteMaterial: silhouetteMaterial
        );
      }

      public void addSortingOrder(int sortingOrder) {
        foreach (var spriteRenderer in spriteRenderers) {
          spriteRenderer.sortingOrder = spriteRenderer.sortingOrder + sortingOrder;
        }
        foreach (var meshRenderer in meshRenderers) {
          meshRenderer.sortingOrder = meshRenderer.sortingOrder + sortingOrder;
        }
      }

      static CarSprites createCarSilhouette(
        CarSprites car, Transform position, Color silhouetteMainColor, Material silhouetteMaterial
      ) {
        // Parenting with worldPositionStays false keeps the clone's local transform values, and
        // the next line then zeroes its offset.
        var silhouette = Instantiate(car, position, worldPositionStays: false);
        // silhouette need to be at `position.position` to provide proper sprite positioning
        silhouette.transform.localPosition = Vector3.zero;

        // Each Spine animation is advanced one step and late-updated so its mesh shows a pose,
        // then disabled so that pose stays frozen.
        foreach (var spineAnim in silhouette.GetComponentsInChildren<global::Spine.Unity.SkeletonAnimation>()) {
          spineAnim.Update(Time.deltaTime);
          spineAnim.LateUpdate();
          spineAnim.enabled = false;
        }
        
        // Sprites get the silhouette colour and material and are drawn 20 orders lower, so a car
        // placed into the hole renders over its silhouette.
        foreach (var spriteRenderer in silhouette.GetComponentsInChildren<SpriteRenderer>()) {
          spriteRenderer.color = silhouetteMainColor;
          spriteRenderer.material = silhouetteMaterial;
          spriteRenderer.sortingOrder -= 20;
        }
        foreach (var meshRenderer in silhouette.GetComponentsInChildren<MeshRenderer>()) {
          // Each mesh material is replaced by a fresh copy of the silhouette material that keeps
          // the original texture, so the car's shape survives the recolouring.
          var materials = meshRenderer
            .materials
            .map(origMaterial => {
                var material = Instantiate(silhouetteMaterial);
                material.mainTexture = origMaterial.mainTexture;
                return (Material) material;
              }
            );
          meshRenderer.materials = materials;
          // The colour goes through .material, which is the first entry of the material array
          // only.
          meshRenderer.material.color = silhouetteMainColor;
          meshRenderer.sortingOrder -= 20;
        }
        foreach (var ps in silhouette.GetComponentsInChildren<ParticleSystem>()) {
          ps.Stop();
        }

        return silhouette;
      }
    }

    #endregion

    public class Init : MiniGameWithCoinsReward {
      const float SNAP_BACK_TIME = .3f;
      const float SNAP_IN_TIME = .1f;
      /// <summary>
      /// Distances are compared squared to avoid square roots; 15 squared is 225, so a point 12
      /// units away (144) is accepted and one 16 away (256) is not.
      /// </summary>
      const float SQR_TOLERANCE = 15f * 15f;

      readonly MatchShapesScreenBinding backing;
      /// <summary>
      /// Cars that can still be picked up; a car leaves this list when grabbed and comes back at
      /// once if its drop fails.
      /// </summary>
      readonly List<DraggableCar> unslottedShapes;

      /// <summary>
      /// Return tweens keyed by car transform, so a new click on a returning car can kill its
      /// tween; the OnKill callback removes the entry.
      /// </summary>
      readonly Dictionary<Transform, Tweener> returnTweeners = new Dictionary<Transform, Tweener>();

      /// <summary>
      /// Set between a click on a car and the mouse release.
      /// </summary>
      Option<DraggableCar> draggedShapeOpt;

      public override Option<IScreenAssociatedScene> associatedScene { get; }

      public override bool useBackground { get { return false; } }

      protected override Duration waitBeforeShowingCoins {
        get { return 2.seconds(); }
      }

      protected override string minigamePrefKey { get { return "MatchShapes"; } }

      Init(
        NonEmpty<ImmutableList<CarBinding>> cars, MatchShapesScreenBinding backing,
        IObserver<ScreenEvent> eventStream, RuntimeSceneRefWithComponent<MatchShapesScreenBinding> sceneRef,
        LoadingCoverBinding.Init loading, IRxVal<bool> bannerIsShowing, CarMaterialFactory carMaterialFactory,
        LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams
      ) : base(
        screenType: ScreensEnum.MiniGameMatchShapes, analytics: analytics, maybeCoinsParams: maybeCoinsParams
      ) {
        this.backing = backing;
        associatedScene = some<IScreenAssociatedScene>(new ScreenAssociatedScene(sceneRef));
        
        // The spacer follows banner visibility for as long as the screen's game object lives.
        bannerIsShowing.subscribe(backing.gameObject, backing.bannerSpacer.SetActive);
        
        reportStart();

        // The quit button is optional, so this loop runs at most once.
        foreach (var quitB in backing.quitButton.value) {
          quitB.onClick.subscribe(
            backing.gameObject,
            // Return to mini game selection
            _ => eventStream.push(ScreenEventBackClicked.default_)
          );
        }
        // Replay is ignored while the coins view is shown. Otherwise it leaves this screen,
        // reloads the scene and pushes a new Init built from the freshly loaded binding with the
        // same arguments.
        backing
          .replayButton.onClick
          .filter(_ => !coinsViewEnabled.value)
          .subscribe(
            backing.gameObject,
            _ => {
              loading.startedLoading(showSpinner: false, showWord: false);
              // Return to mini game selection
              eventStream.push(ScreenEventBackClicked.default_);
              var futureScene = sceneRef.load();
              futureScene
                .onComplete(
                  binding => {
                    eventStream.push(
                      new ScreenEventChangeToScreen(
                        new Init(
                          cars, binding, eventStream, sceneRef, loading, bannerIsShowing, carMaterialFactory,
                          analytics, maybeCoinsParams
                        )
                      )
                    );
                    loading.finishedLoading();
                  }
                );
            }
          );

        gameObject = backing.gameObject;

        var rng = Rng.now;
        // The parts are shuffled through shuffle, and the .get calls expect the serialized parts
        // list to be non-empty.
        var partsOpt = backing._parts.ToImmutableList().toNonEmpty();
        partsOpt = shuffle(partsOpt.get.a, ref rng).toNonEmpty();
        var parts = partsOpt.get;
        // With more cars than parts a random subset is taken, e.g. 8 cars and 5 parts give 5 cars.
        // With fewer cars, the zip below stops at the shorter list, so some parts get no car.
        var cars2 = cars.a.Count > parts.a.Count
          ? cars.a.takeRandomly(parts.a.Count, ref rng).toNonEmpty().get
          : cars;
        // Sorting by a random key puts the cars in random order before each is paired with a part.
        unslottedShapes = cars2.a
          .OrderBySafe(_ => rng.nextInt(ref rng))
          .zip(parts.a)
          .Select(
            tpl => {
              if (Log.d.isDebug()) Log.d.debug(tpl.ToString());
              // The car prefab is spawned under its shape with default parts, centred on it and
              // scaled to icon size. The DraggableCar constructor then builds the silhouette from
              // this finished instance.
              var sprite = Instantiate(
                original: tpl._1.sprites,
                parent: tpl._2.shape.transform,
                worldPositionStays: false
              );
              sprite.spawnCarParts(
                new CarSprites.LoaderArgs(
                  parts: sprite.defaultCarParts(),
                  layer: none<UnityLayer>(),
                  materialFactory: carMaterialFactory
                )
              );
              sprite.transform.localPosition = Vector3.zero;
              sprite.applyIconScale();
              return new DraggableCar(
                sprite, tpl._2, backing._silhouetteMainColor, backing._silhouetteMaterial
              );
            }
          ).ToList();

        // One depth, taken from the first car, is used to project the mouse for every car, so the
        // cars are expected to share a plane facing the camera.
        var shape = unslottedShapes[0];
        var distanceFromCamera = shape.carTransform.position.z - backing._camera.transform.position.z;

        ASync.EveryFrame(
          backing.gameObject,
          () => {
            var mousePos = backing._camera.ScreenToWorldPoint(
              new Vector3(Input.mousePosition.x, Input.mousePosition.y, distanceFromCamera)
            );
            // A click sets draggedShapeOpt before the check below, so a car grabbed this frame is
            // already moved to the cursor in the same frame, and a release in that frame is
            // handled too.
            if (Input.GetKeyDown(KeyCode.Mouse0)) onMouseClick(mousePos);
            foreach (var draggedShape in draggedShapeOpt) {
              onMouseDrag(mousePos, draggedShape);
              if (Input.GetKeyUp(KeyCode.Mouse0)) onMouseUp(parts, draggedShape);
            }
            return true;
          }
        );
      }

      public static Either<ErrorMsg, Init> create(
        NonEmpty<ImmutableList<CarBinding>> cars, MatchShapesScreenBinding backing, 
        IObserver<ScreenEvent> eventStream, RuntimeSceneRefWithComponent<MatchShapesScreenBinding> sceneRef,
        LoadingCoverBinding.Init loading, IRxVal<bool> bannerIsShowing, CarMaterialFactory carMaterialFactory,
        LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams
      ) {
        // The constructor, with its subscriptions, analytics start and per-frame loop, runs only
        // through the toLeft fallback after validation of the cars against the number of parts.
        return MiniGamesScreen
          .validate(MiniGamesScreen.MiniGameType.MatchShapes, cars, backing._parts.Length)
          .toLeft(
            () => new Init(
              cars, backing, eventStream, sceneRef, loading, bannerIsShowing, carMaterialFactory, analytics,
              maybeCoinsParams
            )
          );
      }
      
      public override GameObject gameObject { get; }

      void onMouseClick(Vector3 mousePos) {
        // The nearest free car within tolerance is taken. Any return tween on it is killed so it
        // cannot keep moving the car, and it leaves the free list so it cannot be grabbed twice.
        foreach (var shape in getClickedShape(unslottedShapes, SQR_TOLERANCE, mousePos)) {
          foreach (var tw in returnTweeners.get(shape.carTransform)) tw.Kill();
          draggedShapeOpt = shape.some();
          unslottedShapes.Remove(shape);
          shape.addSortingOrder(DraggableCar.SORTING_ORDER_CHANGE);
          shape.holeAndShape.shape.onShapeDragStarted();
          backing.onAnyShapeDragStarted.invoke();
        }
      }

      static void onMouseDrag(Vector3 mousePos, DraggableCar draggedShape) {
        draggedShape.carTransform.position = mousePos;
      }

      static float sqrDistanceBetween(DraggableCar draggedShape, HoleAndShape part) {
        return (draggedShape.carTransform.position - part.hole.transform.position).sqrMagnitude;
      }

      void onMouseUp(NonEmpty<ImmutableList<HoleAndShape>> parts, DraggableCar draggedShape) {
        // ReSharper disable once Unity.InefficientPropertyAccess
        var closestPart = parts.a.minBy(Comparable.float_, part => sqrDistanceBetween(draggedShape, part));
        closestPart  = closestPart.filter(part => sqrDistanceBetween(draggedShape, part) <= SQR_TOLERANCE);

        Option<Hole> releasedOnHole = closestPart.map(a => a.hole);

        // Only the car's own paired hole counts as a match; any other hole in range is a mismatch.
        if (releasedOnHole.exists(draggedShape.holeAndShape.hole)) {
          onSlotted(draggedShape);
        }
        else {
          onSlotFailure(draggedShape, releasedOnHole);
        }

        // A failed drop is put back into the list right away, so the list is empty only after the
        // last car has slotted.
        if (unslottedShapes.isEmpty()) {
          backing.allSlotsFilled.invoke();
          _miniGameCompleted.push(unit);
          reportCompletion();
        }
        draggedShapeOpt = draggedShapeOpt.none;
      }

      // Return to start
      void onReturnToStartPosition(DraggableCar draggedShape) {
        onShapeSlottedIntoOriginalOrDestinationPlace(draggedShape);
        draggedShape.holeAndShape.shape.onShapeReturnedToStartPosition();
        backing.onAnyShapeReturnedToStartPosition.invoke();
      }

      void onSlotFailure(DraggableCar draggableCar, Option<Hole> releasedOnHole) {
        unslottedShapes.Add(draggableCar);

        // A drop near the wrong hole notifies both that hole and the car's shape; a drop near no
        // hole notifies only the shape.
        if (releasedOnHole.isSome) {
          // ReSharper disable once PossibleNullReferenceException
          releasedOnHole.__unsafeGetValue.onShapeMismatchedIntoSlot();
          draggableCar.holeAndShape.shape.onShapeMismatchedIntoSlot();
          backing.onAnyShapeMismatchedIntoSlot.invoke();
        }
        else {
          draggableCar.holeAndShape.shape.onShapeDragEndedNotOnASlot();
          backing.onAnyShapeEndedNotOnASlot.invoke();
        }

        // The car moves back to its shape's position over SNAP_BACK_TIME. The tween is stored so a
        // new click on this car can stop it.
        var returnTweener = draggableCar.carTransform.DOMove(
          endValue: draggableCar.holeAndShape.shape.transform.position,
          duration: SNAP_BACK_TIME
        ).SetEase(Ease.OutQuad).OnComplete(
          () => onReturnToStartPosition(draggableCar)
        ).OnKill(() => returnTweeners.Remove(draggableCar.carTransform));

        returnTweeners[draggableCar.carTransform] = returnTweener;
      }

      static void onShapeSlottedIntoOriginalOrDestinationPlace(DraggableCar draggedShape) {
        draggedShape.addSortingOrder(-DraggableCar.SORTING_ORDER_CHANGE);
      }

      /// <summary>
      /// The sort order returns to normal, the shape and hole are notified, and the silhouette
      /// shrinks to zero over half a second before being hidden.
      /// </summary>
      void onSlotted(DraggableCar draggedShape) {
        // ReSharper disable once Unity.InefficientPropertyAccess
        onShapeSlottedIntoOriginalOrDestinationPlace(draggedShape);
        draggedShape.holeAndShape.shape.onShapeMatchedIntoSlot();
        draggedShape.holeAndShape.hole.onShapeMatchedIntoSlot();
        backing.onAnyShapeMatchedIntoSlot.invoke();

        draggedShape.silhouette.transform.DOScale(0, 0.5f)
          .SetEase(Ease.InBack)
          .OnComplete(() => draggedShape.silhouette.gameObject.SetActive(false));

        var initialScale = draggedShape.carTransform.localScale;
        // The car moves into the hole in SNAP_IN_TIME, then scales to 110% and back over two 0.05
        // second yoyo loops as a small bump.
        DOTween.Sequence()
          .Append(draggedShape.carTransform.DOMove(draggedShape.holeAndShape.hole.transform.position, SNAP_IN_TIME)
          .SetEase(Ease.OutQuad))
          .AppendCallback(() =>
            draggedShape.carTransform.DOScale(initialScale * 1.1f, 0.05f)
              .SetLoops(2, LoopType.Yoyo)
          );
      }

      /// Returns empty if no shape
      static Option<DraggableCar> getClickedShape(
        IEnumerable<DraggableCar> draggableShapes, float sqrTolerance, Vector3 mousePos
      ) {
        // Only cars within the squared tolerance are candidates, and the closest wins: with cars
        // at squared distances 100 and 40, the one at 40 is picked.
        return draggableShapes.collect(
          dc => {
            var posOff = dc.carTransform.position - mousePos;
            return posOff.sqrMagnitude > sqrTolerance
              ? Option<Tpl<DraggableCar, float>>.None
              : t(dc, posOff.sqrMagnitude).some();
          }
        ).minBy(Comparable.float_, a => a._2).map(a => a._1);
      }

      static ImmutableList<HoleAndShape> shuffle(ICollection<HoleAndShape> pieces, ref Rng rng) {
        // The selectors split each part into its shape and hole, and the last function rebuilds
        // HoleAndShape pairs from the result.
        return pieces.shuffleTuplePairs(
          ref rng,
          a => a.shape,
          a => a.hole,
          (shape, hole) => new HoleAndShape(shape, hole)
        );
      }
    }
  }
}
