/*
 * On every frame, sets the particle system's start rotation to the transform's negated z angle in
 * radians, so 90° gives about -1.571.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
[RequireComponent(typeof(ParticleSystem))]
public class ParticleAutoRotate : MonoBehaviour, IMB_Awake, IMB_Update {
  ParticleSystem.MainModule ps;
  Transform t;

  public void Awake() {
    ps = GetComponent<ParticleSystem>().main;
    t = transform;
  }

  public void Update() {
      ps.startRotation = (float)(-t.rotation.eulerAngles.z * Mathf.Deg2Rad);
  }
}
}
