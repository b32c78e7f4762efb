/*
 * Models one customizable car part in one colour variant and keeps, in player prefs, whether it is
 * unlocked for certain cars or for all of them. Models come from create, which builds the pref key
 * from the part and colour guids and keeps one model per key in a static cache.
 * createAllColorModels turns a part into one model per colour. A part is usable if it is a default
 * part, if everything in the game is unlocked, or if its stored unlock value covers the car.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Models;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Cars.Customizable {
  public class CarPartModel<Binding> : CarPartModel, IEquatable<CarPartModel<Binding>> where Binding : CarPartBinding {
    /// <summary>
    /// Left holds the unique identifiers of the cars the part is unlocked for, and right is one
    /// flag covering every car. The pref is opened only on the first strict access.
    /// </summary>
    readonly LazyVal<IRxRef<Either<ImmutableHashSet<string>, bool>>> unlockedData;

    /// <summary>
    /// Shared by all models with the same Binding type and keyed by prefKey, so create hands back
    /// the stored model for a key it has already seen.
    /// </summary>
    private static readonly Dictionary<string, CarPartModel<Binding>> cache =
      new Dictionary<string, CarPartModel<Binding>>();

    public readonly CarPartBindingWithColor<Binding> bindingWithColor;
    public string prefKey { get; }
    
    public Binding binding => bindingWithColor.binding;
    public Option<ColorData> colorOpt => bindingWithColor.colorOpt;
    CarPartBinding CarPartModel.binding => binding;

    /// <summary>
    /// A part with no colour uses a colour factor of 1. For example, a base of 100, a part
    /// multiplier of 1.5 and a colour multiplier of 2 give 300.
    /// </summary>
    public float getCoinPrice(BaseCarPartPrice baseCoinPrice) =>
      baseCoinPrice.value * binding.coinPriceMultiplier * colorOpt.fold(() => 1f, c => c.coinPriceMultiplier);

    public static IEnumerable<CarPartModel<Binding>> createAllColorModels(
      Binding partData, Option<ColorData> defaultColor, PartUnlocksForAllCarsCfg partUnlockCfg
    ) {
      // The default colour, when present, is added after the part's own colours. If it also
      // appears in allColors, both entries give the same prefKey and so the same cached model.
      var colors = partData.allColors.Concat(defaultColor).ToImmutableList();

      // With no colours, the part still gets one model with no colour, keyed by the part guid
      // alone. The Select in the other branch is deferred, so create runs whenever the result is
      // enumerated.
      if (!colors.Any())
        return create(new CarPartBindingWithColor<Binding>(partData, F.none<ColorData>()), partUnlockCfg).Yield();
      else
        return colors.Select(color =>
          create(
            new CarPartBindingWithColor<Binding>(partData, color.some()),
            partUnlockCfg
          )
        );
    }

    public static CarPartModel<Binding> create(CarPartBindingWithColor<Binding> binding, PartUnlocksForAllCarsCfg partUnlockCfg) {
      // For part guid A and colour guid B the key is "A|B"; with no colour it is just "A".
      var prefKey = $"{binding.binding.guid}{binding.colorOpt.fold("", color => $"|{color.guid}")}";
      return cache.getOrUpdate(prefKey, () => new CarPartModel<Binding>(binding, partUnlockCfg, prefKey));
    }

    private CarPartModel(
      CarPartBindingWithColor<Binding> bindingWithColor, 
      PartUnlocksForAllCarsCfg partUnlockCfg, 
      string prefKey
    ) {
      this.bindingWithColor = bindingWithColor;
      this.prefKey = prefKey;
      // A true config value starts the pref as the all-cars flag set to false, and otherwise as an
      // empty per-car set. This picks which form later unlocks update.
      unlockedData = F.lazy(() =>
        PrefVal.player.custom(prefKey, 
          partUnlockCfg.value
            ? new Either<ImmutableHashSet<string>, bool>(false)
            : new Either<ImmutableHashSet<string>, bool>(ImmutableHashSet.Create<string>()), CarPartModel_.rw
        )
      );
    }
      
    public IRxVal<bool> isUsableRx(
      CarsSkinModel car, IImmutableSet<CarPartModel> defaultParts, IRxVal<bool> everythingInGameIsUnlocked
    ) {
      // Default parts are usable on every car and never load the pref.
      if (defaultParts.Contains(this)) return RxVal.cached(true);
      return unlockedData.strict
        .map(e => isUnlocked(car, e))
        .zip(everythingInGameIsUnlocked, F.or2);
    }


    /// <summary>
    /// Same rule as isUsableRx, read once. The checks short-circuit, so the pref is loaded only
    /// when neither of the first two holds.
    /// </summary>
    public bool isUsable(CarsSkinModel car, IImmutableSet<CarPartModel> defaultParts, IRxVal<bool> everythingInGameIsUnlocked) => 
      everythingInGameIsUnlocked.value || defaultParts.Contains(this) || isUnlocked(car, unlockedData.strict.value);

    public void unlockPermanentlyForAllCars() {
      unlockedData.strict.value = true;
    }

    /// <summary>
    /// In per-car form the car's identifier is added to the set. In all-cars form the value becomes
    /// true, so unlocking for one car unlocks the part for every car.
    /// </summary>
    public void unlockPermanentlyFor(CarsSkinModel car) {
      unlockedData.strict.value = unlockedData.strict.value.map(
        set => set.Add(car.binding.uniqueIdentifier),
        _ => true
      );
    }

    private static bool isUnlocked(CarsSkinModel car, Either<ImmutableHashSet<string>, bool> pref) =>
      pref.fold(
        set => set.Contains(car.binding.uniqueIdentifier),
        b => b
      );

    public CarPartModel(
      LazyVal<IRxRef<Either<ImmutableHashSet<string>, bool>>> unlockedData, 
      CarPartBindingWithColor<Binding> bindingWithColor, 
      string prefKey
    ) {
      this.unlockedData = unlockedData;
      this.bindingWithColor = bindingWithColor;
      this.prefKey = prefKey;
    }

    public override string ToString() {
      return "CarPartModel(unlockedData: " + 
             this.unlockedData + 
             ", bindingWithColor: " + 
             this.bindingWithColor + 
             ", prefKey: " + 
             this.prefKey + 
             ")";
    }

    public override int GetHashCode() {
      unchecked {
        // Mixes unlockedData, bindingWithColor and prefKey by multiplying by 397 and XOR-ing;
        // unchecked lets the products wrap instead of throwing.
        var num = (0 * 397 ^ (this.unlockedData?.GetHashCode() ?? 0)) * 397;
        var bindingWithColor = this.bindingWithColor;
        var hashCode = bindingWithColor.GetHashCode();
        return (num ^ hashCode) * 397 ^ (this.prefKey == null ? 0 : this.prefKey.GetHashCode());
      }
    }

    public bool Equals(CarPartModel<Binding> other) {
      if (other is null)
        return false;
      if (ReferenceEquals(this, other))
        return true;
      return this.unlockedData.Equals(other.unlockedData) && 
             this.bindingWithColor.Equals(other.bindingWithColor) && 
             string.Equals(this.prefKey, other.prefKey);
    }

    public override bool Equals(object obj) {
      if (obj is null)
        return false;
      if (ReferenceEquals(this, obj))
        return true;
      return obj is CarPartModel<Binding> && Equals((CarPartModel<Binding>) obj);
    }

    public static bool operator ==(CarPartModel<Binding> left, CarPartModel<Binding> right) {
      return object.Equals(left, right);
    }

    public static bool operator !=(CarPartModel<Binding> left, CarPartModel<Binding> right) {
      return !object.Equals(left, right);
    }
  }
}
