using System;

namespace com.beltelor.TLPLib.Tween.fun_tween {
  /// <summary>A zero-length timeline element that calls an action when the playhead passes it.</summary>
  public class TweenCallback : TweenTimelineElement {
    public struct Event {
      public readonly bool playingForwards;
      public Event(bool playingForwards) { this.playingForwards = playingForwards; }
      public override string ToString() => $"{nameof(TweenCallback)}.{nameof(Event)}({playingForwards})";
    }

    readonly Action<Event> callback;
    public TweenCallback(Action<Event> callback) { this.callback = callback; }

    public float duration => 0;

    public void setRelativeTimePassed(
      float previousTimePassed, float timePassed, bool playingForwards, bool applyEffectsForRelativeTweens
    ) {
      // Applying a state (no time passes) fires nothing.
      if (previousTimePassed == timePassed && !applyEffectsForRelativeTweens) return;
      callback(new Event(playingForwards));
    }
  }

  public static class Tween {
    public static TweenCallback callback(Action<TweenCallback.Event> callback) => new TweenCallback(callback);
  }
}
