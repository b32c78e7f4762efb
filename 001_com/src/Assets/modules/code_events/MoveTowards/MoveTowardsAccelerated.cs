/*
 * Moves the transform toward target at a speed that grows linearly with elapsed time.
 */
using UnityEngine;

namespace Assets.modules.code_events.MoveTowards {
  public class MoveTowardsAccelerated : MoveTowardsBase {
    [SerializeField] private float initialSpeed;
    [SerializeField] private float acceleration;

    protected override void run(float deltaTime, float elapsedTime) {
      // With initialSpeed 2, acceleration 1, elapsed 3 and deltaTime 0.02, the step is 0.1.
      // MoveTowards never overshoots the target.
      float moveDistance = (initialSpeed + acceleration * elapsedTime) * deltaTime;
      t.position = Vector3.MoveTowards(t.position, target.position, moveDistance);
    }
  }
}
