/*
 * Serializable option wrapper that lets an optional finish binding reference be stored.
 */
using System;
using com.beltelor.TLPLib.unity_serialization;

namespace Code.Blocks {
  [Serializable] public class UnityOptionMinecraftFinishBinding: UnityOption<MinecraftFinishBinding> { }
}
