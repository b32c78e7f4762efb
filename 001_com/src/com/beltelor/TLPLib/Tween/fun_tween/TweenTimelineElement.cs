namespace com.beltelor.TLPLib.Tween.fun_tween {
  /// <summary>Something placed on a timeline: a tweener, a callback or a nested timeline.</summary>
  public interface TweenTimelineElement {
    float duration { get; }

    /// <summary>
    /// Moves the element from previousTimePassed to timePassed (both relative to its own start).
    /// Relative tweens apply their change only when applyEffectsForRelativeTweens is set.
    /// </summary>
    void setRelativeTimePassed(
      float previousTimePassed, float timePassed, bool playingForwards, bool applyEffectsForRelativeTweens
    );
  }

  public static class TweenTimelineElementExts {
    /// <summary>Sets the state of every tween at the given time, firing no callbacks.</summary>
    public static void applyStateAt(this TweenTimelineElement element, float time) =>
      element.setRelativeTimePassed(time, time, true, false);
  }
}
