/*
 * Links a car part asset to its body type, which also serves as its general part type, and records
 * whether the body has an open roof.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class BodyPartBinding : CarPartBinding {
    [SerializeField, NotNull] BodyType _type;
    [SerializeField] bool _hasOpenRoof;

    public BodyType specificType => _type;
    public override CarPartType type => specificType;
    public bool hasOpenRoof => _hasOpenRoof;
  }
}
