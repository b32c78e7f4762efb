/*
 * Recolours one bar element from a BarColor: one colour goes to the outline image and two go to
 * the background gradient.
 */
using System;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components.gradient;
using com.beltelor.TLPLib.Components.ui;
using UnityEngine;

namespace Assets.Code.Weapons {
  public class WeaponBarElement : MonoBehaviour {
    /// <summary>
    /// Serializable, so a colour set can be edited in the Inspector and passed by value to
    /// setColor.
    /// </summary>
    [Serializable] public struct BarColor {
      [SerializeField] private Color _outline;
      public Color outline { get { return _outline; } }

      [SerializeField] private Color _gradientTop;
      public Color gradientTop { get { return _gradientTop; } }

      [SerializeField] private Color _gradientBottom;
      public Color gradientBottom { get { return _gradientBottom; } }
    }

    [SerializeField, NotNull] private GradientSimple background;
    [SerializeField, NotNull] private CustomImage outline;

    public void setColor(BarColor color) {
      outline.color = color.outline;
      background.topColor = color.gradientTop;
      background.bottomColor = color.gradientBottom;
      // Called last, after both gradient colours are assigned, so the background is marked dirty
      // only with the complete new pair.
      background.setAllDirty();
    }
  }
}
