/*
 * Lets serialized components trigger behaviour from tweens and animators. Callback_CodeEvent is a
 * tween callback that fires its configured code events when the tween passes in the chosen
 * direction. The four ChangeAnimator classes each write one Animator parameter of a fixed type,
 * using the animator and parameterName they inherit. Each one reports its parameter type through
 * the type property.
 */
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class Callback_CodeEvent : com.beltelor.TLPLib.Tween.fun_tween.serialization.tween_callbacks.SerializedTweenCallback {
    [SerializeField]
    private com.beltelor.TLPLib.Tween.fun_tween.serialization.tween_callbacks.SerializedTweenCallback.InvokeOn _invokeOn =
      com.beltelor.TLPLib.Tween.fun_tween.serialization.tween_callbacks.SerializedTweenCallback.InvokeOn.Forward;

    [SerializeField, AdvancedInspector.CreateDerived, JetBrains.Annotations.NotNull]
    private CodeEvent[] _onEvent = CodeEvent.empty;

    protected override com.beltelor.TLPLib.Tween.fun_tween.TweenCallback createCallback() {
      // shouldInvoke compares the configured direction with the callback's event, so the same list
      // can fire only when the tween plays forward, for example.
      return new com.beltelor.TLPLib.Tween.fun_tween.TweenCallback(e => {
          if (shouldInvoke(_invokeOn, e))
            _onEvent.invoke();
        });
    }

    public override string ToString() =>
      $"Code Event @ {_invokeOn}";
  }

  public class ChangeAnimatorBoolParameter : ChangeAnimatorParameterBase {
    [SerializeField]
    private bool value;

    public override void onEvent() {
      animator.SetBool(parameterName, value);
    }

    protected override AnimatorControllerParameterType type {
      get { return AnimatorControllerParameterType.Bool; }
    }
  }

  public class ChangeAnimatorFloatParameter : ChangeAnimatorParameterBase {
    [SerializeField]
    private float value;

    [SerializeField]
    private bool isRelative;

    public override void onEvent() {
      // When isRelative is set, value is added to the current value. For example, a current value
      // of 2.5 with value 0.5 gives 3.0.
      animator.SetFloat(parameterName, isRelative ? animator.GetFloat(parameterName) + value : value);
    }

    protected override AnimatorControllerParameterType type {
      get { return AnimatorControllerParameterType.Float; }
    }
  }

  public class ChangeAnimatorIntParameter : ChangeAnimatorParameterBase {
    [SerializeField]
    private int value;

    [SerializeField]
    private bool isRelative;

    public override void onEvent() {
      // The relative case works like the float one: a current value of 4 with value -1 gives 3.
      animator.SetInteger(parameterName, isRelative ? animator.GetInteger(parameterName) + value : value);
    }

    protected override AnimatorControllerParameterType type {
      get { return AnimatorControllerParameterType.Int; }
    }
  }

  public class ChangeAnimatorTriggerParameter : ChangeAnimatorParameterBase {
    public override void onEvent() {
      animator.SetTrigger(parameterName);
    }

    protected override AnimatorControllerParameterType type {
      get { return AnimatorControllerParameterType.Trigger; }
    }
  }
}
