// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction). Listeners added in
// code are invoked in the order they were added; a listener added or removed during an Invoke takes
// effect from the next Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);

  [Serializable]
  public abstract class UnityEventBase {
    protected readonly List<Delegate> listeners = new List<Delegate>();

    public void RemoveAllListeners() { listeners.Clear(); }

    protected void add(Delegate d) { if (d != null) listeners.Add(d); }
    protected void remove(Delegate d) { listeners.Remove(d); }
  }

  [Serializable]
  public class UnityEvent : UnityEventBase {
    public void AddListener(UnityAction call) { add(call); }
    public void RemoveListener(UnityAction call) { remove(call); }

    public void Invoke() {
      foreach (var d in listeners.ToArray()) ((UnityAction) d)();
    }
  }

  [Serializable]
  public class UnityEvent<T0> : UnityEventBase {
    public void AddListener(UnityAction<T0> call) { add(call); }
    public void RemoveListener(UnityAction<T0> call) { remove(call); }

    public void Invoke(T0 arg0) {
      foreach (var d in listeners.ToArray()) ((UnityAction<T0>) d)(arg0);
    }
  }
}
