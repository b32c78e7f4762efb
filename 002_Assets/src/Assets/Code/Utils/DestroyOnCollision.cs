/*
 * Destroys this object a set delay after it first hits a layer in mask. When that delay ends, it
 * emits pooled particles, spawns a replacement prefab that can take over this sprite's material,
 * and pushes nearby dynamic bodies away with a ring of raycasts. The exploded flag makes a single
 * component react only once.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Utils {
  public class DestroyOnCollision : MonoBehaviour {
    public float delay = 1f;
    public PooledParticles particlesPrefab;
    public GameObject instantiatePrefabOnDestoy;

    /// <summary>
    /// Only collisions with these layers start the delayed destruction; the default is terrain.
    /// </summary>
    public LayerMask mask = Layers.Terrain.mask;
    public bool doNotTransferMaterial;

    /// <summary>
    /// All bits set, so by default the explosion rays can hit every layer.
    /// </summary>
    public LayerMask explodeMask = ~0;
    public float explosionStrength;
    public float explosionDistance;

    /// <summary>
    /// Set on the first matching hit and never cleared, so later hits cannot queue more callbacks.
    /// </summary>
    bool exploded;

    void OnEnable() {
    }

    void OnCollisionEnter2D(Collision2D collision) {
      if (!enabled) return;

      // Shift binds tighter than &, so this tests the bit for the other object's layer in mask;
      // layer 3 with mask 0b1000 passes.
      if ((1 << collision.gameObject.layer & mask) != 0) {
        if (exploded) return;
        exploded = true;
        ASync.WithDelayFixedUpdate(gameObject, delay, () => {
          if (particlesPrefab) {
            particlesPrefab.emit(transform.position, transform.rotation);
          }

          // Unity's Destroy takes effect at the end of the frame, so transform and gameObject are
          // still usable by the calls after it.
          Destroy(gameObject);

          explode();

          if (instantiatePrefabOnDestoy != null) {
            GameObject instance = Instantiate(
              instantiatePrefabOnDestoy, transform.position, transform.rotation
            );

            // Gives the spawned object this object's shared sprite material, so a tint or swap
            // made earlier carries over.
            if (!doNotTransferMaterial) {
              transferMaterial(gameObject, instance);
            }
          }
        });
      }
    }

    static void transferMaterial(GameObject thiz, GameObject that) {
      if (thiz == null || that == null) return;
      SpriteRenderer thizRenderer = thiz.GetComponent<SpriteRenderer>();
      SpriteRenderer thatRenderer = that.GetComponent<SpriteRenderer>();
      if (thizRenderer == null || thatRenderer == null) return;
      
      thatRenderer.sharedMaterial = thizRenderer.sharedMaterial;
    }

    void explode() {
      // A strength of zero or close to it turns the explosion off.
      if (explosionStrength < 0.0001f) return;

      int rayCount = 15;

      for (int i = 0; i < rayCount; i++) {
        Vector2 position = transform.position;
        // Fifteen rays spaced 2π/15 apart, which is 24 degrees each, starting along +x.
        var angle = Mathf.PI * 2 * i / rayCount;
        var rayDir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        RaycastHit2D hit = Physics2D.Raycast(position, rayDir, explosionDistance, explodeMask);
        if (hit.rigidbody == null || hit.rigidbody.bodyType != RigidbodyType2D.Dynamic)
          continue;

        var distance = hit.distance;
        // Falls off linearly with distance and is split across all rays: with distance 10 and
        // strength 30, a hit at 4 gives (10-4)*30/10 = 18, then 18/15 = 1.2 impulse.
        var fScaled = ((explosionDistance - distance) * explosionStrength) / explosionDistance;
        var strength = fScaled / rayCount;
        if (strength <= 0.000001f) continue;

        hit.rigidbody.AddForceAtPosition(rayDir * strength, hit.point, ForceMode2D.Impulse);
      }
    }
  }
}
