/*
 * Runs the weapon upgrade screen, where the player picks a weapon, sees it mounted on their car
 * and spends gems to raise its level. The long-lived Init builds one button per weapon and holds
 * the selected weapon in a reactive ref. It turns each level change of the selected model into
 * either an upgrade event or a preview refresh, and offers gems for a rewarded ad on some screen
 * entries. Refresh is built for a given car. It places the car sprites, spawns the selected
 * weapon's prefab on the car and runs the one-time tutorial. It also drives the confirm popup and
 * plays the upgrade animation. The two halves talk only through Init's subjects: refreshWeapon,
 * weaponUpgraded, upgradeClick and backPressed.
 */
using Assets.Code.Cars.Customizable;
using Assets.Code.Currency;
using Assets.Code.Experience;
using Assets.Code.Models;
using Assets.Code.SolvoNor;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.ObroVia.AdNetworks;
using UnityEngine;
using UnityEngine.UI;
using unity_setting_handles;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Data;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.Weapons {
  public class WeaponUpgradeScreen : ScreenBehaviour {
    [SerializeField, NotNull] WeaponButtonWithText weaponButtonPrefab;
    [SerializeField, NotNull] UIClickForwarder _playButton;
    [SerializeField, NotNull] UIClickForwarder _popupYes, _popupNo;
    [SerializeField, NotNull] Transform _buttonParent;
    [SerializeField, NotNull] GameObject _popupParent;
    [SerializeField, NotNull] Text _title, _popupPrice, _popupDescription;
    [SerializeField, NotNull] CarSpritesDisplay carPreview;
    [SerializeField, NotNull] WeaponTutorial tutorial;
    [SerializeField, NotNull]
    private WeaponPreviewBinding upgradeWeaponPreview;
    [SerializeField, NotNull]
    private WeaponUpgradeAnimationBinding _upgradeAnimation;
    [SerializeField, NotNull]
    private GemForRewardedAdOfferBinding _gemForRewardedAdOffer;
    /// <summary>
    /// Pairs a weapon model with a flag that getWeaponPreview reads to decide whether to fire the
    /// spawned prefab's onActivateUI event. Equality and hashing use both fields.
    /// </summary>
    private struct WeaponToShow : System.IEquatable<WeaponToShow> {
      public readonly WeaponModel model;
      public readonly bool invokeUiEvents;

      public WeaponToShow(WeaponModel model, bool invokeUiEvents) {
        this.model = model;
        this.invokeUiEvents = invokeUiEvents;
      }

      public override string ToString() =>
        $"WeaponToShow(model: {model}, invokeUiEvents: {invokeUiEvents})";

      public override int GetHashCode() {
        unchecked {
          // Hash combine with the 397 multiplier; a null model contributes 0 instead of being
          // dereferenced.
          return ((model != null ? model.GetHashCode() : 0) * 397) ^ invokeUiEvents.GetHashCode();
        }
      }

      public bool Equals(WeaponToShow other) =>
        model.Equals(other.model) && invokeUiEvents.Equals(other.invokeUiEvents);

      public override bool Equals(object obj) {
        if (obj == null) return false;
        return obj is WeaponToShow && Equals((WeaponToShow) obj);
      }

      public static bool operator ==(WeaponToShow left, WeaponToShow right) => left.Equals(right);
      public static bool operator !=(WeaponToShow left, WeaponToShow right) => !left.Equals(right);
    }

    /// <summary>
    /// Built once per weapon list; its subscriptions live as long as the screen's GameObject, while
    /// each Refresh adds its own shorter-lived ones.
    /// </summary>
    public class Init : DefaultScreen {
      readonly WeaponUpgradeScreen backing;
      readonly NonEmpty<ImmutableArray<WeaponModel>> weapons;
      readonly CarMaterialFactory carMaterialFactory;
      readonly IObserver<ScreenEvent> eventStream;
      /// <summary>
      /// weaponUpgraded carries models whose level just changed; refreshWeapon carries selections
      /// that only need their preview respawned; upgradeClick forwards button presses to Refresh.
      /// </summary>
      readonly Subject<WeaponModel> weaponUpgraded = new Subject<WeaponModel>();
      readonly Subject<WeaponToShow> refreshWeapon = new Subject<WeaponToShow>();
      readonly Subject<WeaponModel> upgradeClick = new Subject<WeaponModel>();
      readonly IRxRef<WeaponToShow> selectedWeapon;
      readonly VirtualPremiumCurrencyModule.Init gemsModule;
      private PremiumCurrencyModel gemsModel => gemsModule.model;
      /// <summary>
      /// Persisted per player and false until Refresh first shows the tutorial; it also gates the
      /// gem offer.
      /// </summary>
      readonly PrefVal<bool> tutorialWatched = PrefVal.player.boolean("Weapon-upgrade-tutorial-watched", false);
      readonly IRxRef<uint> timesPlayerEnteredThisScreen = RxRef.a(0u);
      readonly Subject<Unit> backPressed = new Subject<Unit>();
      readonly List<WeaponButtonWithText.Init> weaponButtons;
      private readonly WeaponPreviewBinding.Init upgradeWeaponPreview;
      private readonly GemForRewardedAdOfferBinding.Init offer;

      public override GameObject gameObject => backing.gameObject;

      public Init(
        WeaponUpgradeScreen backing, NonEmpty<ImmutableArray<WeaponModel>> weapons,
        SolvoNorLevelUpModule.Init levelUpModule,
        VirtualPremiumCurrencyModule.Init premiumCurrencyModule,
        LazyVal<DialogFactory> dialogFactory,
        CarMaterialFactory carMaterialFactory,
        IObserver<ScreenEvent> eventStream,
        RewardedAds ads
      ) : base(ScreensEnum.WeaponsUpgrade, null) {
        this.backing = backing;
        this.weapons = weapons;
        gemsModule = premiumCurrencyModule;
        this.carMaterialFactory = carMaterialFactory;
        this.eventStream = eventStream;
        weaponButtons = new List<WeaponButtonWithText.Init>();
        // Ties these subscriptions to the screen object's lifetime, so they end when it is
        // destroyed.
        var dt = backing.gameObject.asDisposableTracker();

        offer = new GemForRewardedAdOfferBinding.Init(
            backing._gemForRewardedAdOffer, ads, baseScreenName, premiumCurrencyModule, dialogFactory
          );
        
        // The offer is tried when the entry count is a multiple of 3, e.g. on entries 3 and 6 but
        // not 4, and only after the tutorial was watched.
        timesPlayerEnteredThisScreen.subscribe(dt, times => {
          if (times % 3 == 0 && tutorialWatched.value) {
            offer.tryShow();
          }
        });

        // Initial weapon
        selectedWeapon = RxRef.a(new WeaponToShow(weapons.head(), invokeUiEvents: true));
        // Follows the level of whichever model is selected. If a previous level exists and differs
        // from the new one, e.g. 2 then 3, it pushes weaponUpgraded. With no previous level or the
        // same level, it pushes refreshWeapon.
        selectedWeapon.flatMap(w => w.model.upgradeLevel.changesOpt().map(tplLvl => 
          t(w, tplLvl)))
        .subscribe(dt, tpl => {
            var (weapon, levelTpl) = tpl;
            if (levelTpl._1.exists(oldLvl => levelTpl._2 - oldLvl != 0)) weaponUpgraded.push(weapon.model);
            else refreshWeapon.push(weapon);
          });
        // Preview shown inside the confirm popup; tracked so it is disposed with the screen.
        upgradeWeaponPreview = new WeaponPreviewBinding.Init(backing.upgradeWeaponPreview, carMaterialFactory).tap(a=>dt.track(a));

        foreach (var model in weapons.a) {
          // Binding
          var btn = new WeaponButtonWithText.Init(
            backing.weaponButtonPrefab.clone(parent: backing._buttonParent),
            model
          );
          // Finds the level-up reward that grants this weapon by matching its data; empty if no
          // reward grants it.
          var weaponReward = levelUpModule.weaponRewards.find(wr => model.data == wr.weapon);
          // The unlock level label is filled only if the weapon is locked at construction time.
          if (model.isLocked.value && weaponReward.valueOut(out var lockedReward)) {
            btn.lockedText.text = lockedReward.unlockAtPlayerLevel.levelNumber.ToString();
          }
          // Locked wins over selected; otherwise the button is Selected when the current
          // selection's model is this model, compared with ==.
          model.isLocked.zip(selectedWeapon, t).subscribe(dt, tpl => {
            var (isLocked, currentSelected) = tpl;
            btn.setState(
              isLocked ? WeaponButton.Init.State.Locked :
              currentSelected.model == model ? WeaponButton.Init.State.Selected : 
              WeaponButton.Init.State.Unlocked
            );
          });

          // Pulses the outline when the weapon is unlocked and the gem balance covers its current
          // price, e.g. 120 gems against a price of 100 turns it on.
          model.isLocked.zip(premiumCurrencyModule.model.rx, t).subscribe(dt, tpl =>
            btn.activateOutlineAnimation(!tpl._1 && tpl._2 >= model.getCurrentGemPrice())
          );

          // A locked weapon with a known reward shows a dialog naming the unlock level. Any other
          // click, including a locked weapon without a reward, selects it and fires its UI events.
          btn.init.onClick.subscribe(dt, _ => {
            if (model.isLocked.value && weaponReward.valueOut(out var reward))
              dialogFactory.strict.createShortInfo(
                $"Reach level {reward.unlockAtPlayerLevel.levelNumber} to unlock {model.data.label}!",
                "Close",
                ModalDialog.ButtonType.NEGATIVE
              );
            else selectedWeapon.value = new WeaponToShow(model, invokeUiEvents: true);
          });
          // Locked models are filtered out later by Refresh, not here.
          btn.onUpgradeClick.subscribe(dt, _ => upgradeClick.push(model));
         
          weaponButtons.Add(btn);
          dt.track(btn);
        }
      }

      /// <summary>
      /// Each entry bumps the counter, which re-runs the gem offer check.
      /// </summary>
      public override void onEnter() {
        base.onEnter();
        timesPlayerEnteredThisScreen.value++;
      }

      /// <summary>
      /// Back is consumed first by an open offer, then by the open upgrade popup. The popup's
      /// Refresh subscriber reads backPressed as a "No" answer. Otherwise back is left to the
      /// caller.
      /// </summary>
      public override bool handleBack() {
        if (offer.isActive.value) {
          offer.hide();
          return true;
        }
        else if (backing._popupParent.activeSelf) {
          backPressed.push(F.unit);
          return true;
        }
        else return false;
      }

      /// <summary>
      /// Can be refreshed without re-initializing the whole screen.
      /// </summary>
      public class Refresh : ForwardedScreen<Init>, GameUsableScreen, IScreenWithCoinsView {
        /// <summary>
        /// Currently selected weapon instance. There can be only one in the game at any time.
        /// </summary>
        Option<WeaponUpgradeBinding> weaponInstanceOpt;
        /// <summary>
        /// Separate from Init's tracker, so disposing a Refresh drops its subscriptions to Init's
        /// subjects without touching Init.
        /// </summary>
        readonly IDisposableTracker dt = new DisposableTracker();
        /// <summary>
        /// Set for the length of an upgrade animation so handleBack swallows back presses.
        /// </summary>
        readonly Ref<bool> backIsDisabled = Ref.a(false);

        public Refresh(Init backing, CarsSkinModel car, System.Action onPlayClicked) : base(backing) {
          var binding = backing.backing;
          var playerWeapon = backing.weapons.head();
          // Option of the second weapon; empty when only one weapon exists.
          var nextPlayerWeapon = backing.weapons.a.get(1);
          var gems = backing.gemsModel.savedRx.value;

          binding.tutorial.gameObject.SetActive(false);
          binding._upgradeAnimation.gameObject.SetActive(false);
          // The tutorial needs: not yet watched, a second weapon, and gems covering each of the
          // first two weapons' current prices on its own. For example, 50 gems with prices 30 and
          // 40 passes although both together cost 70. It also needs at least two buttons for its
          // two targets.
          if (
            !backing.tutorialWatched.value && 
            nextPlayerWeapon.valueOut(out var nextWeapon) &&
            playerWeapon.getCurrentLevelUpgrade.gemPrice <= gems &&
            nextWeapon.getCurrentLevelUpgrade.gemPrice <= gems &&
            backing.weaponButtons.Count > 1
          ) {
            binding.tutorial.gameObject.SetActive(true);
            backing.tutorialWatched.value = true;
            // The tutorial binding is created one frame later and tracked by this Refresh.
            ASync.NextFrame(() => 
              new WeaponTutorial.Init(
                binding.tutorial, backing.weaponButtons[0].backing.upgradeBtn,
                backing.weaponButtons[1].backing.upgradeBtn, backing.gemsModule.view.strict.clickzonePos
              ).tap(a => dt.track(a))
            );
          }
          backing.backing._playButton.onClick.subscribe(dt, _ => onPlayClicked());

          // Spawns the selected weapon's current-level prefab under the given parent and updates
          // the title text.
          WeaponUpgradeBinding selectedWeaponPreview(Transform weaponParent) =>
            getWeaponPreview(backing.selectedWeapon.value, backing.backing._title, weaponParent);

          // Refresh car
          var carPreview = binding.carPreview;
          carPreview.showCarSprite.value = true;
          carPreview.setCarWithCurrentParts(car, backing.carMaterialFactory, 45f);
          // Runs once per car sprites instance that appears, spawning the selected weapon at that
          // car's mount and wrapping it in a ref so it can be swapped.
          carPreview.carSprites.collect(a => a)
            .map(c => {
              var currentWeapon = RxRef.a(
                selectedWeaponPreview(getWeaponParent(backing.selectedWeapon.value.model.data, c))
              );
              return t(c, currentWeapon);
            }).subscribe(dt, tpl => {
              var (c, rx) = tpl;
              var currentWeapon = rx;
              // Per-car tracker tied to the sprites object; also tracked by dt, so subscriptions
              // end when either the car object goes away or this Refresh is disposed.
              var carDisposable = c.gameObject.asDisposableTracker();
              dt.track(carDisposable);

              void refreshWeaponPreview(WeaponToShow w) =>
                currentWeapon.value = selectedWeaponPreview(getWeaponParent(w.model.data, c));

              // Weapon preview changes
              backing.refreshWeapon.subscribe(carDisposable, refreshWeaponPreview);
              // An upgrade animates the weapon at the mount for the upgraded model, not
              // necessarily the mount used before.
              backing.weaponUpgraded.subscribe(carDisposable, model =>
                UpgradeAnimation(currentWeapon, c, binding._upgradeAnimation, getWeaponParent(model.data, c))
              );
              // Each replacement destroys the previous instance and remembers the new one, so
              // Dispose can remove the one still shown.
              currentWeapon.changesOpt().subscribe(carDisposable, t => {
                // Previous weapon could not exist.
                if (t._1.valueOut(out var oldWeapon) && oldWeapon) oldWeapon.Dispose();

                weaponInstanceOpt = t._2.some();
              });
            });

          // Upgrade button click
          backing.upgradeClick
            .filter(model => !model.isLocked.value)
            .subscribe(dt, model => {
              // Below the price, no popup opens; the screen event asks for more premium currency
              // instead.
              var price = model.getCurrentGemPrice();
              if (backing.gemsModel.savedRx.value >= price) {
                binding._popupPrice.text = price.ToString();
                binding._popupDescription.text = model.getNextLevelDescription;

                // The popup preview shows the car with this model.
                backing.upgradeWeaponPreview.show(car, model, 30f);
                binding._popupParent.SetActive(true);
                // Yes, No and back are merged into one bool; only the first answer is taken, and
                // all three hide the popup.
                binding._popupYes.onClick.map(_ => true)
                    .join(binding._popupNo.onClick.map(_ => false))
                    .join(backing.backPressed.map(_ => false))
                    .subscribeForOneEvent(dt, confirmed => {
                      binding._popupParent.SetActive(false);
                      if (confirmed) {
                        // Selecting before upgrade() makes this model's level stream the one being
                        // followed, so the level change reaches weaponUpgraded and starts the
                        // animation. The false flag keeps the respawned preview from firing its UI
                        // events, which the animation fires itself at the end.
                        backing.selectedWeapon.value = new WeaponToShow(model, false);
                        model.upgrade();
                        // The price is converted with clamping before it is subtracted from the
                        // gem balance.
                        backing.gemsModel.value -= price.toIntClamped();
                      }
                    });
              }
              else backing.eventStream.push(ScreenEventNeedMorePremiumCurrency.instance);
            });

          // Runs in sequence: tint fades in, the old weapon shrinks to zero, the new level's
          // prefab replaces it and grows to full size, its UI events fire, the tint fades out, and
          // the scene is restored. Back stays disabled from the start until the restore step.
          Future<Unit> UpgradeAnimation(
            IRxRef<WeaponUpgradeBinding> currentWeapon, CarSprites carSprites,
            WeaponUpgradeAnimationBinding animationBinding, Transform weaponParent
          ) {
            var before = animationBinding.beforeUpgrade;
            var after = animationBinding.afterUpgrade;

            var initialParent = carSprites.transform.parent;
            var tint = animationBinding.tint;
            var initialTintAlpha = tint.color.a;
            // Assigning position to avoid any movement.
            before.transform.position = after.transform.position = weaponParent.position;
            // The car is moved under the animation's holder for the duration and put back under
            // its original parent at the end.
            carSprites.transform.SetParent(animationBinding.carHolder.transform);
            after.gameObject.SetActive(false);
            binding._upgradeAnimation.gameObject.SetActive(true);
            // Both tint tweens last 0.15 seconds, between zero alpha and the tint's starting
            // alpha.
            TweenManager tintInAnim = Tweener.tweenColorAlpha(
              tint, 0f, initialTintAlpha, Eases.quadIn, 0.15f
            ).managed();
            TweenManager tintOutAnim = Tweener.tweenColorAlpha(
              tint, initialTintAlpha, 0f, Eases.quadIn, 0.15f
            ).managed();

            before.gameObject.SetActive(true);
            dt.track(tintInAnim.play());
            backIsDisabled.value = true;

            return tintInAnim.onEnd.toFuture()
              .flatMap(_ => {
                // Wait to finish before anim and start a new animation
                var beforeDismiss = scaleIn(currentWeapon.value);
                dt.track(beforeDismiss.play());
                return beforeDismiss.onEnd.toFuture();
              })
              .flatMap(_ => {
                // Swap weapon instances to allow for weapon dependent animations
                currentWeapon.value = selectedWeaponPreview(weaponParent);

                // The before and after animation objects are swapped at the moment the weapon
                // instance is replaced.
                before.gameObject.SetActive(false);
                after.gameObject.SetActive(true);

                // Wait for after anim to finish
                var afterDismiss = scaleOut(currentWeapon.value);
                dt.track(afterDismiss.play());
                return afterDismiss.onEnd.toFuture();
              })
              .flatMap(_ => {
                // Launch events and wait for the screen
                currentWeapon.value.onActivateUI.invoke();
                dt.track(tintOutAnim.play());
                return tintOutAnim.onEnd.toFuture();
              })
              .flatMap(_ => {
                // Reset scene
                carSprites.transform.SetParent(initialParent);
                backIsDisabled.value = false;
                // The tint-out leaves alpha at zero, so the starting alpha is written back for the
                // next run.
                tint.color = tint.color.withAlpha(initialTintAlpha);
                binding._upgradeAnimation.gameObject.SetActive(false);
                return Future<Unit>.successful(F.unit);
              });

            // Useful functions
            TweenManager scaleIn(WeaponUpgradeBinding weapon) =>
              TweenTimeline.parallel(weapon.scalers.map(a => Tweener.tweenScale(
                a, Vector3.one, Vector3.zero, Eases.quadIn, animationBinding.scaleInAnimDuration
              ).upcast<Tweener<Vector3, Transform>, TweenTimelineElement>())).build().managed();
            // Grows every scaler of the weapon from zero to full size in parallel; scaleIn does
            // the reverse shrink.
            TweenManager scaleOut(WeaponUpgradeBinding weapon) =>
              TweenTimeline.parallel(weapon.scalers.map(a => Tweener.tweenScale(
                a, Vector3.zero, Vector3.one, Eases.quadIn, animationBinding.scaleOutAnimDuration
              ).upcast<Tweener<Vector3, Transform>, TweenTimelineElement>())).build().managed();
          }
        }

        /// <summary>
        /// Clones the current-level prefab under the parent and moves its objects to the UI layer.
        /// It sets the title to the weapon's label and fires onActivateUI only when the flag asks
        /// for it.
        /// </summary>
        static WeaponUpgradeBinding getWeaponPreview(WeaponToShow weapon, Text title, Transform weaponParent) {
          var weaponToClick = weapon.model.getCurrentLevelUpgrade.prefab.clone(
            parent: weaponParent
          );
          weaponToClick.gameObject.doRecursively(a => a.gameObject.setLayerRecursively((int) Layers.UI));
          title.text = weapon.model.data.label;

          if (weapon.invokeUiEvents) weaponToClick.onActivateUI.invoke();
          return weaponToClick;
        }

        /// <summary>
        /// Falls back to the car's own transform when the car defines no position for this weapon.
        /// </summary>
        static Transform getWeaponParent(Weapon weapon, CarSprites c) =>
          c.getWeaponPosition(weapon).getOrElse(c.transform);

        /// <summary>
        /// Ends every subscription of this Refresh and destroys the last weapon instance spawned on
        /// the car.
        /// </summary>
        public void Dispose() {
          dt.Dispose();
          foreach (var weapon in weaponInstanceOpt)
            if (weapon) weapon.Dispose();
        }

        /// <summary>
        /// During an upgrade animation back is consumed and ignored; otherwise Init's rules apply.
        /// </summary>
        public override bool handleBack() => backIsDisabled.value || base.handleBack();

        public Option<IScreenWithCoinsView> asScreenWithCoinsView =>
          ((IScreenWithCoinsView) this).some();
        /// <summary>
        /// The coins, experience and premium currency views are all shown on this screen.
        /// </summary>
        public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
        public IRxVal<bool> expViewEnabled => RxVal.cached(true);
        public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(true);
      }
    }
  }
}
