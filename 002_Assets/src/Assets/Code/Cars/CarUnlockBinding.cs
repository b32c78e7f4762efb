/*
 * Drives the car-unlock panel: Init subscribes to the car to unlock, its unlock date and ad
 * availability, keeps a remaining-time value ticking once per second while the component is
 * enabled, and from those values picks which unlock buttons show and what cooldown text appears.
 * An optional promotion button, cloned next to the tap-to-unlock button, takes the place of the
 * normal buttons when the promoted car is the one to unlock. Every unlock route ends in a push on
 * unlockClicked. The outer component also plays the unlock, appear and disappear tweens on the
 * background.
 */
using System;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.Cars {
  using com.beltelor.TLPLib.Reactive;
  public class CarUnlockBinding : MonoBehaviour, com.beltelor.TLPLib.Components.Interfaces.IMB_OnEnable {
    [SerializeField] Color newCarInTextColor;
    [SerializeField] Color carReadyTextColor;
    [SerializeField, NotNull] Text carCooldownText;
    [SerializeField, NotNull] Text coinUnlockText;
    [SerializeField, NotNull] Text newCarInTextField;
    [SerializeField, NotNull] UIClickForwarder _watchVideo;
    [SerializeField, NotNull] UIClickForwarder _buyWithCoins;
    [SerializeField, NotNull] UIClickForwarder _tapToUnlock;
    [SerializeField, NotNull] UIClickForwarder _unlockAll;
    [SerializeField, NotNull] CarSpritesDisplay _nextUnlockableCar;
    [SerializeField, NotNull] ParticleSystem onUnlockParticles;
    [SerializeField, NotNull] Sprite unlockBackground;
    [SerializeField, NotNull] Sprite normalBackground;
    [SerializeField, NotNull] Image background;
    [SerializeField, NotNull] Transform fingerPointer;
    [SerializeField, NotNull] SoundInfo onCarUnlock;
    
    /// <summary>
    /// Wires the panel once on construction; subscriptions go to the game object's disposable
    /// tracker, which Dispose releases.
    /// </summary>
    public class Init: IDisposable {
      public readonly CarUnlockBinding backing;
      readonly Tween fingerMovement;
      UIClickForwarder tapToUnlock { get { return backing._tapToUnlock; } }
      public UIClickForwarder watchVideo { get { return backing._watchVideo; } }
      public UIClickForwarder buyWithCoins { get { return backing._buyWithCoins; } }
      public UIClickForwarder unlockAll { get { return backing._unlockAll; } }
      public CarSpritesDisplay nextUnlockableCar { get { return backing._nextUnlockableCar; } }
      IDisposableTracker dt { get { return backing.gameObject.asDisposableTracker(); } }

      public IObservable<Unit> unlockClicked { get { return _unlockClicked; } }
      readonly Subject<Unit> _unlockClicked = new Subject<Unit>();

      public Init(
        CarUnlockBinding backing, IRxVal<Option<CarsSkinModel>> carToUnlock, IRxVal<Option<DateTime>> carUnlockedOn, IRxVal<bool> adsAvailable, [NotNull] Func<Duration, int> calculateUnlockPrice,
        Option<CarSelectScreen.GreedyGameCarSelectData> ggPromotionData, 
        Customizable.CarMaterialFactory carMaterialFactory
      ) {
        this.backing = backing;
        var unlockedOnDateOpt = Option<DateTime>.None; // caching ref for date if callback is bugged
        // None until a date arrives; zero or below means the car can be unlocked now.
        var remainingUnlockTime = RxRef.a(Option<TimeSpan>.None); 
        // Endless yoyo moving the finger (-20, 20) relative to its start over one second, paused
        // right away until setActiveFingerAnimations(true).
        fingerMovement = backing.fingerPointer.DOLocalMove(new Vector3(-20, 20), 1)
          .SetRelative()
          .SetLoops(-1, LoopType.Yoyo);
        setActiveFingerAnimations(false);
        nextUnlockableCar.showCarSprite.value = true;
        nextUnlockableCar.layerOffsetRef.value = new CarSpritesDisplay.LayerOffset(unity_setting_handles.SortingLayers.Foreground, 100);

        // A date already in the past gives zero remaining; otherwise the difference from now.
        carUnlockedOn.subscribe(dt, unlockedOnOpt => {
          unlockedOnDateOpt = unlockedOnOpt;
          foreach (var unlockedOn in unlockedOnDateOpt) {
            var isUnlocked = unlockedOn < DateTime.Now;
            remainingUnlockTime.value = isUnlocked ? 0.seconds().toTimeSpan.some() : (unlockedOn - DateTime.Now).some();
          }
        });
        // Each enable starts a fresh one-second timer, which recomputes the time from the cached
        // date only while the remaining time is still positive, so it stops changing once it
        // reaches zero.
        backing.onEnable += () => {
          ASync.EveryXSeconds(1f, backing, () => {
            if (unlockedOnDateOpt.isNone) remainingUnlockTime.value = Option<TimeSpan>.None;
            foreach (var time in remainingUnlockTime.value) {
              if (time.TotalSeconds > 0) {
                foreach (var unlockedOn in unlockedOnDateOpt)
                  remainingUnlockTime.value = (unlockedOn - DateTime.Now).some();
              }
            }
            return true;
          });
        };
        // The promo button is cloned inactive at the tap-to-unlock position; clicking it opens the
        // promo screen, and a click on that screen or the timeout destroys it and reports an
        // unlock click.
        var promoBtnOpt = ggPromotionData.map(data => {
          var buttonTransform = tapToUnlock.transform;
          var promotion = data.promoCarData;
          var unityPromotion = promotion.carUnlockButton;
          var promoButton =
            unityPromotion.prefab.clone(
              pos: buttonTransform.position, parent: buttonTransform.parent, setActive: false
            );
          promoButton.onClick.subscribe(dt, _ => {
            var promoScreen = promotion.carUnlockPromoScreen.prefab.clone(parent: data.promoOverlayParent);
            promoScreen.gameObject.SetActive(true);
            promoScreen.onClick.toFuture().timeout(
              Ads.GreedyGame.GreedyGamePromotion.PROMO_SCREEN_TIMEOUT, TimeContext.playMode.withBehaviour(promoScreen)
            ).onComplete(__ => {
              Destroy(promoScreen.gameObject);
              _unlockClicked.push(F.unit);
            });
          });
          // Pairs the button with its data so the display code can compare car identifiers.
          return t(promoButton, data);
        });
        tapToUnlock.onClick.subscribe(dt, _ => _unlockClicked.push(F.unit));
        // Re-evaluates whenever either the remaining time or ad availability changes.
        remainingUnlockTime.zip(adsAvailable, t)
        .subscribe(
            dt,
            tpl => {
              var (optTime, areAdsAvailable) = tpl;
              // None counts as locked, so only a known time of zero or less shows tap-to-unlock.
              var isUnlockedVideo = optTime.fold(false, a => a.TotalSeconds <= 0);
              tapToUnlock.gameObject.SetActive(isUnlockedVideo);
              buyWithCoins.gameObject.SetActive(!isUnlockedVideo);
              watchVideo.gameObject.SetActive(areAdsAvailable && !isUnlockedVideo);
              foreach (var time in optTime) {
                backing.coinUnlockText.text = calculateUnlockPrice(time.toDuration()).s();
                foreach (var car in carToUnlock.value) {
                  // A promoted car hides all three normal buttons and shows only the promo button,
                  // labelled READY.
                  var isPromoCar = promoBtnOpt.exists(a => a._2.promoCarData.carBinding.uniqueIdentifier == car.binding.uniqueIdentifier);
                  foreach (var promo in promoBtnOpt)
                    promo._1.gameObject.SetActive(isPromoCar);
                  if (isPromoCar || isUnlockedVideo) {
                    if (isPromoCar) {
                      watchVideo.gameObject.SetActive(false);
                      tapToUnlock.gameObject.SetActive(false);
                      buyWithCoins.gameObject.SetActive(false);
                    }
                    refreshCarInfo("READY!", backing.carReadyTextColor, car.binding.title);
                  }
                  else
                    refreshCarInfo("NEW VEHICLE IN:", backing.newCarInTextColor, formatTime(time));
                }
              }
            });
        carToUnlock.subscribe(dt, carOpt => {
          foreach (var car in carOpt) {
            nextUnlockableCar.setCarWithCurrentParts(car, carMaterialFactory, 25f);
          }
        });
      }

      /// <summary>
      /// Hides the pointer and pauses its tween together, so the tween never runs while hidden.
      /// </summary>
      public void setActiveFingerAnimations(bool setActive) {
        backing.fingerPointer.gameObject.SetActive(setActive);
        if (setActive) fingerMovement.Play();
        else fingerMovement.Pause();
      }

      void refreshCarInfo(string newCarText, Color newCarTextColor, string carCooldownText) {
        backing.newCarInTextField.text = newCarText;
        backing.newCarInTextField.color = newCarTextColor;
        backing.carCooldownText.text = carCooldownText;
      }

      /// <summary>
      /// Days fold into hours: 1 day 2 h 5 min gives "26 h 5 min"; under an hour, 3 min 7 s gives
      /// "3 min 7 s".
      /// </summary>
      static string formatTime(TimeSpan time) {
        var hoursWithDays = time.Days * 24 + time.Hours;
        if (hoursWithDays <= 0) return $"{time.Minutes.s()} min {time.Seconds.s()} s";
        return $"{hoursWithDays.s()} h {time.Minutes.s()} min";
      }

      public void Dispose() => dt.Dispose();
    }
    
    /// <summary>
    /// Plays the sound, swaps in the unlock sprite, starts particles, shakes for two seconds,
    /// restores the normal sprite, then shrinks the background to zero.
    /// </summary>
    public Sequence playUnlockAnimation() => 
        DOTween.Sequence()
            .OnStart(() => { onCarUnlock.play(1,0); })
            .AppendCallback(()=> background.sprite = unlockBackground)
            .AppendCallback(() => onUnlockParticles.Play())
            .Append(background.transform.DOShakeRotation(2,90,10,90))
            .AppendCallback(() => background.sprite = normalBackground)
            .Append(playDisappear());

    Tween playDisappear() => background.transform.DOScale(Vector3.zero, 0.25f);

    /// <summary>
    /// Scales the background back to full size after playUnlockAnimation has shrunk it.
    /// </summary>
    public Tween playAppear() => background.transform.DOScale(Vector3.one, 1f);

    /// <summary>
    /// Raised from OnEnable so Init can restart its countdown timer on every enable.
    /// </summary>
    event System.Action onEnable;
    public void OnEnable() => onEnable?.Invoke();
  }
}
