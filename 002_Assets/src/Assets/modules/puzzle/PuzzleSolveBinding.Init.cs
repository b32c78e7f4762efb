/*
 * Runs one puzzle-solving session: it builds a grid of draggable pieces cut from the puzzle
 * texture and tracks each piece's state in a reactive cell keyed by its grid coordinate. Those
 * cells drive the completion flag, the retry reset and the piece layout in refreshPartVisuals. The
 * constructor must finish building the parts before the first refresh, and the tutorial is started
 * a frame later. Dispose releases the subscriptions and destroys the spawned pieces.
 */
namespace Assets.modules.puzzle {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Assets.modules.code_events.Events;
  using com.beltelor.TLPLib.Components;
  using com.beltelor.TLPLib.Concurrent;
  using com.beltelor.TLPLib.Data;
  using com.beltelor.TLPLib.dispose;
  using com.beltelor.TLPLib.Extensions;
  using com.beltelor.TLPLib.Functional;
  using com.beltelor.TLPLib.Reactive;
  using com.beltelor.TLPLib.unity_serialization;
  using DG.Tweening;
  using UnityEngine;
  using UnityEngine.UI;
  using unity_setting_handles;

public partial class PuzzleSolveBinding {
    public class Init : IDisposable {
      /// <summary>
      /// Supplies the scene references and the event arrays fired on pick-up, match, miss and
      /// completion.
      /// </summary>
      readonly PuzzleSolveBinding backing;
      readonly float squareEdge;
      readonly float leftPivot;
      readonly float botPivot;
      readonly DisposableTracker dt = new DisposableTracker();
      public UIClickForwarder retryButton => backing.retry;
      /// <summary>
      /// Holds one entry per column and row coordinate; every lookup below assumes the grid size
      /// matches puzzleBox.
      /// </summary>
      public readonly Dictionary<Point2D, IRxRef<PartState>> partStates;
      readonly List<DraggablePuzzlePart.Init> draggableParts = new List<DraggablePuzzlePart.Init>();
      /// <summary>
      /// Holds the tutorial while it is shown; it is cleared as soon as any piece is picked up, or
      /// on Dispose.
      /// </summary>
      Option<PuzzleSolveScreenTutorial.Init> tutorialOpt = F.none<PuzzleSolveScreenTutorial.Init>();
      public readonly IRxVal<bool> puzzleCompletionRx;
      /// <summary>
      /// Holds the slot-in tweens so that retry can kill them before moving pieces back.
      /// </summary>
      readonly List<Tween> tweens = new List<Tween>();

