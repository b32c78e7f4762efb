/*
 * Moves a seeking projectile. The component only forwards Unity's Update to subscribers; an Init
 * subscribes, steps the projectile toward a Target or fixed point each frame, and raises hit on
 * reaching a live Target or when selfDestroyDelay runs out. hit does not unsubscribe anything: the
 * owner must call Dispose to detach the update and stop the timer.
 */
using System;
using AdvancedInspector;
using Assets.Code.Transformers;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using Coroutine = com.beltelor.TLPLib.Concurrent.Coroutine;

namespace Assets.Code.Cars.Projectiles {
    public class SeekingProjectileMovement : MonoBehaviour, IMB_Update {
        public class Init : IDisposable {
            public event Action onHit;
            private readonly SeekingProjectileMovement backing;
            private readonly Either<Target, Vector3> target;
            private readonly Coroutine selfDestroyCor;
            private Vector3 lastFramePos;
            
            public Init(
                SeekingProjectileMovement backing, Either<Target, Vector3> target, 
                Vector3 startPos
            ) {
                this.backing = backing;
                this.target = target;
                backing.transform.position = startPos;
                backing.onUpdate += update;
                // Starts at the origin, so if a followed Target is already gone on the first
                // frame, the fallback direction is the current position minus zero.
                lastFramePos = Vector3.zero;
                // The timer runs on the projectile's component and calls hit after
                // selfDestroyDelay even if nothing was reached.
                selfDestroyCor = ASync.WithDelay(
                    backing.selfDestroyDelay, hit, backing
                );
            }

            private void update() {
                Vector3 toTarget;
                if (target.isLeft) {
                    var followedTarget = target.__unsafeGetLeft;
                    // A destroyed Target tests false; the projectile then keeps going along its
                    // previous frame's displacement.
                    toTarget = followedTarget
                        ? followedTarget.transform.position - backing.transform.position
                        : backing.transform.position - lastFramePos;
                }
                else {
                    toTarget = target.__unsafeGetRight - backing.transform.position;
                }
                
                // With speed 10 and deltaTime 0.02, the step is 0.2 units toward the target.
                var movement = toTarget.normalized * backing.speed * Time.deltaTime;
                backing.projectileImage.rotation = Quaternion.LookRotation(movement) * Quaternion.Euler(0, -90, 0);
                
                // Arrival means the remaining distance is shorter than this frame's step. Only the
                // Target case is tested here, so a point target ends only through the timer.
                if (toTarget.sqrMagnitude < movement.sqrMagnitude && target.isLeft) {
                    var carTarget = target.__unsafeGetLeft;
                    // Damage of 1 is dealt only to a live, active target, but hit fires either
                    // way.
                    if (carTarget && carTarget.gameObject.activeInHierarchy) carTarget.hit(1);
                    hit();
                }
                
                // Recorded before moving, so next frame's fallback direction is this frame's step.
                lastFramePos = backing.transform.position;
                backing.transform.Translate(movement);
            }

            private void hit() {
                onHit?.Invoke();
                backing.onHitCodeEvent.invoke();
            }

            /// <summary>
            /// Must be called to detach from onUpdate and stop the pending self-destroy timer.
            /// </summary>
            public void Dispose() {
                backing.onUpdate -= update;
                selfDestroyCor.stop();
            }
        }

        [SerializeField, NotNull] private Transform projectileImage;
        private event Action onUpdate;

        [SerializeField] private float selfDestroyDelay = 1f;
        [SerializeField, NotNull, CreateDerived]
        private CodeEvent[] onHitCodeEvent = CodeEvent.empty;
        /// <summary>
        /// Units per second, multiplied by deltaTime each frame.
        /// </summary>
        [SerializeField] private int speed;
        
        public void Update() {
            onUpdate?.Invoke();
        }
    }
}
