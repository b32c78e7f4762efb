/*
 * Drives a UI bar from a write-only fill value, and fires the activate or deactivate hook when the
 * value moves onto 1 or 0.
 */
using UnityEngine.UI;
using System;
using UnityEngine;

namespace Assets.modules.legacy_block_bar {
  public class BlockBarElement : MonoBehaviour {
    public Image bar;
    [Header("Optional")]
    public Image background;

    [NonSerialized]
    public Color inactiveColor;
    [NonSerialized]
    public Color activeColor;

    /// <summary>
    /// Without a background, 0 draws a full bar in inactiveColor, otherwise the fill equals value
    /// in activeColor.
    /// </summary>
    public float value { set {
      if (value == 0 && background == null) {
        bar.fillAmount = 1;
        bar.color = inactiveColor;
      }
      else {
        bar.fillAmount = value;
        bar.color = activeColor;
      }
      if (value == 1 && _value != 1) {
        activate();
      }
      else if (value == 0 && _value != 0) {
        deactivate();
      }
      _value = value;
    }}

    public Color backgroundColor {
      get { return background == null ? Color.white : background.color; }
      set { if (background != null) background.color = value; }
    }

    /// <summary>
    /// Starts at -1, so the first set to 0 or 1 always fires its hook.
    /// </summary>
    float _value = -1;

    protected virtual void activate() { }
    protected virtual void deactivate() { }
  }
}