      public Init(
        PuzzleSolveBinding backing, PuzzleBox puzzleBox, Option<Dictionary<Point2D, IRxRef<PartState>>> _partStates
      ) {
        this.backing = backing;

        var completedPuzzleSlottingTutorial = PrefVal.player.boolean(
          "puzzle-slotting-tutorial-completed"
        );
        // Without saved states, every cell starts as Collected, so all pieces are shown ready to
        // drag.
        partStates =
          _partStates.fold(
            () => {
              var partStates = F.dict<Point2D, IRxRef<PartState>>();
              for (var x = 0; x < puzzleBox.puzzleColumnCount; ++x) {
                for (var y = 0; y < puzzleBox.puzzleRowCount; ++y) {
                  partStates.Add(
                    new Point2D(x, y),
                    RxRef.a(PartState.Collected)
                  );
                }
              }
              return partStates;
            },
            (partStates) => partStates
          );

        // Becomes true only while every cell is Slotted.
        puzzleCompletionRx =
          partStates
          .Select(item => item.Value.map(s => s == PartState.Slotted))
          .traverse(bools => bools.All(b => b));

        dt.track(
          backing.retry.onClick.subscribe(
            backing.gameObject, __ => {
              // Kills running slot-in tweens so they do not pull pieces back to their slots after
              // the reset.
              foreach (var t in tweens)
                t.Kill();
              tweens.Clear();

              for (var x = 0; x < puzzleBox.puzzleColumnCount; ++x) {
                for (var y = 0; y < puzzleBox.puzzleRowCount; ++y) {
                  // Writing Collected to every cell also turns puzzleCompletionRx false, which
                  // dims the picture again.
                  partStates[new Point2D(x, y)].value =
                    PartState.Collected;
                }
              }
              refreshPartVisuals();
            }
          )
        );

        var puzzleContainerSize = backing.puzzleZone.rect.height;
        var puzzlePartsGenerator =
          new PuzzlePartsGenerator(
            new Rng(puzzleBox.seed.fold(Rng.nowSeed, (a) => new Rng.Seed(a))),
            puzzleBox.puzzleColumnCount,
            puzzleBox.puzzleRowCount,
            puzzleContainerSize,
            backing.polylines
          );
        // Cells are square and sized from the zone height. For example, height 600 with 3 rows and
        // 4 columns gives squareEdge 200, width 800, leftPivot 400 and botPivot 300.
        squareEdge = puzzleContainerSize / puzzleBox.puzzleRowCount;
        var puzzleWidth = squareEdge * puzzleBox.puzzleColumnCount;
        leftPivot = puzzleWidth / 2;
        botPivot = backing.puzzleZone.rect.height / 2;

        backing.puzzleImage.rectTransform.sizeDelta =
          new Vector2(puzzleWidth, puzzleContainerSize);
        backing.puzzleImage.texture = puzzleBox.texture;

        for (var x = 0; x < puzzleBox.puzzleColumnCount; ++x) {
          for (var y = 0; y < puzzleBox.puzzleRowCount; ++y) {

            var partState = partStates[new Point2D(x, y)];
            // Measured from the zone centre; with the numbers above, cell (1, 2) sits at (-200,
            // 100).
            var slotLocalPos =
              new Vector2(
                -leftPivot + x * squareEdge,
                -botPivot + y * squareEdge
              );
            var instantiate = UnityEngine.Object.Instantiate(backing.puzzlePartPrefab);

            instantiate.renderer.material.mainTexture = puzzleBox.texture;
            instantiate.name = $"part {x}, {y}";
            var rect = (RectTransform)instantiate.transform;

            // Updated by the pick-up callback and used by the release callback to send the piece
            // back where it was.
            var startRectPos = rect.anchoredPosition;

            // Slot outlines are drawn only when partSlotsOpt holds a value; contourSize scales the
            // outline taken from the generator.
            foreach (var partSlots in backing.partSlotsOpt.value) {
              createMeshedGo(
                x, y, "slot", partSlots.slotsContainer, slotLocalPos,
                puzzlePartsGenerator.getPartContour(
                  x, y, new Percentage(partSlots.contourSize)
                ).__unsafeGetValue,
                partSlots.slotMaterial, (int) RenderOrder.Slot
              );
            }

            var draggablePuzzlePart = new DraggablePuzzlePart.Init(
              instantiate, new Point2D(x, y),
              puzzlePartsGenerator.getPartInset(x, y).__unsafeGetValue, slotLocalPos, backing.puzzleZone, squareEdge,
              () => {
                partState.value = PartState.Slotted;
                completedPuzzleSlottingTutorial.value = true;
                rect.SetParent(backing.slottedPartsContainer);
                tweens.Add(
                  rect
                  .DOLocalMove(slotLocalPos, 1f)
                  .SetEase(Ease.OutBack)
                );
                backing.onAnyPieceMatched.invoke();
              },
              () => {
                startRectPos = rect.anchoredPosition;
                rect.DORotateQuaternion(Quaternion.Euler(0, 0, 0), ANIMATIONS_DURATION);
                rect.DOScale(Vector3.one, ANIMATIONS_DURATION);

                foreach(var tutorial in tutorialOpt) {
                  tutorial.finishTutorial();
                  tutorialOpt = F.none<PuzzleSolveScreenTutorial.Init>();
                }
                backing.onAnyPiecePickedUp.invoke();
              },
              () => {
                rect.DOAnchorPos(startRectPos, ANIMATIONS_DURATION);
                rect.DORotateQuaternion(Quaternion.Euler(0, 0, 45), ANIMATIONS_DURATION);
                rect.DOScale(new Vector3(0.5f, 0.5f, 1f), ANIMATIONS_DURATION);

                backing.onAnyPieceReleasedWithoutAMatch.invoke();
              }
            );

            draggableParts.Add(draggablePuzzlePart);
          }
        }

        // Shuffling gives each piece a random index, which sets its stacking order in
        // refreshPartVisuals.
        var rng = Rng.now;
        draggableParts.shuffle(ref rng);
        refreshPartVisuals();

        if (!completedPuzzleSlottingTutorial.value) {
          // Counts pieces already Slotted; the tutorial starts only if none are.
          var notSlottedCount =
            partStates.Values.Count(state => state.value == PartState.Slotted);

          if (notSlottedCount == 0) {
            // Deferred one frame, then it points the tutorial at the first Collected piece in
            // shuffled order; if none exists tutorialOpt stays empty.
            ASync.NextFrame(
              () => {
                tutorialOpt =
                  draggableParts.find(
                    puzzlePart =>
                      partStates[puzzlePart.coordinate].value == PartState.Collected
                  )
                  .map(
                    collectedButNotSlotted =>
                      new PuzzleSolveScreenTutorial.Init(
                        backing.tutorialBacking, collectedButNotSlotted.backing
                      )
                  );
              }
            );
          }
        }

        dt.track(
          puzzleCompletionRx.subscribe(
            backing.gameObject, isComplete => {
              if (isComplete) {
                backing.onPuzzleCompleted.invoke();
              }

              // When incomplete, the picture draws behind the pieces at alpha 50 of 255 as a
              // guide; when complete, it is drawn in front at full colour.
              backing.puzzleImageCanvas.sortingOrder = isComplete ? 1 : -1;
              backing.puzzleImage.color = isComplete ? Color.white : (Color) new Color32(255, 255, 255, 50);
            }
          )
        );
      }

