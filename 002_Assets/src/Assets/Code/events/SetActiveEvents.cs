/*
 * Two code events that, when fired, apply a control configuration to each element enumerated from
 * PlayScreen.instance. The first passes three booleans and always binds health to the go button.
 * The second passes a per-control button state and a configurable health binding.
 */
using UnityEngine;
using AdvancedInspector;
using Assets.Code.Screens.PlayUI;

namespace Assets.Code.events {
	[AddComponentMenu("")]
	[Help(HelpType.Warning, "Do not use me, I'm deprecated.\nUse CodeEventSetControlsState instead")]
	public class CodeEventSetControlsActive : Assets.modules.code_events.Events.CodeEvent {
		[SerializeField] private bool goEnabled;
		[SerializeField] private bool tiltEnabled;
		[SerializeField] private bool actionsEnabled;

		public override void onEvent() {
			foreach(var init in Screens.PlayScreen.instance)
				init.setControlsActive(goEnabled, tiltEnabled, actionsEnabled, StandardPlayUIBase.HealthBindingState.SameAsGoButton);
		}
	}

	[AddComponentMenu("")]
	[AdvancedInspector(ShowScript=false)]
	public class CodeEventSetControlsState : Assets.modules.code_events.Events.CodeEvent {
		/// <summary>
		/// Defaults to SameAsGoButton, which matches what the boolean event always sends.
		/// </summary>
		[SerializeField] StandardPlayUIBase.HealthBindingState healthBinding = StandardPlayUIBase.HealthBindingState.SameAsGoButton;
		[SerializeField] PlayUI.ButtonState go;
		[SerializeField] PlayUI.ButtonState tilt;
		[SerializeField] PlayUI.ButtonState actions;

		public override void onEvent() {
			foreach(var init in Screens.PlayScreen.instance)
				init.setControlsState(go, tilt, actions, healthBinding);
		}
	}
}
