/*
 * Binds a toggle to the shared music setting: each click inverts the setting, and the toggle
 * redraws whenever the setting changes.
 */
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens.Bindings {

	public class MusicToggle : ToggleBinding, IMB_Start {

		public void Start() {
			// Negates the stored value rather than reading the toggle's own state, so the setting
			// alone decides what is shown.
			uiClick.subscribe(gameObject, _ => Assets.modules.module_sounds.AudioSettings.musicEnabled.value = !Assets.modules.module_sounds.AudioSettings.musicEnabled.value);
			Assets.modules.module_sounds.AudioSettings.musicEnabled.subscribe(gameObject, this.setEnabled);
		}

	}

}
