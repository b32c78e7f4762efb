/*
 * A non-generic serializable type for an optional FinishPlaceCounter, which Unity can store in a
 * field.
 */
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.Utils {
  [System.Serializable]
  public class FinishPlaceCounterOption : UnityOption<FinishPlaceCounter> { }
}
