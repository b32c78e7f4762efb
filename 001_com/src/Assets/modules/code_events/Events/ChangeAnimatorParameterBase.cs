using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  /// <summary>A code event that changes one parameter of an animator.</summary>
  public abstract class ChangeAnimatorParameterBase : CodeEvent {
#pragma warning disable 649
    [SerializeField, NotNull] protected Animator animator;
    [SerializeField, NotNull] protected string parameterName;
#pragma warning restore 649

    /// <summary>The kind of parameter this event changes.</summary>
    protected abstract AnimatorControllerParameterType type { get; }
  }
}
