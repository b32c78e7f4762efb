/*
 * Pushes each collider leaving this object's 2D trigger into the triggerExit subject.
 */
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  internal class TriggerExit2D : MonoBehaviour {
    /// <summary>
    /// NonSerialized keeps Unity from serializing the subject.
    /// </summary>
    [System.NonSerialized]
    public readonly Subject<Collider2D> triggerExit = new Subject<Collider2D>();

    void OnTriggerExit2D(Collider2D collision) {
      triggerExit.push(collision);
    }
  }
}
