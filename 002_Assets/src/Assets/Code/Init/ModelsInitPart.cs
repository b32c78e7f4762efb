/*
 * Builds the game's model layer at startup: one car skin model per distinct car, world models that
 * a display mode may reorder or trim, optional weapon upgrade data, and the reactive rules that
 * unlock worlds, report analytics and submit achievements. All the work happens in the
 * constructor, split into timed frame scopes, one per stage. Subscriptions are registered with a
 * private tracker. Debug console commands are added through handlers that run on each console show
 * and capture the finished models. The first world is unlocked temporarily, so the resulting world
 * list must not be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Weapons;
using Code;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.u3d_gps_bridge;
using System.Collections.Immutable;
using static Assets.Code.Models.CarsSkinModel;

namespace Assets.Code.Init {
  public class ModelsInitPart {
    /// <summary>
    /// Holds every car skin model built for the game, with no duplicate car bindings.
    /// </summary>
    public struct AllCars {
      public readonly ImmutableArray<CarsSkinModel> models;
      public AllCars(ImmutableArray<CarsSkinModel> models) { this.models = models; }
    }

    /// <summary>
    /// Pairs a customization config with the part models shared across cars; equality compares both
    /// fields.
    /// </summary>
    public struct CustomizationInitData : IEquatable<CustomizationInitData> {
      public readonly CarCustomizationCfg cfg;
      public readonly CarPartModels sharedCarPartModels;
      public CustomizationInitData(CarCustomizationCfg cfg, CarPartModels sharedCarPartModels) {
        this.cfg = cfg;
        this.sharedCarPartModels = sharedCarPartModels;
      }

      public override string ToString() =>
        $"CustomizationInitData(cfg: {cfg}, sharedCarPartModels: {sharedCarPartModels})";

      /// <summary>
      /// Combines the two field hashes with the multiplier 397; since hash starts at 0, the first
      /// step yields just cfg's hash, and null part models add 0.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hash = 0;
          hash = (hash * 397) ^ cfg.GetHashCode();
          hash = (hash * 397) ^ (sharedCarPartModels == null ? 0 : sharedCarPartModels.GetHashCode());
          return hash;
        }
      }

      public bool Equals(CustomizationInitData other) =>
        cfg.Equals(other.cfg) && sharedCarPartModels.Equals(other.sharedCarPartModels);

      public override bool Equals(object obj) {
        if (obj == null) return false;
        // The type check comes before the unboxing cast, so an object of another type returns
        // false instead of throwing.
        return obj is CustomizationInitData && Equals((CustomizationInitData) obj);
      }

      public static bool operator ==(CustomizationInitData left, CustomizationInitData right) => left.Equals(right);
      public static bool operator !=(CustomizationInitData left, CustomizationInitData right) => !left.Equals(right);
    }

    public readonly AllCars allCars;
    public readonly ImmutableArray<WorldModel> wModels;
    public readonly Option<WeaponUpgradeData.Init> weaponData;
    public readonly GamePrefs gamePrefs;
    public readonly IRxVal<bool> somethingEverPurchased;

    /// <summary>
    /// Owns the subscriptions created in the constructor below.
    /// </summary>
    readonly IDisposableTracker tracker = new DisposableTracker();

    public ModelsInitPart(
      DataForGameType gameData, Option<IAPStateProvider> iab, IRxVal<bool> additionalSomethingEverPurchased,
      LORVARELAnalytics analytics, ITiming timing,
      Option<GreedyGamePromotion.Init> ggPromotion, UnlockedFeatures unlockedFeatures,
      Option<CustomizationInitData> customizationInitData,
      Factory carSkinModelFactory, Option<WorldsDisplayMode> worldsDisplayModeOpt, GamePrefs gamePrefs,
      IGpsBinding gpsBinding, Option<Achievements> achievementsOpt
    ) {
      this.gamePrefs = gamePrefs;
      using (timing.frameScope("car models")) {
        // Yields the promotion car's binding only when both the promotion and its car data are
        // present; otherwise it yields none, and the concatenation adds nothing.
        var ggCarBindingOpt = ggPromotion.flatMap(init => init.promoCarDataOpt.map(data => data.carBinding));
        // Distinct keeps one model per binding even when a car appears in several worlds or the
        // promotion car is also a world car; scopeIteration is called once per created model.
        allCars = new AllCars(
          gameData.worlds
          .SelectMany(world => world.cars.a)
          .Concat(ggCarBindingOpt)
          .Distinct()
          .Select(c => { timing.scopeIteration(); return carSkinModelFactory(c); })
          .ToImmutableArray()
        );
      }
      using (timing.frameScope("world models")) {
        wModels = createWorldModels(
          iab, gameData.worlds, analytics, timing, carSkinModelFactory, worldsDisplayModeOpt
        );
      }

      using (timing.frameScope("weapon data")) {
        var maybeWeaponUpgradeData = gameData.maybeWeaponUpgrade;
        weaponData = maybeWeaponUpgradeData.map(u => {
          var weaponUpgradeDataInit = new WeaponUpgradeData.Init(u);
          // Registers per-weapon inspect, unlock, upgrade and degrade commands each time the
          // console is shown.
          DConsole.instance.onShow += dc => {
            var registrar = dc.registrarFor("WeaponUpgradeData");
            foreach (var weaponModel in weaponUpgradeDataInit.weapons.a) {
              var name = weaponModel.data.name;
              registrar.register($"{name} upgrade level?", () => weaponModel.upgradeLevel.value);
              registrar.register($"{name} locked?", () => weaponModel.isLocked.value);
              registrar.register($"unlock {name}", () => weaponModel.unlock());
              registrar.register($"{name} level + 1", () => weaponModel.upgrade());
              registrar.register($"{name} level - 1", () => weaponModel.degrade());
            }
          };
          return weaponUpgradeDataInit;
        });
      }

      using(timing.frameScope("rest")) {
        // Unlock first world
        wModels[0].unlockTemporary();

        // A true value temporarily unlocks every world; a false value relocks nothing.
        unlockedFeatures.unlockedAllWorlds.subscribe(tracker, unlocked => {
          if (unlocked) {
            foreach (var w in wModels) w.unlockTemporary();
          }
        });

        // Report unlock everything
        unlockedFeatures.unlockedAllWorlds.changes()
        .filter(tpl => tpl._2)
        .subscribe(tracker, _ => {
          // The filter above keeps only changes to true, so each switch on reports one
          // UnlockEverything event per world.
          foreach (var w in wModels)
            analytics.report(new AE_WorldUnlock(w.binding.worldName, AE_WorldUnlock.Type.UnlockEverything, true));
        });

        if (unlockedFeatures.unlockNextWorldAfterCompletingAllLevels) {
          // Pairs each world with the one after it, and the last world gets no pair; with three
          // worlds the pairs are (0,1) and (1,2).
          foreach (var (current, next) in wModels.zip(wModels.Skip(1))) {
            current.levelsCompleted.subscribe(tracker, levelsCompleted => {
              // Reaching or passing the level count unlocks the next world permanently; each later
              // update at or above the count reports and unlocks again.
              if (levelsCompleted >= current.binding.numberOfLevels) {
                analytics.report(new AE_WorldUnlock(next.binding.worldName, AE_WorldUnlock.Type.Gameplay, true));
                next.unlockPermanently();
              }
            });
          }
        }

        // Worlds without purchase info contribute a constant false, so the result is true as soon
        // as any world purchase or the additional source is true.
        somethingEverPurchased = wModels.Select(
          w => w.purchaseInfoOpt.fold<IRxVal<bool>>(RxVal.cached(false), a => a.isPurchasedBool())
        ).Concat(additionalSomethingEverPurchased).anyOf(recalculateImmediately: true);

        // Iterating an Option runs the body zero or one time.
        foreach (var achievements in achievementsOpt) {
          foreach (var worldAchievement in achievements.worldsCompleted) {
            // A configured world with no matching model is logged as an error, and its achievement
            // is skipped.
            wModels.find(wModel => wModel.binding == worldAchievement.world)
            .voidFold(
              () => Log.d.error($"World : {worldAchievement.world} from {nameof(worldAchievement)} was not found in game"),
              world => {
                // The sign-in stream is filtered to true values, and the result keeps only
                // completed-world values, so submission fires only when the player is signed in
                // and the world is complete.
                gpsBinding.signedIn.filter(a => a).zip(world.worldIsCompleted, (a, worldCompleted) => worldCompleted).filter(a => a)
                  .subscribe(tracker, a => gpsBinding.submitAchievement(worldAchievement.gpsId));
              }
            );
          }
        }
      }

      using(timing.frameScope("dconsole")) {
        DConsole.instance.onShow += dc => {
          var registrar = dc.registrarFor("Unlock stuff");
          registrar.register(
            "Unlock all levels", () => {
              foreach (var wm in wModels) {
                // Raising the count can also trigger the next-world unlock subscription set up
                // above, when that feature is enabled.
                wm.levelsCompleted.value = wm.binding.numberOfLevels;
              }
            }
          );
          registrar.register(
            "Unlock all levels & stars", () => {
              foreach (var wm in wModels) {
                wm.levelsCompleted.value = wm.binding.numberOfLevels;
                wm.unlockAdditionalStars();
              }
            }
          );
          foreach (var wm in wModels) {
            registrar.register($"Unlock next level for {wm.binding.sceneName}", () => {
              // The guard keeps levelsCompleted from exceeding the world's level count.
              if (wm.levelsCompleted.value < wm.binding.numberOfLevels)
                wm.levelsCompleted.value++;
            });
          }
          registrar.register(
            "Unlock all worlds", () => {
              foreach (var wm in wModels) {
                wm.unlockPermanently();
              }
            }
          );
          registrar.register(
            "Unlock all cars", () => {
              foreach (var model in allCars.models) {
                model.unlockPermanently();
              }
            }
          );
          registrar.register(
            "Unlock shared parts", () => {
              // Without customization data this folds to an empty sequence, so the command does
              // nothing.
              foreach (var part in customizationInitData
                .fold(Enumerable.Empty<CarPartModel>, data => data.sharedCarPartModels.all.strict)
              ) { part.unlockPermanentlyForAllCars(); }
            }
          );
        };
      }
    }

    /// <summary>
    /// Turns world bindings into models, applying the optional display mode both before and after
    /// construction.
    /// </summary>
    static ImmutableArray<WorldModel> createWorldModels(
      Option<IAPStateProvider> iab, IEnumerable<WorldBinding> bindings, LORVARELAnalytics analytics, ITiming timing,
      Factory createModel, Option<WorldsDisplayMode> worldsDisplayModeOpt
    ) {
      // The bindings are copied to a list because the display mode may remove or swap entries.
      var bindingsMutable = bindings.ToList();

      foreach (var worldsDisplayMode in worldsDisplayModeOpt) {
        // With fewer than two worlds the mode is only logged, and the bindings stay as given.
        if(bindingsMutable.Count < 2) {
          Log.d.error($"Can't use {nameof(WorldsDisplayMode)} in a game that has less than 2 worlds");
        }
        else {
          switch (worldsDisplayMode) {
            case WorldsDisplayMode.AThenB:
            case WorldsDisplayMode.AThenBUnlocked:
              break;
            case WorldsDisplayMode.OnlyA:
              // Drops the second world; for example, [A, B, C] becomes [A, C].
              bindingsMutable.RemoveAt(1);
              break;
            case WorldsDisplayMode.OnlyB:
              bindingsMutable.RemoveAt(0);
              break;
            case WorldsDisplayMode.BThenA:
            case WorldsDisplayMode.BThenAUnlocked:
              // Swaps the first two worlds, so [A, B, C] becomes [B, A, C].
              var tmp = bindingsMutable[0];
              bindingsMutable[0] = bindingsMutable[1];
              bindingsMutable[1] = tmp;
              break;
            default:
              // An enum value not listed above throws rather than being ignored.
              throw new ArgumentOutOfRangeException(nameof(worldsDisplayMode), worldsDisplayMode.ToString());
          }
        }
      }

      var r = bindingsMutable.Select(w => { timing.scopeIteration(); return new WorldModel(iab, w, analytics, createModel); }).ToImmutableArray();

      foreach (var worldsDisplayMode in worldsDisplayModeOpt) {
        // The length is checked again because OnlyA and OnlyB shrink the list; for example, two
        // worlds with OnlyA leave one model.
        if (r.Length >= 2) {
          var world1 = r[0];
          var world2 = r[1];

          switch (worldsDisplayMode) {
            case WorldsDisplayMode.AThenBUnlocked:
            case WorldsDisplayMode.BThenAUnlocked:
              // The Unlocked variants temporarily unlock the first two models in their final
              // order, which is B then A after a swap.
              world1.unlockTemporary();
              world2.unlockTemporary();
              break;
          }
        }
      }

      return r;
    }
  }
}
