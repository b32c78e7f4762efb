/*
 * Turns a callback set up in the inspector into a timeline element. Subclasses build the
 * TweenCallback, and shouldInvoke lets them skip events from the playing direction they do not
 * want.
 */
namespace com.beltelor.TLPLib.Tween.fun_tween.serialization.tween_callbacks {
  /// <summary>A callback placed on a serialized timeline.</summary>
  public abstract class SerializedTweenCallback : SerializedTweenTimelineElement {
    /// <summary>Which playing direction fires the callback.</summary>
    public enum InvokeOn : byte { Both, Forward, Backward }

    protected abstract TweenCallback createCallback();

    public override TweenTimelineElement toTimelineElement() => createCallback();

    /// <summary>
    /// Both falls to the default branch, as does any byte value outside the enum, so in those cases
    /// the callback always fires.
    /// </summary>
    protected static bool shouldInvoke(InvokeOn invokeOn, TweenCallback.Event evt) {
      switch (invokeOn) {
        case InvokeOn.Forward: return evt.playingForwards;
        case InvokeOn.Backward: return !evt.playingForwards;
        default: return true;
      }
    }
  }
}
