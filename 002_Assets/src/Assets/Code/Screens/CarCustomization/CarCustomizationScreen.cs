/*
 * Lets the player edit the car's parts, held in the reactive selectedCarParts. Every selection
 * method replaces that value with a new immutable PartModelsForSingleCar rather than changing it
 * in place. Accessory toggles all go through ToggleAccessory, which clears the slot a type belongs
 * to before it equips anything. switchTabs wires up the reset and randomize buttons. Both set a
 * new selection, clear currentlySelectedPart and push reevaluateLayout. Only one part panel is
 * open at a time through currentLayout, and GarageUpdate spreads the setup of queued part items
 * across calls under a time budget.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;

namespace Assets.Code.Screens.CarCustomization {
  public partial class CarCustomizationScreen : MonoBehaviour, IMB_LateUpdate {
    public partial class Init : DefaultScreen {
      public partial class RefreshInit : ForwardedScreen<Init>, GameUsableScreen, IScreenWithCoinsView {
        /// <summary>
        /// Parts treated as defaults; passed to getRandomUnlockedPart whenever randomize picks a
        /// body, wheel or accessory.
        /// </summary>
        private ImmutableHashSet<CarPartModel> allDefaultParts;
        /// <summary>
        /// Selection that reset restores; the current selection is compared with it using == to
        /// decide whether the reset button is enabled.
        /// </summary>
        private PartModelsForSingleCar defaultCarParts;
        /// <summary>
        /// Panel now shown; None until the first bindParticles call.
        /// </summary>
        private Option<DynamicVerticalLayout.Init> currentLayout;

        /// <summary>
        /// Creates the background under binding.bgParent and gives dt a callback that destroys the
        /// copy's GameObject.
        /// </summary>
        private CarCustomizationGarageBinding CraeteBg(CarCustomizationGarageBinding bg) {
          var bgInst = Instantiate(bg, binding.bgParent);
          dt.track(() => Destroy(bgInst.gameObject));
          return bgInst;
        }

        private CustomizationResult CreateCustomizationResult(bool goToPlay) {
          return new CustomizationResult(selectedCarParts.value, goToPlay);
        }

        /// <summary>
        /// Rounds the part's coin price from the configured base price with Mathf.RoundToInt, which
        /// rounds halves to even, so 12.5 gives 12 and 13.5 gives 14.
        /// </summary>
        private int PriceOf<Binding>(CarPartModel part) where Binding : CarPartBinding =>
          Mathf.RoundToInt(
            part.getCoinPrice(backing.cfg.baseCoinPrice)
          );

        private void ToggleAccessory(
          Either<
            CarPartModel<AccessoryPartBinding>, CarPartType
          > selection
        ) {
          // Either branch reduces to a part type, since only the type is needed to find the slot.
          var p = selection.fold(
            a => a.binding.type, // Means that player has selected the accessory - in order to unequip it
            a => a            // Means that player has unequiped the accessory - in order to equip it
          );

          // getSlotForType yields an Option, so this body runs once or not at all; a type with no
          // slot leaves the selection unchanged.
          foreach (var slot in fittingPartData.accessorySlots.getSlotForType(p)) {
            // Drops every equipped accessory the slot can fit, which empties the slot.
            var newAccessories = selectedCarParts.value.accessories.Where(
              a => !slot.canFit(a.binding.type)
            );

            // Only a model (left value) is added back, so a model equips into the emptied slot
            // while a bare type only empties it. If slot S fits types A and B and the equipped set
            // is {A1, C1}, passing B2 gives {C1, B2}, and passing type A gives {C1}.
            foreach (var newAccessory in selection.leftValue)
              newAccessories = newAccessories.Concat(newAccessory);

            selectedCarParts.value = selectedCarParts.value.withAccessories(
              ImmutableHashSet.ToImmutableHashSet(newAccessories));
          }
        }

        private void UnequipAccessory(CarPartType t) => ToggleAccessory(t);

        /// <summary>
        /// False when the type has no slot; otherwise true if any equipped accessory's type is in
        /// that slot's type list.
        /// </summary>
        private bool IsAccessoryEquipped(CarPartType t) {
          return fittingPartData.accessorySlots.getSlotForType(t).exists(IsSlotTaken);
        }

        private bool IsSlotTaken(CarPartSlot slot) {
          return selectedCarParts.value.accessories.Any(
            model => slot.types.contains(model.binding.type)
          );
        }

        private void Unequip(CarPartModel<AccessoryPartBinding> m) => UnequipAccessory(m.binding.type);

        /// <summary>
        /// Puts the same wheel model on every right and left placement of the spawned car.
        /// </summary>
        private void Set(CarPartModel<WheelPartBinding> partModel) {
          selectedCarParts.value = selectedCarParts.value.withWheels(
            spawnedCar.rightWheelPlacements.value.map(_ => partModel),
            spawnedCar.leftWheelPlacements.value.map(_ => partModel)
          );
        }

        private void SetBody(CarPartModel<BodyPartBinding> selection) {
          selectedCarParts.value = selectedCarParts.value.withBody(selection);
        }

        private void ToggleVfx(CarPartModel<AccessoryPartBinding> m) => ToggleAccessory(m);

        private void ToggleVfxDecal(CarPartModel<AccessoryPartBinding> m) => ToggleAccessory(m);

        /// <summary>
        /// Reset is enabled only while the selection differs from the defaults.
        /// </summary>
        private void UpdateResetButton(bool isDefault) {
          backing.backing.resetButtonToggle.setEnabled(!isDefault);
        }

        private Option<CarPartSlot> SlotForAccessoryModel(CarPartModel<AccessoryPartBinding> model) {
          return fittingPartData.accessorySlots.getSlotForType(model.binding.type);
        }

        /// <summary>
        /// Works through the queue from the front. It stops once more than
        /// PART_INIT_FRAME_THRESHOLD milliseconds have passed since the call began, or when
        /// tryInitElement returns false; that container stays at the front for the next call.
        /// Disposed containers are dequeued without being set up. With a 5 ms budget, a call that
        /// reaches 6 ms leaves the rest of the queue for later.
        /// </summary>
        private void GarageUpdate(Unit a) {
          var time = DateTime.Now;
          while (placedPartItemContainers.Count > 0) {
            if ((DateTime.Now - time).TotalMilliseconds > PART_INIT_FRAME_THRESHOLD.millis) break;

            var c = placedPartItemContainers.Peek();
            if (!c.isDisposed)
              if (!c.tryInitElement())
                break;

            placedPartItemContainers.Dequeue();
          }
        }

        private TabData createTabData<Binding>(
          CarPartSelectionTab tab,
          IDictionary<CarPartType, ImmutableHashSet<CarPartModel<Binding>>> fittingParts,
          ImmutableHashSet<CarPartModel<Binding>> defaultParts,
          AnimatedToggleBinding boundButton,
          Act<CarPartModel<Binding>> setPart,
          Option<PartGroupFns> removablePartFns
        ) where Binding : CarPartBinding {
          // One layout group per part type; types with no parts get no group.
          return new TabData(
            ImmutableList
              .ToImmutableList(fittingParts
              .Where(_ => _.Value.Any())
              .Select(group => createLayoutDataGroup(tab, group, defaultParts, setPart, removablePartFns))),
            boundButton
          );
        }

        private void disableAll() {
          foreach (var current in currentLayout) current.Dispose();
        }

        /// <summary>
        /// When a panel is already shown, it plays the pop animation and disposes the old panel
        /// first; the first panel opens without the animation.
        /// </summary>
        private void bindParticles(DynamicVerticalLayout.Init layout) {
          foreach (var current in currentLayout) {
            backing.mainPanelPopAnimation.managed().play(true);
            current.Dispose();
          }

          currentLayout = layout.some();
        }

        /// <summary>
        /// Each bind method builds a panel from its tab data and swaps it in through bindParticles.
        /// </summary>
        private void bindAccessories() {
          bindParticles(initPanel(accessoryTabData));
        }

        private void bindWheels() {
          bindParticles(initPanel(wheelTabData));
        }

        private void bindBodies() {
          bindParticles(initPanel(bodyTabData));
        }

        private void bindCharacters() {
          bindParticles(initPanel(characterTabData));
        }

        private void bindVfx() {
          bindParticles(initPanel(vfxTabData));
        }

        private void switchTabs() {
          backing.disableAllTabButtons();
          // First() throws on an empty tabInits, so at least one tab must exist.
          var radioGroup = new RadioGroup(tabInits, tabInits.First()); // default fallback
          dt.track(radioGroup);

          // Same steps as resetToDefault.
          binding.resetButton.onClick.subscribe(dt, _ => {
            selectedCarParts.value = defaultCarParts;
            currentlySelectedPart  = Option<Either<CarPartModel, CarPartType>>.None;
            reevaluateLayout.push(F.unit);
          });
          // Keeps the reset button in step with every later change to the selection.
          selectedCarParts
            .map(a => a == defaultCarParts)
            .subscribe(dt, isDefault =>
              backing.backing.resetButtonToggle.setEnabled(!isDefault)
            );
          binding.randomizeButton.onClick.subscribe(dt, randomize);
        }

        private void resetToDefault(Unit a) {
          selectedCarParts.value = defaultCarParts;
          currentlySelectedPart  = Option<Either<CarPartModel, CarPartType>>.None;
          reevaluateLayout.push(F.unit);
        }

        private bool isDefaultParts(PartModelsForSingleCar a) => a == defaultCarParts;

        /// <summary>
        /// Picks a random part-type group, then an unlocked part from it; None when the dictionary
        /// is empty or the chosen group yields no part.
        /// </summary>
        private Option<CarPartModel<Binding>> randomPart<Binding>(
          IDictionary<CarPartType, ImmutableHashSet<CarPartModel<Binding>>> groups
        ) where Binding : CarPartBinding {
          return ImmutableList.ToImmutableList(groups).random().flatMap(randomUnlockedPart);
        }

        private Option<CarPartModel<Binding>> randomUnlockedPart<Binding>(
          KeyValuePair<CarPartType, ImmutableHashSet<CarPartModel<Binding>>> kv
        ) where Binding : CarPartBinding {
          return getRandomUnlockedPart(kv.Key, kv.Value, allDefaultParts);
        }

        /// <summary>
        /// A body is required: without one it logs an error and leaves the selection as it was.
        /// </summary>
        private void randomize(Unit a) {
          var randomBodyOpt = randomPart(fittingPartData.bodies);

          if (randomBodyOpt.isNone) {
            Log.d.error($"{nameof(randomBodyOpt)} is none. This should not happen");
            return;
          }

          var randomBody = randomBodyOpt.get;

          var randomWheel = randomPart(fittingPartData.wheels);

          // Takes one random candidate per accessory type, groups the candidates by slot, and
          // keeps one per group, so no slot gets two. Types A and B share slot S and C uses slot
          // T, so A1, B1 and C1 become S:{A1, B1} and T:{C1}, giving for example {B1, C1}.
          var randomAccessories = fittingPartData.accessories
            .collect(randomAccessory)
            .GroupBy(model => fittingPartData.accessorySlots.getSlotForType(model.binding.type))
            .collect(__ => __.ToArray().random())
            .ToImmutableHashSet();

          selectedCarParts.value = new PartModelsForSingleCar(
            randomBody,
            spawnedCar.rightWheelPlacements.value.flatMap(__ => randomWheel),
            spawnedCar.leftWheelPlacements.value.flatMap(__ => randomWheel),
            randomAccessories
          );
          // Clears the focused part and signals reevaluateLayout, as reset does.
          currentlySelectedPart = Option<Either<CarPartModel, CarPartType>>.None;
          reevaluateLayout.push(F.unit);
        }

        private Option<CarPartModel<AccessoryPartBinding>> randomAccessory(
          KeyValuePair<CarPartType, ImmutableHashSet<CarPartModel<AccessoryPartBinding>>> kv
        ) {
          return getRandomUnlockedPart(kv.Key, kv.Value, allDefaultParts);
        }

        /// <summary>
        /// When watched is true it records the tutorial as watched; otherwise it runs the
        /// animations.
        /// </summary>
        private void switchTabs(bool watched) {
          switchTabs();
          if (watched) {
            tutorialWatched.strict.value = true;
          }
          else {
            runAnimations();
          }
        }
      }
    }
  }
}
