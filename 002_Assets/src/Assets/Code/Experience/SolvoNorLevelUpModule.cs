/*
 * Defines gem and weapon rewards that unlock at one-based player levels, and grants them at
 * runtime as the player level changes. The serialized module only holds the two reward arrays and
 * validates their levels. Init does the runtime work: when constructed it sets each weapon's
 * unlock state from the current level, then subscribes to level changes. On each change it looks
 * up rewards whose zero-based id equals the new level, adds gems with a fly-to-counter animation,
 * and unlocks weapons with a popup. A debug console entry unlocks every configured weapon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.SolvoNor;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Logger = com.beltelor.TLPLib.Logger.Log;
using Object = UnityEngine.Object;

namespace Assets.Code.Experience {
  public class SolvoNorLevelUpModule : LevelUpModule, OnObjectValidate {
    #region Level
    
    [Serializable]
    public struct Level : OnObjectValidate {
      [SerializeField] uint _level;

      public uint levelNumber => _level;
      /// <summary>
      /// Zero-based form of the level: level 1 gives id 0. Init compares this id, not levelNumber,
      /// against the player level model's values.
      /// </summary>
      public uint levelId => _level - 1;

      public IEnumerable<ErrorMsg> onObjectValidate(Object containingComponent) {
        // Flags a zero level, which the inspector would otherwise accept for a uint field.
        if (_level < 1) yield return new ErrorMsg($"{nameof(_level)} must be higher than 0.");
      }
    }

    #endregion

    #region Reward

    [Serializable] public abstract class Reward {
      [SerializeField] Level _unlockAtPlayerLevel;

      public override string ToString() => $"Reward will unlock at level {_unlockAtPlayerLevel.levelNumber}";

      public Level unlockAtPlayerLevel => _unlockAtPlayerLevel;
    }

    [Serializable] public class GemReward : Reward {
      [SerializeField] uint _count;

      public uint count => _count;
    }

    [Serializable] public class WeaponReward : Reward {
      [SerializeField, NotNull] Weapon _weapon;

      public Weapon weapon => _weapon;
    }

    #endregion

    [SerializeField, NotNull] GemReward[] _gemRewards;
    [SerializeField, NotNull] WeaponReward[] _weaponRewards;

    public IEnumerable<ErrorMsg> onObjectValidate(Object containingComponent) {
      // Gathers unlock levels from both reward arrays and reports one shared error if any of them
      // is zero.
      if (
        _gemRewards.Select(_ => _.unlockAtPlayerLevel.levelNumber).Concat(
          _weaponRewards.Select(_ => _.unlockAtPlayerLevel.levelNumber)
        ).ToArray().Any(lvl => lvl < 1)
      ) {
        yield return new ErrorMsg("Reward unlock levels should start at 1");
      }
    }

    public WeaponReward[] weaponRewards => _weaponRewards;

    #region Init

    public class Init : LevelUpModule.Init {
      readonly SolvoNorLevelUpModule backing;
      readonly Transform bindingParent;
      readonly VirtualPremiumCurrencyModule.Init gemsModule;
      public readonly WeaponRewardBinding.Init weaponRewardBindingInit;

      PremiumCurrencyModel gemsModel => gemsModule.model;

      public WeaponReward[] weaponRewards => backing._weaponRewards;

      public Init(
        SolvoNorLevelUpModule backing, WeaponUpgradeData.Init upgradeData, Transform bindingParent, VirtualPremiumCurrencyModule.Init gemsModule,
        CarMaterialFactory carMaterialFactory, IRxVal<Option<CarsSkinModel>> selectedCar
      ) : base(backing, bindingParent) {
        this.backing = backing;
        this.bindingParent = bindingParent;
        this.gemsModule = gemsModule;
        var gemsView = gemsModule.view.strict;

        // A hidden clone under bindingParent serves as the base for all later weapon reward
        // popups.
        var weaponRewardBindingBase = upgradeData.weaponRewardBinding.clone(null, null, bindingParent);
        weaponRewardBindingBase.gameObject.SetActive(false);

        weaponRewardBindingInit = new WeaponRewardBinding.Init(weaponRewardBindingBase, carMaterialFactory);

        // Visualize already unlocked weapons
        foreach (var weaponModel in upgradeData.weapons.a) {
          // A weapon with a matching reward entry stays locked until its level is reached. A
          // weapon without any entry is always unlocked.
          if (backing.weaponRewards.find(a => a.weapon == weaponModel.data).valueOut(out var weaponReward)) {
            // Unlock if we've already reached the level requirement. This handles the case where we've previously
            // uninstalled the app and are reinstalling it.
            if (weaponReward.unlockAtPlayerLevel.levelId <= playerLevelModel.value) {
              weaponModel.unlock();
            }
          }
          else {
            weaponModel.unlock();
          }
        }

        // Subscribe to new weapon unlocks
        Act<WeaponReward> showNewWeaponReward = weaponReward => {
          var weaponModel = WeaponModel.a(weaponReward.weapon);
          weaponModel.unlock();

          // The weapon is already unlocked at this point, so a missing car only skips the popup
          // and logs an error.
          if (selectedCar.value.valueOut(out var selectedCarModel)) {
            weaponRewardBindingInit.showPopup(selectedCarModel, weaponModel);
          }
          else {
            Logger.d.error($"Got new weapon reward but wasn't able to show weaponRewardBinding because {nameof(selectedCar)} was None");
          }
        };

        // Each change arrives as a (previous, current) pair, and only the current level selects
        // rewards. The subscription lives as long as dt.
        playerLevelModel.rx.changes()
          .subscribe(dt, level => {
            foreach (var reward in getRewardForLevel(level._2)) {
              reward.voidFold(
                gemReward => {
                  // The count is clamped to the int range before being added. The visible counter
                  // is refreshed later, by animateGem.
                  gemsModel.savedValue += (int) gemReward.count.toIntClamped();

                  animateGem(gemsView.gameCurrencyImage.transform, gemsView.currencyText, gemsView.isActive);
                },
                showNewWeaponReward
              );
            }
          });

        // Unlock/share all weapons (debug menu)
        DConsole.instance.onShow += dc => {
          var registrar = dc.registrarFor("Unlock stuff");
          registrar.register("Unlock all weapons", () => {
            foreach (var weaponReward in backing._weaponRewards) WeaponModel.a(weaponReward.weapon).unlock();
          });
        };
      }

      void animateGem(
        Transform gemPrefab, Text gemsCount, IRxVal<bool> gemsViewActive
      ) {
        // Don't animate gems for invisible currency widget.
        if (!gemsViewActive.value) {
          gemsModel.refreshViewValue();
          return;
        }

        var inst = gemPrefab.clone(null, null, bindingParent); // Transform from where to get the gems

        var track = inst.gameObject.asDisposableTracker();
        
        
        var gemsCountPosition = gemsCount.transform.position;
        var expLabelPosition = expBindingInit.number.transform.position;
        
        // Midpoint of the flight path: halfway in x between the counter and the experience label,
        // 2 units below the label. Example: counter x 4, label x 0, label y 1 give (2, -1, label
        // z).
        var movePathMid = new Vector3((gemsCountPosition.x + expLabelPosition.x) / 2, expLabelPosition.y - 2, expLabelPosition.z);
        
        // The gem first moves from the experience label to the midpoint while scaling 1 to 3.
        // After a 0.5 s pause it moves to the gem counter over 0.5 s, scaling back to 1. The sound
        // callback is appended with a delay equal to the negated longest collect-sound clip
        // length.
        var tween = TweenTimeline.Builder.create()
          .append(
            TweenTimeline.parallel(
              Tweener.tweenPosition(inst, expLabelPosition, movePathMid, Eases.quadOut), // Gem pops up
              Tweener.tweenScale(inst, Vector3.one, Vector3.one * 3, Eases.quadOut)
            ).build()
          )
          .appendWithDelay(0.5f.second(),
            TweenTimeline.parallel(
              Tweener.tweenPosition(inst, movePathMid, gemsCountPosition, Eases.quadIn, duration: 0.5f), // Then gem goes to counter of gems
              Tweener.tweenScale(inst, Vector3.one * 3, Vector3.one, Eases.quadIn, duration: 0.5f)
            ).build()
          )
          .appendWithDelay((-gemsModule.collectSound.maxAudioClipLength).seconds(), // Then count goes up and sound plays
            new TweenCallback(_ => {
              gemsModule.collectSound.playIfSet();
            })
          )
          .build().managed();

        // The playing tween is tracked by the clone's GameObject tracker, so it is tied to that
        // object's lifetime.
        track.track(tween.play());
        
        // On normal completion the counter shows the new gem total and the flying clone is
        // removed.
        tween.onEnd.toFuture().onComplete(_ => {
          gemsModel.refreshViewValue();
          Object.Destroy(inst.gameObject);
        });

        // The pair maps to true only on an active-to-inactive switch, and only while the clone
        // still exists. A destroyed Unity object converts to false here. At most one event is
        // handled, and it stops the tween, syncs the counter and destroys the clone.
        gemsViewActive.changes()
          .map(tpl => tpl._1 && !tpl._2)
          .filter(viewBecomeInactive => viewBecomeInactive && inst) // Cancel tween and destroy clone if currency view is disabled
          .discardValue()
          .subscribeForOneEvent(track, _ => {
            tween.stop();
            gemsModel.refreshViewValue();
            Object.Destroy(inst.gameObject);
          });
        
      }

      /// <summary>
      /// find yields at most one match per array. So a level produces at most one gem reward
      /// followed by at most one weapon reward, even if several entries share that level.
      /// </summary>
      IEnumerable<Either<GemReward, WeaponReward>> getRewardForLevel(int level) {
        foreach (var gemReward in backing._gemRewards.find(_ => _.unlockAtPlayerLevel.levelId == level)) {
          yield return gemReward.left().r<WeaponReward>();
        }

        foreach (var weaponReward in backing._weaponRewards.find(_ => _.unlockAtPlayerLevel.levelId == level)) {
          yield return weaponReward.right().l<GemReward>();
        }
      }
    }

    #endregion
  }
}
