/*
 * Base for components that apply one serialized vector to one serialized Transform exactly once,
 * when Awake calls the subclass's mutate.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.MiniScripts.TransformSetters {
  public abstract class SetTransformOnAwakeBase : MonoBehaviour, IMB_Awake {
    [SerializeField] protected Transform target;
    [SerializeField] protected Vector3 value;

    protected abstract void mutate();

    public void Awake() => mutate();
  }
}
