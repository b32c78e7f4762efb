/*
 * Holds only interface declarations; a class that implements one must match the exact name and
 * signature Unity looks up, or it fails to compile.
 */
using UnityEngine;

namespace com.beltelor.TLPLib.Components.Interfaces {
  // Each interface declares one message that Unity calls on a MonoBehaviour by name. Implementing
  // it makes the method's purpose visible and guards its signature against typos.
  public interface IMB_Awake { void Awake(); }
  /// <summary>
  /// Start runs once, after Awake and before the object's first Update.
  /// </summary>
  public interface IMB_Start { void Start(); }
  public interface IMB_Update { void Update(); }
  public interface IMB_LateUpdate { void LateUpdate(); }
  public interface IMB_FixedUpdate { void FixedUpdate(); }
  public interface IMB_OnEnable { void OnEnable(); }
  public interface IMB_OnDisable { void OnDisable(); }
  public interface IMB_OnDestroy { void OnDestroy(); }
  /// <summary>
  /// OnValidate is called in the editor when a serialized value changes or the script loads.
  /// </summary>
  public interface IMB_OnValidate { void OnValidate(); }
  public interface IMB_OnApplicationQuit { void OnApplicationQuit(); }
  public interface IMB_OnDrawGizmos { void OnDrawGizmos(); }
  public interface IMB_OnDrawGizmosSelected { void OnDrawGizmosSelected(); }
  public interface IMB_OnParticleTrigger { void OnParticleTrigger(); }
  /// <summary>
  /// Collision messages get a Collision2D with contact details, while the trigger messages below
  /// get only the other Collider2D.
  /// </summary>
  public interface IMB_OnCollisionEnter2D { void OnCollisionEnter2D(Collision2D collision); }
  public interface IMB_OnCollisionExit2D { void OnCollisionExit2D(Collision2D collision); }
  public interface IMB_OnTriggerEnter2D { void OnTriggerEnter2D(Collider2D collision); }
  public interface IMB_OnTriggerExit2D { void OnTriggerExit2D(Collider2D collision); }
  public interface IMB_OnTriggerStay2D { void OnTriggerStay2D(Collider2D collision); }
}
