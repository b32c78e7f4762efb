/*
 * Each frame, turns the projectile image to face along the rigidbody's velocity;
 * changeImageRotation sets the image rotation directly.
 */
using AdvancedInspector;
using Assets.Code.Cars.Customizable;
using Assets.modules.code_events.Events;
using Assets.Code.Configuration;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Cars.Projectiles
{
    public class ProjectileMovement : MonoBehaviour, IMB_Update
    {
        [SerializeField] private Transform projectileImage;
        public Rigidbody2D body;

        public void Update() {
            // The threshold skips frames with near-zero velocity, leaving the last rotation in
            // place; the extra -90° about Y is composed after the look rotation.
            if (body.velocity.magnitude > 0.001) 
                projectileImage.rotation = Quaternion.LookRotation(body.velocity) * Quaternion.Euler(0, -90, 0);
        }

        public void changeImageRotation(Quaternion rotation) {
            projectileImage.rotation = rotation;
        }
    }
}
