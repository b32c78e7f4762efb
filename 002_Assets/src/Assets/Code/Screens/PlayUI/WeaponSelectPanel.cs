/*
 * Builds the weapon picker for the play screen, which resolves a future with a pair of weapons.
 * Init filters out locked weapons. With exactly two unlocked, it completes the future at once and
 * keeps the panel hidden. With more, it shows the panel, clones one button per weapon and keeps up
 * to two picks in a list that the click handlers and the play button share. Each refresh
 * recomputes every button's state, and subscriptions live in a tracker, so Init must be disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  public class WeaponSelectPanel : MonoBehaviour {
    // *** Inspector
    [SerializeField, NotNull] ToggleBinding playButton;
    [SerializeField, NotNull] WeaponButton buttonPrefab;
    [SerializeField, NotNull] Transform buttonsParent;
    [SerializeField, NotNull] GameObject newSelected;
    [SerializeField, NotNull] GameObject newUnlocked;
    // ***

    /// <summary>
    /// You HAVE to dispose this thing!
    /// </summary>
    public class Init : IDisposable {
      /// <summary>
      /// Holds every click subscription the constructor makes, so disposing it stops them all.
      /// </summary>
      readonly IDisposableTracker dt = new DisposableTracker();
      /// <summary>
      /// Stays null when fewer than two weapons are unlocked, because that branch assigns nothing.
      /// </summary>
      public readonly Future<Tpl<WeaponModel, WeaponModel>> onWeaponsSelected;

      public struct ButtonWithNewTag {
        public readonly WeaponButton.Init weaponButtonInit;
        public readonly PrefVal<bool> isNewPref;
        readonly GameObject newSelected;
        readonly GameObject newUnlocked;

        public ButtonWithNewTag(
          WeaponButton.Init weaponButtonInit, GameObject newSelected, GameObject newUnlocked,
          bool unlockedFromStart
        ) {
          this.weaponButtonInit = weaponButtonInit;
          this.newSelected = newSelected;
          this.newUnlocked = newUnlocked;
          // Stored in player prefs under the weapon's sku. The default is true only for weapons
          // not unlocked from the start, so those show a new tag until they are played.
          isNewPref = PrefVal.player.boolean($"{weaponButtonInit.model.data.sku}-isNew", !unlockedFromStart);
        }

        public void setState(WeaponButton.Init.State state) {
          weaponButtonInit.setState(state);
          // A tag shows only while the weapon is still flagged new and the button is in the
          // matching state.
          newSelected.gameObject.SetActive(isNewPref.value && state == WeaponButton.Init.State.Selected);
          newUnlocked.gameObject.SetActive(isNewPref.value && state == WeaponButton.Init.State.Unlocked);
        }
      }

      public Init(
        WeaponSelectPanel backing, ImmutableArray<WeaponModel> weapons,
        Option<SoundInfo> weaponSelectSound
      ) {
        // Hidden first, so the fewer-than-two and exactly-two cases never show the panel.
        backing.gameObject.SetActive(false);
        var unlockedWeapons =
          weapons.Where(a => !a.isLocked.value)
            .ToArray();
        switch (unlockedWeapons) {
          case WeaponModel[] weaponModels when weaponModels.Length < 2:
            Log.d.error("This should never happen, there should not be less than 2 unlocked weapons.");
            break;
          case WeaponModel[] weaponModels when weaponModels.Length == 2:
            onWeaponsSelected = Future.successful(F.t(weaponModels[0], weaponModels[1]));
            break;
          // Weapons selection
          default:
            onWeaponsSelected = Future<Tpl<WeaponModel, WeaponModel>>.async(out var weaponSelected);
            weaponSelectSound.playIfSet();
            backing.gameObject.SetActive(true);
            backing.playButton.setEnabled(true);
            var buttons = weapons.Select(
              (weaponModel, index) => {
                var weaponButton = backing.buttonPrefab.clone(parent: backing.buttonsParent);
                // The first two weapons in the list count as unlocked from the start, so their new
                // flag defaults to false. Both tag clones start hidden, and setState decides when
                // they show.
                return new ButtonWithNewTag(
                  new WeaponButton.Init(weaponButton, weaponModel),
                  Instantiate(backing.newSelected, weaponButton.transform).tap(a => {
                    a.SetActive(false);
                  }),
                  Instantiate(backing.newUnlocked, weaponButton.transform).tap(a => {
                    a.SetActive(false);
                  }),
                  index < 2
                );
              }
            ).ToImmutableArray();
            List<ButtonWithNewTag> selectedButtons = null;

            // ReSharper disable once ConvertToLocalFunction
            Action onSetStates = () => {
              foreach (var btn in buttons) {
                // Lock status is checked before selection. Because ButtonWithNewTag is a struct,
                // Contains compares its field values.
                btn.setState(
                  btn.weaponButtonInit.model.isLocked.value
                    ? WeaponButton.Init.State.Locked
                    : selectedButtons.Contains(btn)
                      ? WeaponButton.Init.State.Selected
                      : WeaponButton.Init.State.Unlocked
                );
              }
            };
            // Assigned before onSetStates first runs. The lambda captures the variable, so it
            // reads this list.
            selectedButtons = new List<ButtonWithNewTag>();

            onSetStates();

            foreach (var btn in buttons) btn
              .weaponButtonInit.onClick.subscribe(dt, a => {
                // A click on a selected button deselects it. With two already picked, a third pick
                // drops the oldest: picking A, then B, then C leaves B and C.
                if (selectedButtons.Contains(btn)) {
                  selectedButtons.Remove(btn);
                } else if (selectedButtons.Count < 2) {
                  selectedButtons.Add(btn);
                } else if (selectedButtons.Count >= 2) {
                  // Remove the first from list and add new.
                  selectedButtons.Remove(selectedButtons.First());
                  selectedButtons.Add(btn);
                }

                onSetStates();
              });

            // Hook into play button click
            var rng = Rng.now;
            // rng is captured once and passed by ref, so each press advances the same generator.
            backing.playButton.uiClick.subscribe(dt, _ => {
              if (selectedButtons.Count == 2) {
                var first = selectedButtons[0];
                var second = selectedButtons[1];
                // Disable "isNew" flag.
                first.isNewPref.value = false;
                second.isNewPref.value = false;
                // The pair is completed as (second, first), so the most recent pick comes first.
                weaponSelected.complete(F.t(second.weaponButtonInit.model, first.weaponButtonInit.model));
              } else {
                // With fewer than two picks, the gap is filled from unlocked weapons not already
                // chosen, matched by model reference; one pick gives leftover 1. The future is not
                // completed here, so the player sees the filled selection and must press play
                // again.
                var leftover = 2 - selectedButtons.Count;
                ButtonWithNewTag[] randomlySelected = buttons
                  .Where(
                    b => selectedButtons.All(
                           s => !ReferenceEquals(s.weaponButtonInit.model, b.weaponButtonInit.model)
                         ) && !b.weaponButtonInit.model.isLocked.value
                  )
                  .takeRandomly(leftover, ref rng)
                  .ToArray();
                selectedButtons.AddRange(randomlySelected);
                onSetStates();
              }
            });
            break;
        }
      }

      public void Dispose() {
        // Ends the button and play-button subscriptions. After this, clicks no longer change the
        // selection or complete the future.
        dt.Dispose();
      }
    }
  }
}
