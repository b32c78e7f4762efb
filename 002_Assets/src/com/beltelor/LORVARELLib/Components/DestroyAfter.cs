/*
 * Destroys its own game object a set number of seconds after Start.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.TLPLib.Components {
  class DestroyAfter : MonoBehaviour {
    public float delay = 1;

    internal void Start() {
      Destroy(gameObject, delay);
    }
  }
}
