/*
 * Concrete components that forward Unity 2D physics callbacks to the inherited triggerEvent,
 * passing the other collider: four cover collision or trigger enter and exit on the tag base, one
 * covers trigger enter on the layer base.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventOnTagCollisionEnter : UnityEventOnTagBase, IMB_OnCollisionEnter2D {
    /// <summary>
    /// Collision callbacks get a Collision2D, so its collider is taken out to give triggerEvent the
    /// same Collider2D the trigger variants pass directly.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D collision) => triggerEvent(collision.collider);
  }

  public class UnityEventOnTagCollisionExit : UnityEventOnTagBase, IMB_OnCollisionExit2D {
    public void OnCollisionExit2D(Collision2D collision) => triggerEvent(collision.collider);
  }
  
  public class UnityEventOnTagTriggerEnter : UnityEventOnTagBase, IMB_OnTriggerEnter2D {
    public void OnTriggerEnter2D(Collider2D collision) => triggerEvent(collision);
  }

  public class UnityEventOnTagTriggerExit : UnityEventOnTagBase, IMB_OnTriggerExit2D {
    public void OnTriggerExit2D(Collider2D collision) => triggerEvent(collision);
  }

  public class UnityEventOnTriggerEnterLayer : UnityEventOnTriggerLayerBase, IMB_OnTriggerEnter2D {
    public void OnTriggerEnter2D(Collider2D collision) => triggerEvent(collision);
  }
}
