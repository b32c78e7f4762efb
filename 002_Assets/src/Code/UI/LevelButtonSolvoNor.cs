/*
 * Level button variant that shows one of three state objects. It is locked when the world
 * disallows the level, current when the level is the next one to play, and unlocked otherwise.
 */
using Assets.Code.Models;
using Assets.Code.UI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.UI {
  public class LevelButtonSolvoNor : LevelButtonBase {
    [SerializeField, NotNull] private GameObject inactive;
    [SerializeField, NotNull] private GameObject unlocked;
    [SerializeField, NotNull] private GameObject current;
    [SerializeField, NotNull] private Text inactiveText;

    public override void setWorld(WorldModel world, LevelId levelId) {
      base.setWorld(world, levelId);
      var canPlay = world.canPlayLevel(levelId);
      // Level ids are zero-based, so with 3 levels completed the level with id 3 is current.
      var isCurrent = levelId.value == world.levelsCompleted.value;
      inactive.SetActive(!canPlay);
      unlocked.SetActive(canPlay && !isCurrent);
      current.SetActive(canPlay && isCurrent);
      label.gameObject.SetActive(canPlay);
      inactiveText.gameObject.SetActive(!canPlay);
    }

    protected override void setLevelId(LevelId levelId) {
      base.setLevelId(levelId);
      // Shows the one-based number, so id 0 reads "1".
      inactiveText.text = (levelId.value + 1).ToString("G2");
    }
  }
}
