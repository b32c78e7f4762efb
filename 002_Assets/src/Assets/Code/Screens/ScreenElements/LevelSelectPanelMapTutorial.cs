/*
 * Drives a tutorial highlight on a level-select map using three serialized scene references: a
 * hole transform, a button container and a tint object. Init pairs those references with a boolean
 * preference. Its show method turns the tint on, moves the hole onto a level button and reparents
 * the button under the container. When the click observable's future completes, it undoes both
 * changes and sets the preference to true. The Opt class lets the holder be an optional serialized
 * field.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.TLPLib.Reactive;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  using com.beltelor.TLPLib.Reactive;
  [Serializable]
  public class LevelSelectPanelMapTutorial {
    [SerializeField, NotNull] RectTransform _holeTransform;
    [SerializeField, NotNull] RectTransform _buttonParent;
    [SerializeField, NotNull] GameObject _tint;

    public RectTransform holeTransform => _holeTransform;
    public RectTransform buttonParent => _buttonParent;
    public GameObject tint => _tint;

    public class Init : IEquatable<Init> {
      readonly LevelSelectPanelMapTutorial backing;
      public readonly PrefVal<bool> tutorialCompleted;

      public Init(LevelSelectPanelMapTutorial backing, PrefVal<bool> tutorialCompleted) {
        this.backing = backing;
        this.tutorialCompleted = tutorialCompleted;
      }

      public void show(
        Transform levelButton, Transform levelButtonParent, IObservable<Unit> levelButtonClicked
      ) {
        backing.tint.SetActive(true);
        backing.holeTransform.position = levelButton.position;
        // The original parent is captured so the completion callback can return the button to it.
        var currentParent = levelButtonParent;
        // Passing true keeps the button's world position, so it stays under the hole after
        // reparenting.
        levelButton.SetParent(backing.buttonParent, true);
        levelButtonClicked
          .toFuture()
          .onComplete(_ => {
            backing.tint.SetActive(false);
            levelButton.SetParent(currentParent, true);
            tutorialCompleted.value = true;
          });
      }

      public override string ToString() =>
        $"Init(backing: {backing}, tutorialCompleted: {tutorialCompleted})";

      public override int GetHashCode() {
        unchecked {
          var hash = 0;
          // Each field is folded in with a 397 multiplier, and a null field counts as 0. Unchecked
          // lets overflow wrap instead of throwing.
          hash = (hash * 397) ^ (backing == null ? 0 : backing.GetHashCode());
          hash = (hash * 397) ^ (tutorialCompleted == null ? 0 : tutorialCompleted.GetHashCode());
          return hash;
        }
      }

      public bool Equals(Init other) {
        if (ReferenceEquals(other, null)) return false;
        if (ReferenceEquals(this, other)) return true;
        return backing.Equals(other.backing) && tutorialCompleted.Equals(other.tutorialCompleted);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(obj, null)) return false;
        if (ReferenceEquals(this, obj)) return true;
        return obj is Init && Equals((Init) obj);
      }

      /// <summary>
      /// The static object.Equals handles null operands and otherwise calls the override, which
      /// reaches the typed Equals.
      /// </summary>
      public static bool operator ==(Init left, Init right) => Equals(left, right);
      public static bool operator !=(Init left, Init right) => !Equals(left, right);
    }
  }

  [Serializable] public class LevelSelectPanelMapTutorialOpt : UnityOption<LevelSelectPanelMapTutorial> {}
}
