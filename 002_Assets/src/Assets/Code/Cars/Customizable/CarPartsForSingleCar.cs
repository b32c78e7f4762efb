/*
 * Holds the value types that describe how a car is customized, from the part models a player
 * picked down to the colored bindings that are drawn. PartModelsForSingleCar changes only through
 * its with-methods, each returning a new instance, and partsForSingleCar turns it into a
 * PartsForSingleCar by taking each model's bindingWithColor. CarPartModels groups every model on
 * offer by kind and lists them all together on demand. CarPartSlot, CarSlots and FittingPartsData
 * describe which accessories and parts fit a given car and where accessories go. The sealed
 * classes keep only readonly fields, so any change means building a new instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>
  /// The parts a car is drawn with: its body, the wheels on each side (a car may have none on a
  /// side) and its accessories, each in a color.
  /// </summary>
  public sealed class PartsForSingleCar : IEquatable<PartsForSingleCar> {
    public readonly CarPartBindingWithColor<BodyPartBinding> body;
    /// <summary>
    /// None on a side means the car is drawn with no wheels there; Equals compares these Options
    /// with their own equality.
    /// </summary>
    public readonly Option<CarPartBindingWithColor<WheelPartBinding>> rightWheels, leftWheels;
    public readonly ImmutableHashSet<CarPartBindingWithColor<AccessoryPartBinding>> accessories;

    public PartsForSingleCar(
      CarPartBindingWithColor<BodyPartBinding> body,
      Option<CarPartBindingWithColor<WheelPartBinding>> rightWheels,
      Option<CarPartBindingWithColor<WheelPartBinding>> leftWheels,
      ImmutableHashSet<CarPartBindingWithColor<AccessoryPartBinding>> accessories
    ) {
      this.body = body;
      this.rightWheels = rightWheels;
      this.leftWheels = leftWheels;
      this.accessories = accessories;
    }

    public override string ToString() =>
      $"{nameof(PartsForSingleCar)}({nameof(body)}: {body}, {nameof(rightWheels)}: {rightWheels}, " +
      $"{nameof(leftWheels)}: {leftWheels}, {nameof(accessories)}: {accessories.Count})";

    /// <summary>
    /// Accessories are compared with SetEquals, so their order never matters; a null other, or one
    /// that is not a PartsForSingleCar when called through the object overload, gives false.
    /// </summary>
    public bool Equals(PartsForSingleCar other) =>
      !ReferenceEquals(other, null) && body.Equals(other.body) && rightWheels.Equals(other.rightWheels)
      && leftWheels.Equals(other.leftWheels) && accessories.SetEquals(other.accessories);

    public override bool Equals(object obj) => Equals(obj as PartsForSingleCar);

    /// <summary>
    /// Folds the fields together with the multiplier 397, and unchecked lets the products wrap
    /// instead of throwing. For example, a body hash of 1 and a right wheels hash of 2 give (1 *
    /// 397) ^ 2 = 399 after the second step.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        var hash = body.GetHashCode();
        hash = (hash * 397) ^ rightWheels.GetHashCode();
        hash = (hash * 397) ^ leftWheels.GetHashCode();
        // Only the set's size goes in, so equal sets in any order give the same hash; different
        // sets of the same size may collide, and Equals then tells them apart.
        hash = (hash * 397) ^ accessories.Count;
        return hash;
      }
    }
  }

  /// <summary>The part models a player picked for a car; saved with the car.</summary>
  public sealed class PartModelsForSingleCar : IEquatable<PartModelsForSingleCar> {
    public readonly CarPartModel<BodyPartBinding> body;
    public readonly Option<CarPartModel<WheelPartBinding>> rightWheels, leftWheels;
    public readonly ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories;

    public PartModelsForSingleCar(
      CarPartModel<BodyPartBinding> body,
      Option<CarPartModel<WheelPartBinding>> rightWheels,
      Option<CarPartModel<WheelPartBinding>> leftWheels,
      ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories
    ) {
      this.body = body;
      this.rightWheels = rightWheels;
      this.leftWheels = leftWheels;
      this.accessories = accessories;
    }

    /// <summary>
    /// Each with-method copies the untouched fields into a new instance and leaves this one as it
    /// was.
    /// </summary>
    public PartModelsForSingleCar withBody(CarPartModel<BodyPartBinding> body) =>
      new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

    public PartModelsForSingleCar withWheels(
      Option<CarPartModel<WheelPartBinding>> rightWheels, Option<CarPartModel<WheelPartBinding>> leftWheels
    ) => new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

    public PartModelsForSingleCar withAccessories(ImmutableHashSet<CarPartModel<AccessoryPartBinding>> accessories) =>
      new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories);

    /// <summary>
    /// Each wheel Option is mapped, so a side that is None stays None. Accessories go into a new
    /// hash set, so two models that share a bindingWithColor end up as one entry.
    /// </summary>
    public PartsForSingleCar partsForSingleCar() => new PartsForSingleCar(
      body.bindingWithColor,
      rightWheels.map(_ => _.bindingWithColor),
      leftWheels.map(_ => _.bindingWithColor),
      accessories.Select(_ => _.bindingWithColor).ToImmutableHashSet()
    );

    public override string ToString() =>
      $"{nameof(PartModelsForSingleCar)}({nameof(body)}: {body.prefKey}, {nameof(accessories)}: {accessories.Count})";

    /// <summary>
    /// The static object.Equals is used for body, so two null bodies count as equal and a null on
    /// one side gives false instead of throwing.
    /// </summary>
    public bool Equals(PartModelsForSingleCar other) =>
      !ReferenceEquals(other, null) && Equals(body, other.body) && rightWheels.Equals(other.rightWheels)
      && leftWheels.Equals(other.leftWheels) && accessories.SetEquals(other.accessories);

    public override bool Equals(object obj) => Equals(obj as PartModelsForSingleCar);

    public override int GetHashCode() {
      unchecked {
        // A null body hashes as 0, which matches Equals treating two null bodies as equal.
        var hash = body == null ? 0 : body.GetHashCode();
        hash = (hash * 397) ^ rightWheels.GetHashCode();
        hash = (hash * 397) ^ leftWheels.GetHashCode();
        hash = (hash * 397) ^ accessories.Count;
        return hash;
      }
    }

    /// <summary>
    /// The two-argument Equals here is the static object.Equals. It returns true for the same
    /// reference and false when only one side is null, and otherwise calls the overridden Equals,
    /// so null operands on either side are handled.
    /// </summary>
    public static bool operator ==(PartModelsForSingleCar a, PartModelsForSingleCar b) => Equals(a, b);
    public static bool operator !=(PartModelsForSingleCar a, PartModelsForSingleCar b) => !Equals(a, b);
  }

  /// <summary>Every part model on offer, by kind of part.</summary>
  public sealed class CarPartModels {
    public readonly ImmutableList<CarPartModel<BodyPartBinding>> bodyPartModels;
    public readonly ImmutableList<CarPartModel<WheelPartBinding>> wheelPartModels;
    public readonly ImmutableList<CarPartModel<AccessoryPartBinding>> accessoryPartModels;
    public readonly LazyVal<IEnumerable<CarPartModel>> all;

    public CarPartModels(
      ImmutableList<CarPartModel<BodyPartBinding>> bodyPartModels,
      ImmutableList<CarPartModel<WheelPartBinding>> wheelPartModels,
      ImmutableList<CarPartModel<AccessoryPartBinding>> accessoryPartModels
    ) {
      this.bodyPartModels = bodyPartModels;
      this.wheelPartModels = wheelPartModels;
      this.accessoryPartModels = accessoryPartModels;
      // The combined list is built only on first use, with bodies first, then wheels, then
      // accessories, each seen as the non-generic CarPartModel. It reads the constructor
      // arguments, which are the same lists the fields hold.
      all = F.lazy(() =>
        bodyPartModels.Cast<CarPartModel>()
          .Concat(wheelPartModels)
          .Concat(accessoryPartModels)
          .ToImmutableList()
          .AsEnumerable()
      );
    }

    /// <summary>Both sets of models; a model in both is kept once.</summary>
    public static CarPartModels operator +(CarPartModels a, Option<CarPartModels> maybeB) =>
      maybeB.fold(a, b => new CarPartModels(
        a.bodyPartModels.AddRange(b.bodyPartModels.Except(a.bodyPartModels)),
        a.wheelPartModels.AddRange(b.wheelPartModels.Except(a.wheelPartModels)),
        a.accessoryPartModels.AddRange(b.accessoryPartModels.Except(a.accessoryPartModels))
      ));

    public override string ToString() =>
      $"{nameof(CarPartModels)}(bodies: {bodyPartModels.Count}, wheels: {wheelPartModels.Count}, " +
      $"accessories: {accessoryPartModels.Count})";
  }

  /// <summary>A place on a car that takes one accessory of the given types.</summary>
  [Serializable]
  public class CarPartSlot {
    [SerializeField] CarPartType[] _types = new CarPartType[0];
    [SerializeField] Transform _placement;

    public CarPartType[] types => _types;
    public Transform placement => _placement;

    /// <summary>
    /// A slot whose types array is empty fits no type.
    /// </summary>
    public bool canFit(CarPartType type) => _types.Contains(type);
  }

  /// <summary>The accessory slots of a car.</summary>
  public sealed class CarSlots {
    public readonly ImmutableArray<CarPartSlot> slots;

    public CarSlots(ImmutableArray<CarPartSlot> slots) { this.slots = slots; }

    /// <summary>
    /// Returns the first slot in array order that fits the type. FirstOrDefault yields null when no
    /// slot fits, and that null goes to F.opt.
    /// </summary>
    public Option<CarPartSlot> getSlotForType(CarPartType type) =>
      F.opt(slots.FirstOrDefault(slot => slot.canFit(type)));

    public override string ToString() => $"{nameof(CarSlots)}({slots.Length})";
  }

  /// <summary>For a car: the part models of each type that fit it, and its slots.</summary>
  public sealed class FittingPartsData {
    /// <summary>
    /// Each dictionary is keyed by part type and holds, for that type, the set of models that fit
    /// the car.
    /// </summary>
    public readonly IDictionary<CarPartType, ImmutableHashSet<CarPartModel<WheelPartBinding>>> wheels;
    public readonly IDictionary<CarPartType, ImmutableHashSet<CarPartModel<AccessoryPartBinding>>> accessories;
    public readonly IDictionary<CarPartType, ImmutableHashSet<CarPartModel<BodyPartBinding>>> bodies;
    public readonly CarSlots accessorySlots;

    public FittingPartsData(
      IDictionary<CarPartType, ImmutableHashSet<CarPartModel<WheelPartBinding>>> wheels,
      IDictionary<CarPartType, ImmutableHashSet<CarPartModel<AccessoryPartBinding>>> accessories,
      IDictionary<CarPartType, ImmutableHashSet<CarPartModel<BodyPartBinding>>> bodies,
      CarSlots accessorySlots
    ) {
      this.wheels = wheels;
      this.accessories = accessories;
      this.bodies = bodies;
      this.accessorySlots = accessorySlots;
    }

    public override string ToString() =>
      $"{nameof(FittingPartsData)}(wheels: {wheels.Count}, accessories: {accessories.Count}, bodies: {bodies.Count})";
  }
}
