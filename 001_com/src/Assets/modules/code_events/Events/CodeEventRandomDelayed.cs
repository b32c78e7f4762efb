/*
 * Code event that runs its child events once, after a random delay between two bounds.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using AdvancedInspector;
using JetBrains.Annotations;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public sealed class CodeEventRandomDelayed : CodeEvent {
    [SerializeField, NotNull, CreateDerived] CodeEvent[] codeEvents = CodeEvent.empty;
    [SerializeField] float delaySecondsFrom;
    [SerializeField] float delaySecondsTo;

    [SerializeField] TimeScale timeScale = TimeScale.Unity;

    [SerializeField, Help(HelpType.Info,
    "If not set, executes events after delay even if this object gets destroyed in the meantime.")]
    bool runOnSelf = true;

    public override void onEvent() { 
      if(codeEvents.isSet()) 
        ASync.WithDelay(UnityEngine.Random.Range(delaySecondsFrom, delaySecondsTo), () => codeEvents.invoke(), 
        runOnSelf ? this : null, timeScale);
    }
  }
}
