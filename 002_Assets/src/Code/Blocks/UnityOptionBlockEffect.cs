/*
 * Lets the inspector hold an optional BlockEffect prefab reference.
 */
using System;
using com.beltelor.TLPLib.unity_serialization;

namespace Code.Blocks {
  [Serializable] public class UnityOptionBlockEffect : UnityOption<BlockEffect> {}
}
