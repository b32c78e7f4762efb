/*
 * Writes the configured vector into the target's local scale during Awake.
 */
namespace Assets.MiniScripts.TransformSetters {
  public class SetScaleOnAwake : SetTransformOnAwakeBase {
    protected override void mutate() { target.localScale = value; }
  }
}
