/*
 * Runs a looping drag hint on the puzzle solve screen. A hand fades in and moves to a puzzle
 * piece, drags a half-transparent copy of that piece to an end point, and then both fade out
 * before the loop starts again. The MonoBehaviour only holds scene references. Init builds the
 * clone and the tween chain in its constructor and starts it at once, and finishTutorial must be
 * called to tear it down.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.modules.puzzle {
  public class PuzzleSolveScreenTutorial : MonoBehaviour {
    [SerializeField, NotNull] private Transform handTransform;
    [SerializeField, NotNull] private Transform animationStartPoint;
    [SerializeField, NotNull] private Transform animationEndPoint;
    [SerializeField, NotNull] private Image handImage;
    [SerializeField] private Vector3 handOffsetFromPuzzle;

    public class Init {
      private readonly PuzzleSolveScreenTutorial backing;
      private readonly Sequence animationSequence;
      private readonly DraggablePuzzlePart clone;

      private const float HAND_TO_PUZZLE_TIME = 1;
      private const float FADE_TIME = 0.5f;
      private const float DRAG_TIME = 1;

      public Init(PuzzleSolveScreenTutorial backing, DraggablePuzzlePart puzzlePiece) {
        this.backing = backing;
        clone = clonePuzzlePiece(puzzlePiece);
        // The hand starts invisible at the start point, and the first sequence fades it in while
        // moving it.
        backing.handImage.applyAlpha(0);
        backing.handTransform.position = backing.animationStartPoint.position;
        backing.handTransform.gameObject.SetActive(true);

        // Each part is paused so that it does not autoplay on its own and runs only inside
        // animationSequence.
        var animationStartToTargetPiece =
          DOTween.Sequence()
          .Append(backing.handTransform.DOMove(puzzlePiece.transform.position + this.backing.handOffsetFromPuzzle, HAND_TO_PUZZLE_TIME))
          .Join(backing.handImage.DOFade(1, FADE_TIME))
          .SetEase(Ease.InSine)
          .Pause();

        var dragSequence =
          DOTween.Sequence()
          .Append(backing.handTransform.DOMove(this.backing.animationEndPoint.position + this.backing.handOffsetFromPuzzle, DRAG_TIME))
          .Join(clone.transform.DOMove(this.backing.animationEndPoint.position, DRAG_TIME))
          .SetEase(Ease.Linear)
          .Pause();

        var fadeSequence =
          DOTween.Sequence()
          .Append(this.backing.handImage.DOFade(0, FADE_TIME))
          .Join(clone.renderer.material.DOFade(0, FADE_TIME))
          .Pause();

        // One loop lasts 1 + 1 + 0.5 = 2.5 s, and SetLoops(-1) repeats it until finishTutorial
        // kills it.
        animationSequence = animationStartToTargetPiece.Append(dragSequence).Append(fadeSequence).SetLoops(-1);
        animationSequence.Play();
      }

      /// <summary>
      /// Undoes the constructor: it destroys the clone, hides the hand and kills the endless
      /// sequence so that it stops driving those objects.
      /// </summary>
      public void finishTutorial() {
        Object.Destroy(clone.gameObject);
        backing.handTransform.gameObject.SetActive(false);
        animationSequence.Kill();
      }

      /// <summary>
      /// Reading renderer.material gives this renderer its own material instance, so changing the
      /// clone's alpha leaves the original piece unchanged.
      /// </summary>
      private static void applyAlpha(Renderer renderer, float alpha) {
        Color color = renderer.material.color.withAlpha(alpha);
        renderer.material.color = color;
      }

      private DraggablePuzzlePart clonePuzzlePiece(DraggablePuzzlePart puzzlePiece) {
        DraggablePuzzlePart clonedPiece = Object.Instantiate(puzzlePiece);
        clonedPiece.glowCanvas.gameObject.SetActive(false);

        // A missing receiver gives an empty option, so the loop is skipped. Otherwise the clone
        // stops taking pointer raycasts.
        var receivers = 
          F.opt(clonedPiece.gameObject
          .GetComponent<InvisibleUIClickEventsReceiver>());
        
        foreach (var receiver in receivers) receiver.raycastTarget = false;

        // The clone is parented beside the hand without keeping its world position, then placed at
        // the original piece's world position.
        clonedPiece.transform.SetParent(backing.handTransform.transform.parent, false);
        clonedPiece.transform.position = puzzlePiece.transform.position;

        applyAlpha(clonedPiece.renderer, 0.5f);

        return clonedPiece;
      }
    }
  }
}
