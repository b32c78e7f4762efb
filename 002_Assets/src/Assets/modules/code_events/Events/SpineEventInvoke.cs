/*
 * Runs the configured code events whenever the skeleton animation fires the Spine event chosen in
 * the inspector, as long as setSpineEventEnabled has not switched the gate off.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class SpineEventInvoke : MonoBehaviour, IMB_Start {
    [SerializeField, NotNull] SkeletonAnimation skeletonAnimation;
    [SerializeField, SpineEvent(dataField: nameof(skeletonAnimation))]
    string spineEventName;
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] onEvt = CodeEvent.empty;

    bool isSpineEventEnabled = true;

    /// <summary>
    /// The handler is attached once in Start and is never detached. Events are matched by their
    /// data name, and disabling only stops invoking; the subscription stays.
    /// </summary>
    public void Start() =>
      skeletonAnimation.state.Event += (entry, evt) => {
        if(isSpineEventEnabled && evt.Data.name == spineEventName)
          onEvt.invoke();
      };

    public void setSpineEventEnabled(bool isEnabled) =>
      isSpineEventEnabled = isEnabled;
  }
}
