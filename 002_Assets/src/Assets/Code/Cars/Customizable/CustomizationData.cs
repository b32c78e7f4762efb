/*
 * Serializable holder for the customization prefabs asset, together with a concrete optional type
 * of it that Unity can serialize.
 */
using System;
using JetBrains.Annotations;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  [Serializable]
  public class CustomizationData {
    [SerializeField, NotNull] CarCustomizationPrefabs _customizationPrefabs;

    public CarCustomizationPrefabs customizationPrefabs => _customizationPrefabs;
  }

  [Serializable]
  public class UnityOptionCustomizationData : UnityOption<CustomizationData> { }
}
