/*
 * Firing calls the subclass's applyFore, which can use randomForceToBody for a random vector
 * inside the from–to box.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  abstract class RandomForceBase : CodeEvent {
    [SerializeField] Vector2 from;
    [SerializeField] Vector2 to;

    protected abstract void applyFore();

    public override void onEvent() {
      applyFore();
    }

    protected Vector2 randomForceToBody() {
      // Each axis is drawn on its own, so from (0,2) to (4,6) gives x in 0–4 and y in 2–6.
      return (new Vector2(
        Random.Range(from.x, to.x),
        Random.Range(from.y, to.y)
      ));
    }
  }
}
