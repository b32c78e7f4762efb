using System;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Utilities;
using Assets.Code.Cars;
using Assets.Code.Utils;
using AdvancedInspector;
using Assets.Code.Pony;
using Random = UnityEngine.Random;

namespace Assets.Code.Cars {
    class WheelParticlesLegacy : MonoBehaviour {
		#region Inspector variables
        public float emmisionRate = 1f;
        #endregion

        #region Private variables
        public HingeJoint2D wheelJoint;
        public ParticleSystem mudParticles;
        public LayerMask layerMask;

        private ParticleSystem.EmissionModule emission;

        /// <summary>
        /// Working principle: if this true KK will emit this frame,
        /// if this false KK is off this frame
        /// (regardless of what it said last frame).
        /// So this flag should be set to true every frame.
        /// </summary>
        private bool doMud;
        #endregion

        /// <summary>
        /// Subscribes on the wheel's object, since that is what touches the ground, tied to this
        /// object's lifetime.
        /// </summary>
        public void Start() {
            wheelJoint.gameObject.EnsureComponent<Collision2DObs>().
            collisionEnterStay.subscribe(gameObject, onCollision);

            emission = mudParticles.emission;
        }

        private void onCollision(Collision2D col) {
            // Ignore contacts whose layer bit is not in the mask.
            if((1 << col.gameObject.layer & layerMask.value) == 0) return;
            doMud = true;
        }

        public void FixedUpdate() {
            // Collision callbacks set the flag between physics steps; emission reflects them here
            // and the flag is cleared, so mud stops one step after contact ends.
            emission.enabled = doMud;
            // Rate scales with wheel spin in either direction: speed 200 with rate 1 gives 200 per
            // second.
            emission.rateOverTime = new ParticleSystem.MinMaxCurve(
              Mathf.Abs(wheelJoint.jointSpeed) * emmisionRate
            );
            doMud = false;
        }
    }
}
