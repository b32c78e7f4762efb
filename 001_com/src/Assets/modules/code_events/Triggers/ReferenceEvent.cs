/*
 * Tracks enabled instances in a static registry keyed by their serialized ID, so callers can fetch
 * every active instance sharing an ID and fire each one's code events through triggerEvents.
 */
using System.Collections.Generic;
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
  public class ReferenceEvent : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    static readonly Dictionary<string, HashSet<ReferenceEvent>> enabled =
      new Dictionary<string, HashSet<ReferenceEvent>>();

    public static HashSet<ReferenceEvent> eventsByID(string ID) =>
      enabled.getOrUpdate(ID, ()=> new HashSet<ReferenceEvent>());

    [SerializeField] string ID;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;

    public void OnEnable() => eventsByID(ID).Add(this);

    /// <summary>
    /// Looks up the set by the current ID, so ID must stay unchanged while enabled or this instance
    /// stays in the set it joined on enable.
    /// </summary>
    public void OnDisable() => eventsByID(ID).Remove(this);

    public void triggerEvents() => codeEvents.invoke();
  }
}
