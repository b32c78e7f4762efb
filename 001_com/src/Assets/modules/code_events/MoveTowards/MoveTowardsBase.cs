using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.MoveTowards {
  /// <summary>
  /// Moves t towards target every frame while enabled. elapsedTime counts from the last enable,
  /// up to the start of the current frame.
  /// </summary>
  public abstract class MoveTowardsBase : MonoBehaviour {
#pragma warning disable 649
    [SerializeField, NotNull] protected Transform t;
    [SerializeField, NotNull] protected Transform target;
#pragma warning restore 649

    float elapsedTime;

    void OnEnable() => elapsedTime = 0;

    void Update() {
      var deltaTime = Time.deltaTime;
      run(deltaTime, elapsedTime);
      elapsedTime += deltaTime;
    }

    protected abstract void run(float deltaTime, float elapsedTime);
  }
}
