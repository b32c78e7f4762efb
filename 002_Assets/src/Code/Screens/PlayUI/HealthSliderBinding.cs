/*
 * Shows health on a UI Slider. Each health update sets the slider to the share of maxHealth that
 * is left, and setActive shows or hides the whole object.
 */
using System;
using Code;
using Code.Screens;
using Code.Screens.PlayUI;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Screens.PlayUI {
  [Serializable]
  public class UnityOptionHealthBinding : UnityOption<HealthBinding> {
  }
  public class HealthSliderBinding : HealthBinding {
    [SerializeField, NotNull]
    Slider _slider;
      
    public override void setActive(bool active) {
      gameObject.SetActive(active);
    }

    protected override void onHealthUpdate(uint hp) {
      // Multiplying by 1f makes the division floating-point. For example, hp 30 with maxHealth 120
      // gives 0.25.
      _slider.value = (hp * 1f) / maxHealth;
    }
  }
}
