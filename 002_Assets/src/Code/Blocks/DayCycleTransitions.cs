/*
 * Registers each enabled component in the static active tracker and unregisters it on disable. As
 * a result DayCycle adds a tween manager when its component enables, and stops and drops it when
 * the component disables.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Tween.fun_tween.serialization.manager;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks { 
  // A FunTweenManager played during day-night cycle transitions
  public class DayCycleTransitions : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    public static readonly ActiveInstanceTracker<DayCycleTransitions> active = new ActiveInstanceTracker<DayCycleTransitions>();
    [SerializeField, NotNull] FunTweenManager _funTweenManager;
    
    public FunTweenManager funTweenManager => _funTweenManager;

    public void OnEnable() => active.onEnable(this);
    public void OnDisable() => active.onDisable(this);
  }
}
