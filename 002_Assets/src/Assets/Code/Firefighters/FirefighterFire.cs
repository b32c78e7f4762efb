/*
 * A fire whose health is counted in seconds of spraying. Awake records each child particle
 * system's starting emission rate, tags the object as fire so cannons detect it, and fills hp from
 * lifeTime. takeDamage lowers hp, thins the particles to match, and on reaching zero ends the fire
 * exactly once.
 */
using System.Linq;
using Assets.modules.module_attributes;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Utilities;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.Events;
using GameObjectExts = com.beltelor.TLPLib.Extensions.GameObjectExts;

namespace Assets.Code.Firefighters {
	class FirefighterFire : MonoBehaviour {
		public float lifeTime = 2;
		public UnityEvent fireExtinguished;
		public SoundInfo extinguishedSound;

		float hp;
		bool finished;

		class ParticleData {
			public ParticleSystem.EmissionModule em;
			public ParticleSystem.MinMaxCurve rate;
			public readonly float startRate;
			public ParticleData(ParticleSystem.EmissionModule em, ParticleSystem.MinMaxCurve rate, float startRate) {
				this.em = em;
				this.rate = rate;
				this.startRate = startRate;
			}
		}
		// We cannot use just ParticleSystem because there is a pitfall in Unity approach
		// to accessing emission.rate where only a copy is returned. 
		ParticleData[] particles;

		ContinuousSoundPlayer sound;

		[UsedImplicitly]
		internal void Awake() {
			particles =
				GetComponentsInChildren<ParticleSystem>()
				.Select(ps => {
					var em = ps.emission;
					var rate = em.rateOverTime;
					var rateConst = rate.constantMax;
					return new ParticleData(em, rate, rateConst);
				})
				.ToArray();
			gameObject.tag = Tags.fire;
			hp = lifeTime;
		}

		[UsedImplicitly]
		internal void Start() {
			sound = GetComponent<ContinuousSoundPlayer>();
			if (sound) sound.play();
		}

		public void takeDamage(float ammount) {
			// The finished flag keeps the event and the sounds from firing again on later hits.
			if (finished) return;

			hp -= ammount;
			if (hp <= 0) {
				finished = true;
				fireExtinguished?.Invoke();
				// Disabling the trigger colliders makes a cannon's FixedUpdate treat this target
				// as gone and drop it.
				foreach (var c in GetComponents<Collider2D>()) if (c.isTrigger) c.enabled = false;
				if (sound) sound.stop();
				if (extinguishedSound) extinguishedSound.play();
			}

			for (var i = 0; i < particles.Length; i++) {
				var p = particles[i];
				// The rate falls linearly from full to a tenth: with lifeTime 2 and hp 1, the rate
				// is 0.55 times startRate.
				var rate = Mathf.Lerp(p.startRate * 0.1f, p.startRate, hp / lifeTime);
				if (hp <= 0) rate = 0;
				p.rate.constantMax = rate;
				p.em.rateOverTime = p.rate;
			}
		}
	}
}
