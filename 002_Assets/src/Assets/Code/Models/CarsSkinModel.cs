/*
 * Builds one model per car binding that tracks whether the car is unlocked and which parts it
 * carries. The unlock flag lives in player prefs and is ORed with a game-wide unlock signal. When
 * customization data is present, the chosen body, wheels and accessories are saved in player prefs
 * as part keys, and the parts in use follow that saved value. When nothing is saved, or without
 * customization data, the sprites' default parts are used. updateCar writes the same saved state
 * that the parts in use are derived from.
 */
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Init;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;

namespace Assets.Code.Models {
  public class CarsSkinModel {
    private readonly Option<Customization> customization;
    private readonly PrefVal<bool> _isUnlocked;

    public readonly IRxVal<bool> isUnlocked;
    public readonly CarBinding binding;
    public readonly CurrentlyUsedCarParts currentCarParts;

    public delegate CarsSkinModel Factory(CarBinding binding);

    public static Factory createFactory(
      Option<ModelsInitPart.CustomizationInitData> customizationData,
      IRxVal<bool> everythingInGameUnlocked
    ) {
      var cache = new Dictionary<CarBinding, CarsSkinModel>();
      // getOrUpdate creates a model only on the first request for a binding and returns the cached
      // one afterwards, so all callers share one set of pref values per car.
      return binding => cache.getOrUpdate(binding, () =>
        new CarsSkinModel(binding, customizationData, everythingInGameUnlocked)
      );
    }

    private CarsSkinModel(
      CarBinding binding,
      Option<ModelsInitPart.CustomizationInitData> customizationData,
      IRxVal<bool> everythingInGameUnlocked
    ) {
      // Assigned first because carSprites, used by the customization branch below, reads binding.
      this.binding = binding;
      // Stored under "car-permanent|" plus the binding's unique identifier, defaulting to false
      // until unlockPermanently runs.
      _isUnlocked = PrefVal.player.boolean($"car-permanent|{binding.uniqueIdentifier}", false);
      // True while either the stored flag or the game-wide flag is true, and updates when either
      // changes.
      isUnlocked = _isUnlocked.zip(everythingInGameUnlocked, F.or2);

      (customization, currentCarParts) = customizationData.fold(
        () => F.t(F.none<Customization>(), new CurrentlyUsedCarParts(RxVal.a(carSprites.defaultCarParts()))),
        data => {
          // Saved parts are keyed by the bare unique identifier and default to none; the
          // serializer resolves stored keys against the sprites' default parts plus the shared
          // parts from the init data.
          var parts = PrefVal.player.custom(
            binding.uniqueIdentifier,
            F.none<PartModelsForSingleCar>(),
            savedCarRw(getAllParts(carSprites, data.some(), data.cfg.partUnlocksForAllCarsCfg))
          );
          // None, meaning nothing saved yet, maps to the sprites' default parts, so the parts in
          // use always have a value.
          IRxVal<PartsForSingleCar> currentAndSavedParts =
            parts.map(maybePartModel => maybePartModel.fold(
              carSprites.defaultCarParts,
              a => a.partsForSingleCar()
            ));
          var currentlyUsedCarParts = new CurrentlyUsedCarParts(currentAndSavedParts);
          var currentSavedCarParts = new CurrentSavedCarParts(parts);

          return F.t(
            new Customization(
              data, currentSavedCarParts
            ).some(),
            currentlyUsedCarParts
          );
        }
      );
    }

    CarSprites carSprites => binding.sprites;

    /// <summary>
    /// Writes true and persists it at once; isUnlocked then reports true.
    /// </summary>
    public void unlockPermanently() {
      _isUnlocked.value = true;
      _isUnlocked.save();
    }

    [PublicAPI]
    public FittingPartsData getFittingPartData(CarSprites sprites, PartUnlocksForAllCarsCfg cfg) {
      // Uses the given sprites and cfg rather than this binding's, adding shared parts only when
      // customization data exists.
      var parts = getAllParts(sprites, customization.map(a => a.initData), cfg);

      var allSlots = sprites.allSlots;
      return new FittingPartsData(
        getFittingPartsForType(parts.wheelPartModels, allSlots),
        getFittingPartsForType(parts.accessoryPartModels, allSlots),
        getFittingPartsForType(parts.bodyPartModels, allSlots),
        allSlots
      );
    }

