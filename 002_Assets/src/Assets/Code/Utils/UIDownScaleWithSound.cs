/*
 * Extends UIDownScale so pointer-up first runs the base handling, then plays clickSound, if set,
 * with PlayIn.allScenes.
 */
using com.beltelor.TLPLib.Components.ui;
using Assets.modules.module_sounds;
using UnityEngine;

namespace Assets.Code.Utils {
  public class UIDownScaleWithSound : UIDownScale {
    [Header("Optional")]
    public SoundInfo clickSound;

    public override void onPointerUp() {
      base.onPointerUp();
      clickSound.playIfSet(SoundInfo.PlayIn.allScenes, 1f, null);
    }
  }
}
