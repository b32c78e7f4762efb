/*
 * On a collision from a masked layer, kicks this object's Rigidbody2D with a random impulse and an
 * optional random torque. The impulse can include the other body's velocity scaled per axis. The
 * body is looked up once in Awake, and nothing happens if it is absent.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Textures.Props.Zombie_Race.miniScripts
{
    class RandomForceOnCollision : MonoBehaviour, IMB_Awake, IMB_OnCollisionEnter2D
    {
        public LayerMask layerMask = 0;

        public bool inheritVelocity;

        public float velocityMultiplierX = 1;
        public float velocityMultiplierY = 1;

        /// <summary>
        /// movementFrom and movementTo bound the random impulse per axis.
        /// </summary>
        public Vector2 movementFrom;
        public Vector2 movementTo;

        public float torqueFrom;
        public float torqueTo;

        private Rigidbody2D rBody;

        public void Awake() {
            rBody = gameObject.GetComponent<Rigidbody2D>();
        }

        public void OnCollisionEnter2D(Collision2D collision) {
            // check if correct layer
            var layer = collision.gameObject.layer;
            if ((1 << layer & layerMask) == 0) return;
            // check if rigidbody exists
            if (!rBody) {
                return;
            }
            // Each axis is drawn on its own. From (-1, 2) to (1, 4) gives x in [-1, 1] and y in
            // [2, 4].
            var force = new Vector2(Random.Range(movementFrom.x, movementTo.x), Random.Range(movementFrom.y, movementTo.y));
            // additional velocity from other body
            if (inheritVelocity && collision.rigidbody) {
                // Adds the other body's velocity per axis. A velocity of (5, 0) with
                // velocityMultiplierX 0.5 adds (2.5, 0).
                force += new Vector2(collision.rigidbody.velocity.x * velocityMultiplierX, collision.rigidbody.velocity.y * velocityMultiplierY);
            }

            var torque = Random.Range(torqueFrom, torqueTo);

            rBody.AddForce(force, ForceMode2D.Impulse);
            // A zero draw, for example when both torque bounds are 0, skips the torque call.
            if (torque != 0) {
                rBody.AddTorque(torque, ForceMode2D.Impulse);
            }
            
        }
    }
}
