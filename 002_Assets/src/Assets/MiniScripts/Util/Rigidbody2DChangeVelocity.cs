/*
 * Each time the component is enabled, sets the velocity of every listed 2D body to the same
 * serialized vector, replacing its current motion.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.MiniScripts.Util {
  class Rigidbody2DChangeVelocity : MonoBehaviour, IMB_OnEnable {
    [SerializeField] Rigidbody2D[] bodies;
    [SerializeField] Vector2 velocity;

    public void OnEnable() {
      foreach (var body in bodies) {
        body.velocity = velocity;
      }
    }
  }
}
