/*
 * Destroys any object that collides with this one, provided the object's layer is set in
 * layerMask.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.Events;
namespace Assets.Textures.Props.Zombie_Race.miniScripts
{
    class DestroyCollidingObjects : MonoBehaviour, IMB_OnCollisionEnter2D
    {
        public LayerMask layerMask = 0;

        public void OnCollisionEnter2D(Collision2D collision) {
            var layer = collision.gameObject.layer;
            // Tests the other object's layer bit. Layer 8 gives 256, so it matches only if bit 8
            // is in the mask; the default mask 0 destroys nothing.
            if ((1 << layer & layerMask) == 0) return;
            Destroy(collision.gameObject);
        }
    }
}
