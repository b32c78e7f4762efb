using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween.serialization {
  /// <summary>A component set up in the inspector that yields a timeline element.</summary>
  public abstract class SerializedTweenTimelineElement : MonoBehaviour {
    public abstract TweenTimelineElement toTimelineElement();
  }
}
