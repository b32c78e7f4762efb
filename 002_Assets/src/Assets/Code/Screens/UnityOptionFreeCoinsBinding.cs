/*
 * A serializable optional free-coins prefab for Unity's inspector.
 */
using System;
using Assets.Code.Screens;
using com.beltelor.TLPLib.unity_serialization;

namespace Assets.Code.Screens {
  [Serializable]
  public class UnityOptionFreeCoinsBinding : UnityOption<FreeCoinsBindingPrefab> {}
}
