/*
 * Generic base that picks one entry from the serialized choices on Awake and passes it to the
 * subclass's setChoice; with no entry it only logs a warning.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  public abstract class RandomOnAwake<A> : MonoBehaviour, IMB_Awake {
    [SerializeField] A[] choices;

    protected abstract void setChoice(A a);

    public virtual void Awake() {
      var result = choices.random();
      if (result.isSome) setChoice(result.get);
      else if (Log.d.isWarn()) Log.d.warn($"No choices for {typeof(A)} for object {name}!");
    }
  }
}
