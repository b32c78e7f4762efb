/*
 * Snaps a sprite's alpha to either fully transparent or fully opaque. Awake caches the
 * SpriteRenderer, which ClampAlpha needs before it can run.
 */
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.MiniScripts.MagicForfest {

	[RequireComponent(typeof(SpriteRenderer))]
	class ClampSpriteA: MonoBehaviour, IMB_Awake {
	
		SpriteRenderer _sr;

		public void Awake () {
			_sr = gameObject.GetComponent<SpriteRenderer>();
		}

		public void ClampAlpha () {
			// An alpha of exactly 0.5 rounds down to 0.
			if(_sr.color.a <= 0.5f) {
				_sr.color = new Vector4(_sr.color.r, _sr.color.g, _sr.color.b, 0);
			}
			else {
				_sr.color = new Vector4(_sr.color.r, _sr.color.g, _sr.color.b, 1);
			}
		}

	}
}
