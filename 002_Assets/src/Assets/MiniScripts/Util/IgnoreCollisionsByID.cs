/*
 * On enable, makes this collider ignore the collider of every active component with the same ID;
 * components enabled later pair up in their own OnEnable.
 */
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.MiniScripts.Util {
  class IgnoreCollisionsByID : MonoBehaviour, IMB_OnEnable {
    [SerializeField]
    public string ID;
    [SerializeField]
    public Collider2D coll;

    public void OnEnable() {
      foreach(var c in FindObjectsOfType<IgnoreCollisionsByID>()) {
        if (c.ID == ID) {
          Physics2D.IgnoreCollision(c.coll, coll, true);
        }
      }
    }
  }
}
