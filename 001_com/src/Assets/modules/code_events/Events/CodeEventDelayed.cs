/*
 * Code event that runs its child events after delaySeconds on the chosen time scale. The run can
 * be tied to this component and optionally cancelled when the component is disabled.
 */
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using AdvancedInspector;
using JetBrains.Annotations;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public sealed class CodeEventDelayed : CodeEvent, IMB_OnDisable {
    [SerializeField, NotNull, CreateDerived] CodeEvent[] codeEvents = CodeEvent.empty;
    [SerializeField] float delaySeconds;
    [SerializeField] TimeScale timeScale = TimeScale.Unity;

    [SerializeField, Help(HelpType.Info,
    "If not set, executes events after delay even if this object gets destroyed in the meantime.")]
    bool runOnSelf = true;

    [SerializeField] bool stopOnDisable;
    IDisposable delayCoroutine = F.emptyDisposable;

    public override void onEvent() {
      if (codeEvents.isSet()) {
        // Each call replaces the stored handle, so OnDisable cancels only the most recently
        // scheduled run. Passing null instead of this stops the run from depending on this object.
        delayCoroutine = ASync.WithDelay(delaySeconds, () => codeEvents.invoke(), 
        runOnSelf ? this : null, timeScale);
      }
    }

    public void OnDisable() {
      if (stopOnDisable) delayCoroutine.Dispose();
    }
  }
}
