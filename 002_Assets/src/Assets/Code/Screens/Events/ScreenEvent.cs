/*
 * Screen events: one names the GameUsableScreen to switch to, and an abstract base for
 * parameterless button clicks makes ToString print the concrete subclass name, e.g.
 * [ScreenEventBuyBoxClicked].
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Code.Screens.Events {
	public class ScreenEventChangeToScreen : ScreenEvent {
		public readonly GameUsableScreen screen;

		public ScreenEventChangeToScreen(GameUsableScreen screen) {
			this.screen = screen;
		}

		public override string ToString() {
			return $"{nameof(ScreenEventChangeToScreen)}({screen})";
		}
	}

	public abstract class ScreenEventSimpleButtonClicked : ScreenEvent {
		public override string ToString() {
			return $"[{GetType().Name}]";
		}
	}
}
