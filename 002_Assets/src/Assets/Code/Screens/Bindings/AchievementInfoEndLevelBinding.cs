/*
 * Adds one scene object reference to the achievement entry binding, with no behaviour of its own.
 */
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class AchievementInfoEndLevelBinding : AchievementInfoBinding {
    public GameObject checkGotPreviously;
  }
}
