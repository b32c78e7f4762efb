/*
 * Writes the configured vector into the target's local position during Awake.
 */
namespace Assets.MiniScripts.TransformSetters {
  public class SetLocalPositionOnAwake : SetTransformOnAwakeBase {
    protected override void mutate() { target.localPosition = value; }
  }
}
