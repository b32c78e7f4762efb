/*
 * A ScriptableObject colour entry with a GUID held as serialized bytes and a coin price
 * multiplier; subclasses apply the colour to car part sprites.
 */
using System;
using AdvancedInspector;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.validations;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public abstract class ColorData : ScriptableObject {
    [SerializeField, HideInInspector, NonEmpty, UniqueGuid]
    private byte[] _guid;

    [Inspect, UsedImplicitly]
    public Guid guid { get { return new Guid(_guid); } }
    public ulong guidAsULong { get { return _guid.guidAsULong(); } }
    /// <summary>
    /// Defaults to 1.
    /// </summary>
    [SerializeField] private float _coinPriceMultiplier = 1;
    public float coinPriceMultiplier { get { return _coinPriceMultiplier; } }

    /// <summary>
    /// Each subclass decides how its colour reaches the sprites, using the factory for materials.
    /// </summary>
    public abstract void applyTo(CarPartSpritesBase sprites, ICarMaterialFactory materialFactory);
  }

  [Serializable]
  public class UnityOptionColorData : UnityOption<ColorData> {
    public UnityOptionColorData(Option<ColorData> value) : base(value) {}
  }
}
