/*
 * Turns the object each frame by the rotation vector scaled by time elapsed on the chosen time
 * scale, and can restore the starting local rotation.
 */
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using UnityEngine;

namespace com.beltelor.ObroVia.Components {
  public class RotateAnimation : MonoBehaviour, IMB_Start, IMB_Update {
    public Vector3 rotation;
    public Space space = Space.Self;
    public TimeScale timeScale = TimeScale.Unity;

    Quaternion initial;
    float lastNow;

    public void Start() {
      initial = transform.localRotation;
      // Seeding lastNow here makes the first Update's delta one frame of time, not the clock's
      // whole value.
      lastNow = timeScale.now();
    }

    public void Update() {
      var now = timeScale.now();
      var delta = now - lastNow;
      lastNow = now;
      // Rotate takes Euler degrees, so a rotation of (0, 90, 0) with a delta of 0.5 turns 45
      // degrees about Y.
      transform.Rotate(rotation * delta, space);
    }

    [PublicAPI]
    public void reset() {
      transform.localRotation = initial;
    }
  }
}