      /// <summary>
      /// Applies each state: NotCollected pieces are hidden; Collected pieces go to partsContainer,
      /// tilted 45 degrees at half size, clickable with glow, ordered by list index; Slotted pieces
      /// are placed on their cell at full size under slottedPartsContainer.
      /// </summary>
      void refreshPartVisuals() {
        for (var index = 0; index < draggableParts.Count; index++) {
          var draggablePart = draggableParts[index];
          var partStateRx = partStates[draggablePart.coordinate];

          var isNotCollected = partStateRx.value == PartState.NotCollected;

          draggablePart.backing.gameObject.SetActive(!isNotCollected);
          if (!isNotCollected) {
            var isCollected = partStateRx.value == PartState.Collected;
            draggablePart.invisibleUiClickEventsReceiver.enabled = isCollected;
            draggablePart.glow.gameObject.SetActive(isCollected);

            var rect = (RectTransform)draggablePart.backing.transform;

            if (isCollected) {
              rect.SetParent(backing.partsContainer);
              rect.localPosition = Vector3.zero;
              rect.rotation = Quaternion.Euler(0, 0, 45);
              rect.pivot = Vector2.zero;
              rect.localScale = new Vector2(0.5f, 0.5f);
              draggablePart.setSortingOrder((int) RenderOrder.DraggablePart + index);
            } else if (partStateRx.value == PartState.Slotted) {
              rect.SetParent(backing.slottedPartsContainer);
              rect.localPosition =
                new Vector2(
                  -leftPivot + draggablePart.coordinate.x * squareEdge,
                  -botPivot + draggablePart.coordinate.y * squareEdge
                );
              rect.localScale = Vector3.one;
              draggablePart.setSortingOrder((int) RenderOrder.SlottedPart);
            }
          }
        }
      }

      /// <summary>
      /// Disposing dt first stops the retry and completion handlers before the pieces they touch
      /// are destroyed.
      /// </summary>
      public void Dispose() {
        dt.Dispose();

        tweens.Clear();

        foreach (var part in draggableParts) {
          UnityEngine.Object.Destroy(part.backing.gameObject);
        }

        draggableParts.Clear();
        foreach(var tutorial in tutorialOpt) {
          tutorial.finishTutorial();
          tutorialOpt = F.none<PuzzleSolveScreenTutorial.Init>();
        }
      }

      /// <summary>
      /// Builds a RectTransform object on the UI layer that renders the given mesh at the given
      /// local position; it is used here for slot outlines.
      /// </summary>
      static void createMeshedGo(
        int x, int y, string namePrefix, Transform parent, Vector2 localPos, Mesh mesh, Material material,
        int sortingOrder
      ) {
        var go = new GameObject($"{namePrefix} {x}, {y}", typeof(RectTransform));
        go.layer = (int) Layers.UI;
        go.transform.SetParent(parent);
        go.transform.localPosition = localPos;
        go.transform.localScale = Vector3.one;

        var r = go.AddComponent<MeshRenderer>();
        r.material = material;
        r.sortingOrder = sortingOrder;

        var proxyMeshFilter = go.AddComponent<MeshFilter>();
        proxyMeshFilter.mesh = mesh;
      }
    }
}
}
