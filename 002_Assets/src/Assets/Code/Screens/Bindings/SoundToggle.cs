/*
 * Button for the global sound setting: each click flips AudioSettings.soundsEnabled and plays the
 * click sound if one is set. The toggle's displayed state follows that value through its
 * subscription, so changes made elsewhere show here too.
 */
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using Assets.modules.module_sounds;
using UnityEngine;
using AudioSettings = Assets.modules.module_sounds.AudioSettings;

namespace Assets.Code.Screens.Bindings {
  public class SoundToggle : ToggleBinding, IMB_Start {
    [SerializeField] private SoundInfo clickSound;

    public void Start() {
      uiClick.subscribe(gameObject, _ => {
        AudioSettings.soundsEnabled.value = !AudioSettings.soundsEnabled.value;
        clickSound.playIfSet();
      });

      AudioSettings.soundsEnabled.subscribe(gameObject, setEnabled);
    }
  }
}
