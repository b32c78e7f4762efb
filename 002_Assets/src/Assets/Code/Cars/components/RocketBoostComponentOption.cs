/*
 * Serializable optional field type that holds a RocketBoostComponent reference.
 */
using System;
using com.beltelor.TLPLib.unity_serialization;

namespace Assets.Code.Cars.components {
  [Serializable]
  public class RocketBoostComponentOption : UnityOption<RocketBoostComponent> {}
}
