/*
 * Describes a car's look and builds it from part prefabs. A Loader collects the body, wheel and
 * accessory bindings of a PartsForSingleCar and loads each distinct prefab once, either right away
 * or as a Future. It returns a SpawnCarParts delegate, and calling that delegate on a CarSprites
 * runs spawn, which replaces the earlier parts with new instances. The serialized defaults feed
 * defaultCarParts and allDefaultPartModels, and the icon offset and scale place the car in menus.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Weapons;
using com.beltelor.ObroVia.Data;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.ResourceReference;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The look of a car: where its body, wheels and accessories go, the parts it has by default and
  /// the parts it can be customized with. Parts are prefabs loaded on demand and spawned into an
  /// instance of this prefab.
  /// </summary>
  public class CarSprites : MonoBehaviour {
    /// <summary>Spawns the loaded parts into a car's sprites.</summary>
    public delegate void SpawnCarParts(CarSprites target);

    public class LoaderArgs {
      public readonly PartsForSingleCar parts;
      public readonly Option<UnityLayer> layer;
      public readonly ICarMaterialFactory materialFactory;

      public LoaderArgs(PartsForSingleCar parts, Option<UnityLayer> layer, ICarMaterialFactory materialFactory) {
        this.parts = parts;
        this.layer = layer;
        this.materialFactory = materialFactory;
      }
    }

    /// <summary>Loads the prefabs of the parts; the result spawns them into a car.</summary>
    public class Loader : IAssetLoader<SpawnCarParts> {
      readonly LoaderArgs args;

      public Loader(LoaderArgs args) { this.args = args; }

      public SpawnCarParts loadSync() {
        // Distinct loads a binding shared by several parts, such as one wheel binding on every
        // wheel, only once. Without it ToDictionary would throw on the repeated key.
        var prefabs = allBindings(args.parts).Distinct().ToDictionary(b => b, b => b.partLoader.loadSync());
        return target => target.spawn(args, b => prefabs[b]);
      }

      public Future<SpawnCarParts> loadAsync(LoadPriority priority) {
        // The bindings are fixed in an array so that loaded[i] can be matched to bindings[i]. For
        // example, a body plus four wheels sharing one binding gives two loads.
        var bindings = allBindings(args.parts).Distinct().ToArray();
        return bindings
          .Select(b => b.partLoader.loadAsync(priority))
          .sequence()
          .map(loaded => {
            var prefabs = new Dictionary<CarPartBinding, CarPartSprites>();
            for (var i = 0; i < bindings.Length; i++) prefabs[bindings[i]] = loaded[i];
            return (SpawnCarParts) (target => target.spawn(args, b => prefabs[b]));
          });
      }
    }

    /// <summary>
    /// Yields the body, then right wheels, left wheels and accessories, with repeats left in;
    /// callers remove the duplicates.
    /// </summary>
    static IEnumerable<CarPartBinding> allBindings(PartsForSingleCar parts) {
      yield return parts.body.binding;
      foreach (var w in parts.rightWheels) yield return w.binding;
      foreach (var w in parts.leftWheels) yield return w.binding;
      foreach (var a in parts.accessories) yield return a.binding;
    }

    /// <summary>Where a part is put on the car.</summary>
    [Serializable]
    public class PartPlacement {
      [SerializeField] Transform _placementSpot;
      public Transform placementSpot => _placementSpot;
    }

    /// <summary>
    /// A closed subclass, since the engine cannot serialize the open generic. None on a side means
    /// no wheels are placed there.
    /// </summary>
    [Serializable] public class TransformsOption : UnityOption<Transform[]> {}

    [Serializable]
    struct WeaponPosition {
      public Weapon weapon;
      public Transform position;
    }

    [SerializeField, NotNull] BodyPartBinding _defaultBody;
    [SerializeField] UnityOptionColorData _defaultBodyColor;
    [SerializeField] WheelPartBinding _defaultWheels;
    [SerializeField] UnityOptionColorData _defaultWheelsColor;
    [SerializeField] AccessoryPartBinding[] _defaultAccessories = new AccessoryPartBinding[0];
    /// <summary>Parts this car can be customized with, beside the ones all cars share.</summary>
    [SerializeField] CarPartGroup[] _partGroups = new CarPartGroup[0];
    [SerializeField, NotNull] PartPlacement _bodyPlacement;
    [SerializeField, NotNull] TransformsOption _rightWheelPlacements, _leftWheelPlacements;
    /// <summary>
    /// spawn picks one of these slots for each accessory, chosen by the binding's type.
    /// </summary>
    [SerializeField] CarPartSlot[] _slots = new CarPartSlot[0];
    [SerializeField] WeaponPosition[] _weaponPositions = new WeaponPosition[0];
    [SerializeField] Vector2 _uiIconOffset;
    [SerializeField] float _iconScaleFactor = 1;

    /// <summary>
    /// Instances from the last spawn; the next spawn destroys them.
    /// </summary>
    readonly List<CarPartSprites> spawned = new List<CarPartSprites>();

    public PartPlacement bodyPlacement => _bodyPlacement;
    /// <summary>The parts spawned into this car.</summary>
    public IReadOnlyList<CarPartSprites> parts => spawned;
    public UnityOption<Transform[]> rightWheelPlacements => _rightWheelPlacements;
    public UnityOption<Transform[]> leftWheelPlacements => _leftWheelPlacements;
    public CarSlots allSlots => new CarSlots(_slots.ToImmutableArray());
    public Vector2 uiIconOffset => _uiIconOffset;
    public float iconScaleFactor => _iconScaleFactor;

    /// <summary>
    /// A field the engine has not filled in reads as None, so no color is applied.
    /// </summary>
    static Option<ColorData> colorOf(UnityOptionColorData color) => color == null ? Option<ColorData>.None : color.value;

    /// <summary>The parts the car comes with.</summary>
    public PartsForSingleCar defaultCarParts() {
      // If no default wheels are set, both sides are None. Otherwise each side with placements
      // gets the wheel, and a side without placements gets None.
      var wheels = F.opt(_defaultWheels).map(w => new CarPartBindingWithColor<WheelPartBinding>(w, colorOf(_defaultWheelsColor)));
      return new PartsForSingleCar(
        new CarPartBindingWithColor<BodyPartBinding>(_defaultBody, colorOf(_defaultBodyColor)),
        _rightWheelPlacements.value.flatMap(_ => wheels),
        _leftWheelPlacements.value.flatMap(_ => wheels),
        _defaultAccessories
          .Select(a => new CarPartBindingWithColor<AccessoryPartBinding>(a, Option<ColorData>.None))
          .ToImmutableHashSet()
      );
    }

    /// <summary>The models of every part this car offers, in every color of each part.</summary>
    public CarPartModels allDefaultPartModels(PartUnlocksForAllCarsCfg cfg) {
      // Drops unset bindings through the engine's object truth test, then removes duplicates.
      var bindings = _partGroups.SelectMany(g => g.parts)
        .Concat(new CarPartBinding[] { _defaultBody, _defaultWheels })
        .Concat(_defaultAccessories)
        .Where(b => b)
        .Distinct()
        .ToArray();
      // Passes each binding of type B to createAllColorModels with the car's default color for
      // that kind of part, then flattens the results.
      ImmutableList<CarPartModel<B>> models<B>(Option<ColorData> defaultColor) where B : CarPartBinding =>
        bindings.OfType<B>()
          .SelectMany(b => CarPartModel<B>.createAllColorModels(b, defaultColor, cfg))
          .ToImmutableList();
      return new CarPartModels(
        models<BodyPartBinding>(colorOf(_defaultBodyColor)),
        models<WheelPartBinding>(colorOf(_defaultWheelsColor)),
        models<AccessoryPartBinding>(Option<ColorData>.None)
      );
    }

    /// <summary>Loads the parts' prefabs now and spawns them into this car.</summary>
    public void spawnCarParts(LoaderArgs args) => new Loader(args).loadSync()(this);

    /// <summary>
    /// Old instances are destroyed and the list is cleared first, so repeated calls leave only the
    /// newest set of parts.
    /// </summary>
    void spawn(LoaderArgs args, Func<CarPartBinding, CarPartSprites> prefabFor) {
      foreach (var part in spawned) if (part) Destroy(part.gameObject);
      spawned.Clear();

      void place<B>(CarPartBindingWithColor<B> part, Transform parent) where B : CarPartBinding {
        // A missing spot puts the part under the car's root. false keeps the prefab's local
        // position, rotation and scale under its parent.
        var instance = Instantiate(prefabFor(part.binding), parent ? parent : transform, false);
        foreach (var color in part.colorOpt) color.applyTo(instance, args.materialFactory);
        foreach (var layer in args.layer) instance.gameObject.setLayerRecursively(layer.index);
        instance.init();
        spawned.Add(instance);
      }

      place(args.parts.body, _bodyPlacement == null ? null : _bodyPlacement.placementSpot);
      // One wheel instance goes on every spot of a side. For example, three right spots give three
      // copies.
      foreach (var wheels in args.parts.rightWheels)
        foreach (var placements in _rightWheelPlacements.value)
          foreach (var placement in placements) place(wheels, placement);
      foreach (var wheels in args.parts.leftWheels)
        foreach (var placements in _leftWheelPlacements.value)
          foreach (var placement in placements) place(wheels, placement);
      var slots = allSlots;
      // An accessory whose type has no slot goes under the root.
      foreach (var accessory in args.parts.accessories)
        place(accessory, slots.getSlotForType(accessory.binding.type).fold((Transform) null, s => s.placement));
    }

    /// <summary>The spawned parts show as they do in menus.</summary>
    public void initUi() {
      foreach (var part in spawned) if (part) part.initUi();
    }

    /// <summary>
    /// With no match, the default struct has a null position, which becomes None. If several
    /// entries name the same weapon, the first one wins.
    /// </summary>
    public Option<Transform> getWeaponPosition(Weapon weapon) =>
      F.opt(_weaponPositions.FirstOrDefault(p => p.weapon == weapon).position);

    public void applyIconScale() => transform.localScale = Vector3.one * _iconScaleFactor;

    public void applyIconOffsetAndScale() {
      // The offset is multiplied by the icon factor. An offset of (1, 2) with factor 1.5 gives a
      // local position of (1.5, 3) and a scale of 1.5 on every axis.
      transform.localPosition = (Vector3) _uiIconOffset * _iconScaleFactor;
      applyIconScale();
    }
  }
}
