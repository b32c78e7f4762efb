// Stand-in for the Unity engine: Coroutine and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine {
  public class YieldInstruction { }

  public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object waitFor;
    internal float resumeAt;
    internal int lastFrame;
    internal bool done;
    internal Coroutine() { }
  }

  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public sealed class WaitForEndOfFrame : YieldInstruction { }
  public sealed class WaitForFixedUpdate : YieldInstruction { }

  public abstract class CustomYieldInstruction : IEnumerator {
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
  }

  public class AsyncOperation : YieldInstruction {
    bool _isDone;
    public bool isDone => _isDone;
    /// <summary>
    /// This is only ever 0 or 1 here, while Unity reports values in between as the operation runs.
    /// </summary>
    public float progress => _isDone ? 1 : 0;
    public event Action<AsyncOperation> completed {
      add { if (_isDone) value(this); else _completed += value; }
      remove => _completed -= value;
    }
    Action<AsyncOperation> _completed;
    internal void finish() { _isDone = true; _completed?.Invoke(this); }
  }
}
