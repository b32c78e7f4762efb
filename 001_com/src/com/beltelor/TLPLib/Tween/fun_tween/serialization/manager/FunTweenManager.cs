using System;
using com.beltelor.TLPLib.Tween.fun_tween.serialization;
using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween.serialization.manager {
  /// <summary>A timeline set up in the inspector, with the <see cref="TweenManager"/> that plays it.</summary>
  public class FunTweenManager : MonoBehaviour {
    [Serializable]
    public class Element {
      [SerializeField] float _startAt;
      [SerializeField] SerializedTweenTimelineElement _element;
      public float startAt => _startAt;
      public SerializedTweenTimelineElement element => _element;
    }

    [SerializeField] Element[] _timeline = new Element[0];
    [SerializeField] TweenTime _time = TweenTime.OnUpdate;
    [SerializeField] TweenManager.Loop.Mode _loopMode = TweenManager.Loop.Mode.Normal;
    [SerializeField] uint _loopTimes = 1;

    TweenManager _manager;

    /// <summary>Built from the serialized timeline the first time it is asked for.</summary>
    public TweenManager manager {
      get {
        if (_manager == null) {
          var builder = TweenTimeline.Builder.create();
          foreach (var e in _timeline) {
            if (e.element) builder.insert(e.startAt, e.element.toTimelineElement());
          }
          _manager = new TweenManager(builder.build(), _time, new TweenManager.Loop(_loopTimes, _loopMode));
        }
        return _manager;
      }
    }

    public void OnDestroy() => _manager?.stop();
  }
}
