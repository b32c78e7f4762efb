using UnityEngine;

namespace com.beltelor.TLPLib.ResourceReference {
  /// <summary>
  /// A small asset that only points at a big one, so the big one is loaded from Resources when
  /// needed instead of with whatever references the pointer.
  /// </summary>
  public abstract class ResourceReference<A> : ScriptableObject where A : Object {
    [SerializeField] A _reference;
    public A reference => _reference;
  }
}
