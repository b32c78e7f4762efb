/*
 * Applies an impulse to this body each time the component is enabled, and optionally repeats it on
 * a fixed interval.
 */
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(Rigidbody2D))]
  public class ForceOnEnable : MonoBehaviour {
    [SerializeField] Vector2 movement = Vector2.right;
    [SerializeField] float repeatEveryXSeconds;
    Rigidbody2D body;
    
    void Awake() {
      body = GetComponent<Rigidbody2D>();
    }

    void OnEnable() {
      // Every enable, not only the first, gives an immediate push and starts its own repeating
      // schedule.
      body.AddForce(movement, ForceMode2D.Impulse);
      if (repeatEveryXSeconds > 0f) {
        ASync.EveryXSeconds(
          repeatEveryXSeconds, this,
          () => {
            body.AddForce(movement, ForceMode2D.Impulse);
            return enabled;
          }
        );
      }
    }
  }
}
