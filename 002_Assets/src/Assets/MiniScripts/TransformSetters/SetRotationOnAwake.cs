/*
 * Writes the configured vector into the target's local Euler angles, in degrees, during Awake.
 */
namespace Assets.MiniScripts.TransformSetters {
  public class SetRotationOnAwake : SetTransformOnAwakeBase {
    protected override void mutate() { target.localEulerAngles = value; }
  }
}
