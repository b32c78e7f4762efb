/*
 * Holds the code events assigned in the inspector for press and release, plus the forwarding
 * button component. Other code reads them.
 */
using JetBrains.Annotations;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.modules.module_menus.Code {
	public class BackButton : MonoBehaviour {
		[SerializeField, AdvancedInspector.CreateDerived, NotNull]
		private CodeEvent[] _buttonPressed = CodeEvent.empty;
		public CodeEvent[] buttonPressed { get { return _buttonPressed; } }

		[SerializeField, AdvancedInspector.CreateDerived, NotNull]
		private CodeEvent[] _buttonReleased = CodeEvent.empty;
		public CodeEvent[] buttonReleased { get { return _buttonReleased; } }

		[NotNull] public UIDownUpForwarder button;
	}
}
