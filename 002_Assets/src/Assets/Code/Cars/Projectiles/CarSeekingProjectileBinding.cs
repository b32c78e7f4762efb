/*
 * Seeking-projectile attack. fire runs the shared attack setup at once, then after a configured
 * delay plays the shooting sounds if sound is enabled, restarts a muzzle particle effect and
 * spawns a projectile aimed at a Target or a point. The particle instance is created on the first
 * shot and reused afterwards. Each projectile's hit both disposes its movement driver and destroys
 * its object.
 */
using static Assets.Code.Screens.PlayScreen;
using Assets.Code.Transformers;
using Assets.modules.module_sounds;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using AudioSettings = Assets.modules.module_sounds.AudioSettings;

namespace Assets.Code.Cars.Projectiles 
{
    public class CarSeekingProjectileBinding : AttackBaseBinding 
    {
        [NotNull] public SoundInfoOption shootingSound;
        [NotNull] public Transform shotPosition;
        [NotNull, FormerlySerializedAs("particles")] public ParticleSystem particlesPrefab;
        [NotNull] public SeekingProjectileMovement projectilePrefab;
        
        [SerializeField] private float _cooldown;
        [SerializeField] private Duration _delay;
        /// <summary>
        /// Holds one particle clone parented under shotPosition, created inactive on first use.
        /// </summary>
        private readonly LazyVal<ParticleSystem> particlesLazy;
        
        public CarSeekingProjectileBinding() {
            // The closure reads particlesPrefab and shotPosition only when first forced inside
            // fire, not while the constructor runs.
            particlesLazy = F.lazy(() => {
                var particles = particlesPrefab.clone(parent: shotPosition.transform);
                particles.transform.position = shotPosition.position;
                particles.gameObject.SetActive(false);
                return particles;
            });
        }

        public void fire(Either<Target, Vector3> target, EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt) {
            attackBase(enableMovementControlsFn, dashOpt);
            
            // Only attackBase runs immediately; sound, particles and projectile all wait _delay.
            ASync.WithDelay(_delay, () => {
                if (AudioSettings.soundsEnabled.value) {
                    foreach (var sound in shootingSound.value) sound.play();
                }
                
                var particles = particlesLazy.strict;
                // Because the same instance is reused, time is reset to 0 before Play so each shot
                // replays the effect from its start.
                particles.gameObject.SetActive(true);
                particles.time = 0;
                particles.Play();

                
                var spawnPos = shotPosition.position;
                // Spawned at the shot point with identity rotation and no parent, so it moves
                // independently of the car.
                var projectile = Instantiate(projectilePrefab, spawnPos, Quaternion.identity);
                var projectileInit = new SeekingProjectileMovement.Init(projectile, target, spawnPos);
                // Dispose unsubscribes the per-frame update and stops the self-destroy timer; the
                // truthiness check skips Destroy if the object is already gone.
                projectileInit.onHit += () => {
                    projectileInit.Dispose();
                    if (projectile) Destroy(projectile.gameObject);
                };
            });
        }

        /// <summary>
        /// Reports this binding as the seeking-projectile side of the attack type.
        /// </summary>
        public override Either<BasicAttack, CarSeekingProjectileBinding> asSubType() => this;

        public override float attackCooldown => _cooldown;
    }
}
