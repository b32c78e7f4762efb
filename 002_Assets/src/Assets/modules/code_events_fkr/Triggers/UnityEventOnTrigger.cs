/*
 * When a collider on the chosen layer enters, fires the code events, the collision code events
 * with the entering object, and the UnityEvent. With onlyOnce, this happens once.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Attributes;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using AdvancedInspector;

namespace Assets.modules.code_events_fkr.Triggers {
  public class UnityEventOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {
		[SerializeField, FormerlySerializedAs("onTrigger")] UnityEvent unityEvent;

		[SerializeField] bool onlyOnce = true;
		[SerializeField, NotNull, CreateDerived] CodeEvent[] codeEvents = CodeEvent.empty;
		[SerializeField, NotNull, CreateDerived] CodeEventGameObject[] codeEventCollision = CodeEventGameObject.empty;
		/// <summary>
		/// Defaults to the car body layer.
		/// </summary>
		[SerializeField, Layer] int layer = (int)unity_setting_handles.Layers.Body.index;

		bool triggered = false;

		public void OnTriggerEnter2D(Collider2D collision) {
			if (!enabled) return;
			// Needs the UnityEvent or codeEvents; codeEventCollision alone is not enough to pass.
			if (unityEvent == null && !codeEvents.isSet()) return;
			if (onlyOnce && triggered) return;
			var cLayer = collision.gameObject.layer;
			if (cLayer == layer) {
				// Marked before invoking, so a later entry is blocked even while the events are
				// running.
				triggered = true;
				codeEvents.invoke();
				codeEventCollision.invoke(collision.gameObject);
				unityEvent?.Invoke();
			}
		}
	}
}
