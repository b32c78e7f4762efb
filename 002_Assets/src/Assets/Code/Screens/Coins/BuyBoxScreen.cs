/*
 * Runs the surprise-box purchase popup and its coin effects. The nested Init wraps the serialized
 * binding, sets the price text, forwards buy and close clicks into a screen event stream, and
 * animates the box in and out with DOTween. Static helpers show not-enough-coins dialogs whose
 * answers complete a Future<bool>. A separate static class animates coins that scatter from a
 * parent and fly to a target, borrowing each coin from a pool and returning it when it arrives.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using DG.Tweening;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.Reactive;
using Object = UnityEngine.Object;
using ButtonData = Assets.Code.Screens.Dialog.ModalDialog.ButtonData;
using ButtonCommonData = Assets.Code.Screens.Dialog.ModalDialog.ButtonCommonData;
using BA_Code = Assets.Code.Screens.Dialog.ModalDialog.BA_Code;

namespace Assets.Code.Screens.Coins {
  using com.beltelor.TLPLib.Reactive;
  public class BuyBoxScreen : ScreenBehaviour {
    /// <summary>
    /// Screen object built around a BuyBoxScreen component; it holds the price and the event
    /// observer that all click and close handlers push into.
    /// </summary>
    public class Init : DefaultScreen, GameUsableScreen, IScreenWithCoinsView {
      readonly BuyBoxScreen backing;
      readonly int lotteryBoxPrice;

      public override GameObject gameObject { get { return backing.gameObject; } }

      readonly Transform stopAnimationPosition;
      readonly IObserver<ScreenEvent> eventStream;

      public void Dispose() { }

      public Init(
        BuyBoxScreen backing, int lotteryBoxPrice,
        IObserver<ScreenEvent> eventStream
      ) : base(ScreensEnum.BuyBox) {
        this.backing = backing;
        this.lotteryBoxPrice = lotteryBoxPrice;
        this.eventStream = eventStream;
        // Each buy click is only forwarded as a ScreenEventBuyBoxClicked; nothing here checks the
        // coin balance.
        buyBoxButton.onClick.subscribe(
          gameObject,
          _ => eventStream.push(ScreenEventBuyBoxClicked.instance)
        );
        backing.buySupriseBoxBinding.boxPriceText.text = lotteryBoxPrice.ToString();
        // The popup and its delayed elements start hidden until showAnimated is called.
        backing.buySupriseBoxBinding.gameObject.SetActive(false);
        backing.buySupriseBoxBinding.delayStuff.SetActive(false);
        // Keeps the box transform, whose localPosition showAnimated uses as the point the box
        // settles at.
        stopAnimationPosition = backing.buySupriseBoxBinding.boxGameObject.transform;
        backing.buySupriseBoxBinding.closeButton.onClick.subscribe(gameObject, _ => hideAnimated());
      }

      /// <summary>
      /// True only after the show animation finishes, because delayStuff is enabled in its
      /// OnComplete, and false again once hideAnimated completes.
      /// </summary>
      public bool isActive { get { return backing.buySupriseBoxBinding.delayStuff.activeSelf; } }

      UIClickForwarder buyBoxButton { get { return backing.buySupriseBoxBinding.buyBoxButton; } }

      public void showAnimated(Transform startAnimationPositionParam, bool isNextBoxFree) {
        backing.buySupriseBoxBinding.gameObject.SetActive(true);
        // When isNextBoxFree is true, the text reads "Free!" instead of the stored price.
        backing.buySupriseBoxBinding.boxPriceText.text = isNextBoxFree ? "Free!" : lotteryBoxPrice.ToString();
        backing.buySupriseBoxBinding.delayStuff.gameObject.SetActive(false);
        backing.buySupriseBoxBinding.boxGameObject.transform.localPosition = stopAnimationPosition.localPosition;
        backing.buySupriseBoxBinding.boxGameObject.transform.localScale = Vector3.one;
        // From() reverses the tweens, so the box travels from the start position and from 0.11
        // scale back to its resting position and full scale over one second.
        backing.buySupriseBoxBinding.boxGameObject.transform.DOLocalMove(startAnimationPositionParam.localPosition, 1f).From();
        backing.buySupriseBoxBinding.boxGameObject.transform.DOScale(Vector3.one * 0.11f, 1f).From().OnComplete(() => {
          backing.buySupriseBoxBinding.delayStuff.gameObject.SetActive(true);
        });
      }

      void hideAnimated() {
        const float animationTime = 0.25f;
        // Shrinks the whole binding to zero in 0.25 seconds, then hides it and restores scale to
        // one so the next showAnimated is visible, and only then pushes the back event.
        backing.buySupriseBoxBinding.transform.DOScale(Vector3.zero, animationTime).OnComplete(() => {
          backing.buySupriseBoxBinding.gameObject.SetActive(false);
          backing.buySupriseBoxBinding.delayStuff.gameObject.SetActive(false);
          backing.buySupriseBoxBinding.transform.localScale = Vector3.one;
          eventStream.push(ScreenEventBackClicked.default_);
        });
      }

      public Option<IScreenWithCoinsView> asScreenWithCoinsView { get { return F.some<IScreenWithCoinsView>(this); } }
      /// <summary>
      /// The coins view is shown with this screen; the experience and premium currency views are
      /// not.
      /// </summary>
      public IRxVal<bool> coinsViewEnabled { get { return RxVal.cached(true); } }
      public IRxVal<bool> expViewEnabled { get { return RxVal.cached(false); } }
      public IRxVal<bool> premiumCurrencyViewEnabled { get { return RxVal.cached(false); } }
    }

    [SerializeField] BuySupriseBoxBinding buySupriseBoxBinding;

    BuyBoxScreen() { }

    /// <summary>
    /// The returned future completes with true for Yes and false for No.
    /// </summary>
    public static Future<bool> notEnoughCoinsDialog(DialogFactory dialogFactory) {
      Promise<bool> promise;
      var future = Future<bool>.async(out promise);

      var yesButton = new ButtonData(
        new ButtonCommonData("Yes", ModalDialog.ButtonType.POSITIVE),
        new BA_Code(() => promise.complete(true))
      );

      var noButton = new ButtonData(
        new ButtonCommonData("No", ModalDialog.ButtonType.NEGATIVE),
        new BA_Code(() => promise.complete(false))
      );

      dialogFactory.createQuestion(
        "Not enough coins.\nDo you want to buy more?",
        yesButton,
        noButton,
        null
      );
      return future;
    }

    public static Future<bool> notEnoughCoinsInfo(DialogFactory dialogFactory) {
      Promise<bool> promise;
      var future = Future<bool>.async(out promise);

      var closeAction = new BA_Code(() => promise.complete(true));
      var ok = new ButtonData(new ButtonCommonData("Close", ModalDialog.ButtonType.POSITIVE), closeAction);
      // The same closeAction is given to the Close button and as the dialog's last argument, so
      // either path completes the future with true.
      ModalDialog.run("Not enough coins.", F.thiz<ButtonData, ButtonData>(ok), dialogFactory.pool, closeAction);
      return future;
    }
  }

  public static class CoinTransferAnimation {
    public static Observable<Unit> spawnNewCoins(
      int amount,
      Duration duration,
      SoundInfo soundInfo,
      Transform parent,
      GameObjectPool<GameObject> pool,
      Fn<Vector3> target
    ) {
      var animationState = new Subject<Unit>();


      // Example: a 5 second duration gives 2 seconds of staggered spawning, 1 second of scatter
      // and 2 seconds of flight, so the last coin arrives at about 5 seconds.
      float coinAppearTime = duration.seconds / 2.5f;
      float scatterTime = 0.5f * duration.seconds / 2.5f;
      float moveToTargetTime = coinAppearTime;

      for (int i = 0; i < amount; i++) {
        // Spawn delays are spread evenly over coinAppearTime; with amount 4 and 2 seconds they are
        // 0, 0.5, 1 and 1.5 seconds. With amount 0 nothing spawns and the subject never pushes.
        ASync.WithDelay((i / (float) amount) * coinAppearTime, () => {
          // instantiate.
          GameObject newCoin = pool.borrow();
          newCoin.transform.SetParent(parent, false);
          newCoin.transform.localPosition = Vector3.zero;
          // Animate.
          var rotation = UnityEngine.Random.value * 360;
          // Each coin scatters to a random distance between 150 and 225 units from the parent's
          // origin.
          var distance = 150f + UnityEngine.Random.value * 75f;
          Sequence ballMovementAnimation = DOTween.Sequence();
          ballMovementAnimation.Append(newCoin.transform.DOLocalMove(new Vector3(Mathf.Cos(rotation) * distance, Mathf.Sin(rotation) * distance), scatterTime)); // scatter
          // target() is read when the coin spawns, not when the flight starts.
          ballMovementAnimation.Append(newCoin.transform.DOMove(target(), moveToTargetTime).SetEase(Ease.InQuad)); // move to

          // On arrival a coin plays the sound, goes back to the pool and pushes one unit, so
          // subscribers get one event per coin.
          ballMovementAnimation.OnComplete(() => {
            soundInfo.playIfSet(1);
            pool.release(newCoin);
            animationState.push(F.unit);
          });
        });
      }
      return animationState;
    }
  }
}
