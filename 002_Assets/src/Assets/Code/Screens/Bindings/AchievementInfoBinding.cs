/*
 * Unity component that holds the pieces of one achievement entry: a label, a check object and an
 * icon. Its setters swap the icon sprite from the assigned icon pack.
 */
using Assets.Code.Advanced;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  public class AchievementInfoBinding : MonoBehaviour {
    public Text text;

    /// <summary>
    /// Data saved under the field name star still loads into this field.
    /// </summary>
    [FormerlySerializedAs("star")] public GameObject checkActive;

    public Image icon;

    public AchievementIcons iconPack;

    public void setIconAchievement(WorldBinding.AchievementType type) {
      icon.sprite = iconPack.iconByType(type);
    }

    public void setIconLevelFinished() {
      icon.sprite = iconPack.levelFinished;
    }

    public void setIconPerfect() {
      icon.sprite = iconPack.perfect;
    }
  }
}
