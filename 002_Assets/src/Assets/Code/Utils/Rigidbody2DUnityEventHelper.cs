/*
 * Methods taking a single bool set or clear a position constraint on the rigidbody. The OR and
 * AND-NOT masks leave the other constraint flags as they were.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(Rigidbody2D))]
  public class Rigidbody2DUnityEventHelper : MonoBehaviour, IMB_Awake {
    Rigidbody2D rb;

    public void Awake() {
      rb = GetComponent<Rigidbody2D>();
    }

    public void freezePositionX(bool freeze) => freezePosition(freeze, RigidbodyConstraints2D.FreezePositionX);
    public void freezePositionY(bool freeze) => freezePosition(freeze, RigidbodyConstraints2D.FreezePositionY);

    public void freezePosition(bool freeze, RigidbodyConstraints2D constraint) {
      if (freeze) rb.constraints |= constraint;
      else rb.constraints &= ~constraint;
    }
  }
}
