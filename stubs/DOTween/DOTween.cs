// Stand-in for DOTween (DG.Tweening): the DOTween entry points, and the hidden component that
// steps every live tween from the engine's Update, LateUpdate and FixedUpdate.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
  public static class DOTween {
    public static Sequence Sequence() {
      var s = new Sequence();
      TweenManager.add(s);
      return s;
    }

    /// <summary>
    /// Only Vector2 and Vector3 overloads exist in this stub; DOTween also has them for float, int,
    /// Color and other types.
    /// </summary>
    public static TweenerCore<Vector2, Vector2, VectorOptions> To(
      DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration
    ) => Values.tween(getter, setter, endValue, duration, Values.vector2);

    public static TweenerCore<Vector3, Vector3, VectorOptions> To(
      DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration
    ) => Values.tween(getter, setter, endValue, duration, Values.vector3);
  }

  static class TweenManager {
    static readonly List<Tween> tweens = new List<Tween>();
    static Core.DOTweenComponent driver;

    internal static void add(Tween t) {
      if (driver == null) {
        var go = new GameObject("[DOTween]");
        go.hideFlags = HideFlags.HideAndDontSave;
        Object.DontDestroyOnLoad(go);
        driver = go.AddComponent<Core.DOTweenComponent>();
      }
      t.isPlaying = true;
      tweens.Add(t);
    }

    internal static void remove(Tween t) => tweens.Remove(t);

    internal static void update(UpdateType type, float scaledDelta, float unscaledDelta) {
      foreach (var t in tweens.ToArray()) {
        if (!t.active || t.updateType != type || t.sequenceParent != null) continue;
        t.step(t.isIndependentUpdate ? unscaledDelta : scaledDelta);
      }
    }
  }
}

namespace DG.Tweening.Core {
  // The hidden object that DOTween keeps alive across scenes to drive its tweens.
  public class DOTweenComponent : MonoBehaviour {
    void Update() => TweenManager.update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
    void LateUpdate() => TweenManager.update(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime);
    void FixedUpdate() => TweenManager.update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
  }
}
