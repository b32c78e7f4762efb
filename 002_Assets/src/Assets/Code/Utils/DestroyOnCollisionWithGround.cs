/*
 * Smokes and destroys this object a set delay after it touches the terrain layer.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Utils {
  class DestroyOnCollisionWithGround : MonoBehaviour {
    public float delay = 1f;

    void OnCollisionEnter2D(Collision2D collision) {
      // Compares the layer index itself, so no mask is needed, and each hit with terrain schedules
      // its own delayed callback.
      if (collision.gameObject.layer == (int)Layers.Terrain) {
        ASync.WithDelayFixedUpdate(gameObject, delay, () => {
          WaterSplash.smoke(transform.position);
          Destroy(gameObject);
        });
      }
    }
  }
}
