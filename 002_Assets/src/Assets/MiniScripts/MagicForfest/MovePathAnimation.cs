/*
 * Moves the object toward each Path point in turn, one step per frame, from a coroutine started on
 * enable. When looping, it wraps back to the first point. Otherwise it fires the completion events
 * once after the last point.
 */
using System.Collections;
using System.Linq.Expressions;
using AdvancedInspector;
using Assets.modules;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.MiniScripts.MagicForfest {
	public class MovePathAnimation: MonoBehaviour, IMB_OnEnable {


		[SerializeField] Transform[] Path;

		[SerializeField] float speed = 2.5f;

		[SerializeField] bool loop = true, accelerate;

		bool useAcceleration => accelerate;
		[SerializeField, Inspect("useAcceleration")] float acceleration = 1f;

		[SerializeField] UnityEvent onComplete;
		[SerializeField, NotNull, CreateDerived] modules.code_events.Events.CodeEvent[] onCompleteCodeEvents = modules.code_events.Events.CodeEvent.empty;

		bool completed;
		int i;

        public void OnEnable() {
			StartCoroutine(Move());
		}

		IEnumerator Move() {
			while (!completed && enabled) 
			{
				
				if (accelerate) 
				{
					// Grows the multiplier by 1% each frame, so from 1 it becomes 1.01 after one
					// frame and keeps compounding, since the field is never reset.
					acceleration += acceleration/100;
				}

				float step = accelerate ? speed * acceleration * Time.deltaTime 
							: speed * Time.deltaTime;

				transform.position = Vector3.MoveTowards(transform.position, 
														Path[i].position,
														step);
				// MoveTowards returns the target itself once the remaining distance is within
				// step, so this exact equality is reached.
				if (transform.position == Path[i].position) 
				{
					i++;
					if (loop && i >= Path.Length)  
					{
						i = 0;
					}
				}

				// Only reachable when not looping, because looping resets the index to 0 first.
				if(i >= Path.Length && !completed) {
					completed = true;
					onComplete?.Invoke();
					onCompleteCodeEvents?.invoke();
				}
				yield return null;
			}
		}

	}
}
