/*
 * Each time the component is enabled, sets for every configured collider pair whether 2D physics
 * ignores collisions between them.
 */
using System;
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using AdvancedInspector;

namespace Assets.MiniScripts.Util {
  class IgnoreCollision : MonoBehaviour, IMB_OnEnable {
  #pragma warning disable 649
    [SerializeField, NotNull, CreateDerived]
    Colliders[] colliders;
  #pragma warning restore 649

    [Serializable]
    struct Colliders {
      [SerializeField, NotNull] public Collider2D collider1;
      [SerializeField, NotNull] public Collider2D collider2;
      [SerializeField] public bool ignore;
    };

	  public void OnEnable () {
      foreach(var c in colliders) {
        // If the same pair appears twice, the last entry's flag wins, because calls run in array
        // order.
        Physics2D.IgnoreCollision(c.collider1, c.collider2, c.ignore);
      }
	  }
  }
}
