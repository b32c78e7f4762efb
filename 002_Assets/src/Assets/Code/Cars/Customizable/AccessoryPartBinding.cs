/*
 * Links a car part asset to its accessory type, which also serves as its general part type; the
 * character view is empty unless a subclass overrides it.
 */
using JetBrains.Annotations;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class AccessoryPartBinding : CarPartBinding {
    [SerializeField, NotNull] AccessoryType _type;

    public AccessoryType specificType => _type;
    public override CarPartType type => specificType;
    public virtual Option<CharacterPartBinding> asCharacter => Option<CharacterPartBinding>.None;
  }
}