    [PublicAPI]
    public void updateCar(PartModelsForSingleCar partModels) {
      // Iterates over an Option, so this does nothing without customization data; with it, the new
      // value also flows into currentCarParts through the mapping set up in the constructor.
      foreach (var c in customization) {
        c.currentSavedCarParts.parts.value = partModels.some();
      }
    }

    /// <summary>
    /// Default parts for the sprites, combined with the shared part models when init data is
    /// present.
    /// </summary>
    private static CarPartModels getAllParts(
      CarSprites sprites, Option<ModelsInitPart.CustomizationInitData> initData,
      PartUnlocksForAllCarsCfg cfg
    ) =>
      sprites.allDefaultPartModels(cfg) + initData.map(a => a.sharedCarPartModels);

    /// <summary>
    /// Wraps the pref holding the saved parts; equality and hashing delegate to that pref.
    /// </summary>
    public struct CurrentSavedCarParts : System.IEquatable<CurrentSavedCarParts> {
      public readonly PrefVal<Option<PartModelsForSingleCar>> parts;

      public CurrentSavedCarParts(PrefVal<Option<PartModelsForSingleCar>> parts) {
        this.parts = parts;
      }

      public override string ToString() => $"CurrentSavedCarParts(parts: {parts})";

      /// <summary>
      /// unchecked(0 * 397) is 0 and 0 ^ h is h, so the hash is the pref's own hash, or 0 for null.
      /// </summary>
      public override int GetHashCode() => unchecked(0 * 397) ^ (parts != null ? parts.GetHashCode() : 0);

      public bool Equals(CurrentSavedCarParts other) => EqualityComparer<PrefVal<Option<PartModelsForSingleCar>>>.Default.Equals(parts, other.parts);

      public override bool Equals(object obj) {
        if (obj == null) return false;
        return obj is CurrentSavedCarParts && Equals((CurrentSavedCarParts) obj);
      }

      public static bool operator ==(CurrentSavedCarParts left, CurrentSavedCarParts right) => left.Equals(right);

      public static bool operator !=(CurrentSavedCarParts left, CurrentSavedCarParts right) => !left.Equals(right);
    }

    public struct CurrentlyUsedCarParts : System.IEquatable<CurrentlyUsedCarParts> {
      public readonly IRxVal<PartsForSingleCar> parts;

      public CurrentlyUsedCarParts(IRxVal<PartsForSingleCar> parts) {
        this.parts = parts;
      }

      public override string ToString() => $"CurrentlyUsedCarParts(parts: {parts})";

      public override int GetHashCode() => unchecked(0 * 397) ^ (parts != null ? parts.GetHashCode() : 0);

      public bool Equals(CurrentlyUsedCarParts other) => EqualityComparer<IRxVal<PartsForSingleCar>>.Default.Equals(parts, other.parts);

      public override bool Equals(object obj) {
        if (obj == null) return false;
        return obj is CurrentlyUsedCarParts && Equals((CurrentlyUsedCarParts) obj);
      }

      public static bool operator ==(CurrentlyUsedCarParts left, CurrentlyUsedCarParts right) => left.Equals(right);

      public static bool operator !=(CurrentlyUsedCarParts left, CurrentlyUsedCarParts right) => !left.Equals(right);
    }

    /// <summary>
    /// Pairs the customization init data with the pref that stores this car's saved parts.
    /// </summary>
    public class Customization : System.IEquatable<Customization> {
      public readonly ModelsInitPart.CustomizationInitData initData;
      public readonly CurrentSavedCarParts currentSavedCarParts;

      public Customization(
        ModelsInitPart.CustomizationInitData initData,
        CurrentSavedCarParts currentSavedCarParts
      ) {
        this.initData = initData;
        this.currentSavedCarParts = currentSavedCarParts;
      }

      public override string ToString() => $"Customization(initData: {initData}, currentSavedCarParts: {currentSavedCarParts})";

