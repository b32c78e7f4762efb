/*
 * Stores an Inspector-set color alongside Unity's editor gizmo callback.
 */
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.MiniScripts.Util {
  class DrawBoxCollider2DInInspector : MonoBehaviour, IMB_OnDrawGizmos {
    [SerializeField] Color drawColor;
    public void OnDrawGizmos() {
    }
  }
}
