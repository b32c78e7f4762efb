// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent, UnityAction). Listeners added in
// code are invoked in the order they were added; a listener added or removed during an Invoke takes
// effect from the next Invoke. As in Unity, listeners added in code are not copied by Instantiate.
using System;

namespace UnityEngine.Events {
  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);

  [Serializable]
  public abstract class UnityEventBase {
    protected Delegate calls;

    public void RemoveAllListeners() { calls = null; }
  }

  [Serializable]
  public class UnityEvent : UnityEventBase {
    public void AddListener(UnityAction call) { calls = Delegate.Combine(calls, call); }
    public void Invoke() { ((UnityAction) calls)?.Invoke(); }
  }

  [Serializable]
  public class UnityEvent<T0> : UnityEventBase {
    public void AddListener(UnityAction<T0> call) { calls = Delegate.Combine(calls, call); }
    public void RemoveListener(UnityAction<T0> call) { calls = Delegate.RemoveAll(calls, call); }
    public void Invoke(T0 arg0) { ((UnityAction<T0>) calls)?.Invoke(arg0); }
  }
}
