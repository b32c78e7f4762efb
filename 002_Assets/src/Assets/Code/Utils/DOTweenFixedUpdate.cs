/*
 * At Start, sets the tweens of DOTween animation components here and below to update on physics
 * steps.
 */
using UnityEngine;
using DG.Tweening;

namespace Assets.Code.Utils {
	public class DOTweenFixedUpdate : MonoBehaviour {
		void Start() {
			foreach (var twor in GetComponentsInChildren<DG.Tweening.Core.ABSAnimationComponent>()) {
				twor.tween?.SetUpdate(UpdateType.Fixed);
			}
		}
	}
}