      /// <summary>
      /// Combines as h(initData) * 397 ^ h(saved parts); multiplication binds before XOR.
      /// </summary>
      public override int GetHashCode() => unchecked((EqualityComparer<ModelsInitPart.CustomizationInitData>.Default.GetHashCode(initData)) * 397) ^ (EqualityComparer<CurrentSavedCarParts>.Default.GetHashCode(currentSavedCarParts));

      public bool Equals(Customization other) {
        if (other == null) return false;
        if (ReferenceEquals(this, other)) return true;
        if (!EqualityComparer<ModelsInitPart.CustomizationInitData>.Default.Equals(initData, other.initData)) return false;
        return EqualityComparer<CurrentSavedCarParts>.Default.Equals(currentSavedCarParts, other.currentSavedCarParts);
      }

      public override bool Equals(object obj) {
        if (obj == null) return false;
        if (ReferenceEquals(this, obj)) return true;
        return obj is Customization && Equals((Customization) obj);
      }

      public static bool operator ==(Customization left, Customization right) => object.Equals(left, right);
      public static bool operator !=(Customization left, Customization right) => !object.Equals(left, right);
    }

    /// <summary>
    /// Keeps parts whose type fits at least one slot and groups them by type into immutable sets. A
    /// type no slot accepts gets no key at all rather than an empty set, and equal parts collapse
    /// to one entry.
    /// </summary>
    private static IDictionary<CarPartType, ImmutableHashSet<CarPartModel<Binding>>> getFittingPartsForType<Binding>(
      IEnumerable<CarPartModel<Binding>> parts, CarSlots allSlots
    ) where Binding : CarPartBinding {
      return parts
        .Where(part => allSlots.slots.Any(s => s.canFit(part.binding.type)))
        .GroupBy(
          part => part.binding.type,
          part => part,
          (type, group) => F.kv(type, group.ToImmutableHashSet())
        )
        .toDict();
    }

    /// <summary>
    /// Writes a part as its prefKey string; reading looks up the part in the given list whose
    /// prefKey matches the stored string.
    /// </summary>
    private static ISerializedRW<CarPartModel<Binding>> carPartDataRw<Binding>(
      IEnumerable<CarPartModel<Binding>> parts
    ) where Binding : CarPartBinding {
      return SerializedRW.str.map(
      savedKey => parts.find(part => part.prefKey == savedKey),
      part => part.prefKey
      );
    }

    /// <summary>
    /// Same mapping, allowing no part.
    /// </summary>
    private static ISerializedRW<Option<CarPartModel<Binding>>> carPartDataOptRw<Binding>(
      IEnumerable<CarPartModel<Binding>> parts
    ) where Binding : CarPartBinding =>
      carPartDataRw(parts).opt();

    /// <summary>
    /// Same mapping for a set of parts, as used for accessories.
    /// </summary>
    private static ISerializedRW<ImmutableHashSet<CarPartModel<Binding>>> partsRw<Binding>(
      IEnumerable<CarPartModel<Binding>> parts
    ) where Binding : CarPartBinding =>
      carPartDataRw(parts).immutableHashSet();

    /// <summary>
    /// Body is required, each wheel side optional, accessories a set. The getters must follow the
    /// constructor's argument order, or values would land in the wrong fields after a save and
    /// reload. The outer opt matches the pref's default of none.
    /// </summary>
    private static ISerializedRW<Option<PartModelsForSingleCar>> savedCarRw(CarPartModels parts) {
      // Built once and reused for both wheel sides, since both resolve against the same wheel
      // list.
      var wheelsRw = carPartDataOptRw(parts.wheelPartModels);
      return SerializedRW.and(
        carPartDataRw(parts.bodyPartModels),
        wheelsRw,
        wheelsRw,
        partsRw(parts.accessoryPartModels),
        (body, rightWheels, leftWheels, accessories) =>
          new PartModelsForSingleCar(body, rightWheels, leftWheels, accessories),
        p => p.body,
        p => p.rightWheels,
        p => p.leftWheels,
        p => p.accessories
      ).opt();
    }
  }
}
