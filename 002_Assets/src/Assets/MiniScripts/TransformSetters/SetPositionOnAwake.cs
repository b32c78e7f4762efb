/*
 * Writes the configured vector into the target's world position during Awake.
 */
namespace Assets.MiniScripts.TransformSetters {
  public class SetPositionOnAwake : SetTransformOnAwakeBase {
    protected override void mutate() { target.position = value; }
  }
}
