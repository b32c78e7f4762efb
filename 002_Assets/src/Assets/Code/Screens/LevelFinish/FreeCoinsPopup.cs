/*
 * Shows a popup with a coin amount on two piles and reports through a future whether the player
 * chose to watch an ad or closed it. show fills the texts, subscribes once to the close clicks and
 * once to the watch-ad button, then scales the popup in from zero. Either path runs a shrink tween
 * that hides the object. Completing the future drops both subscriptions. tryClose feeds
 * backClicked, so outside code can close the popup the same way the button does.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
    public class FreeCoinsPopup : MonoBehaviour, IMB_Start {
        [SerializeField, NotNull] private UIClickForwarder _closeButton;
        [SerializeField, NotNull] private UIClickForwarder _watchAd;
        [SerializeField, NotNull] public Text _rightPileText;
        [SerializeField, NotNull] public Text _leftPileText;

        /// <summary>
        /// Pushed by tryClose. In show it is joined with close-button clicks, so both go through
        /// the same hide path.
        /// </summary>
        private readonly Subject<Unit> backClicked = new Subject<Unit>();

        /// <summary>
        /// This runs independently of show: any close click deactivates the object at once, without
        /// the shrink tween.
        /// </summary>
        public void Start()
        => closeButton.onClick.subscribe(gameObject,_ => gameObject.SetActive(false));

        public enum PopupResult : byte {
            CloseClicked,
            OkClicked
        }

        public Future<PopupResult> show(int coins) {
            var fut = Future<PopupResult>.async(out var promise);
            var coinsText = coins.ToString();
            leftPileText.text = coinsText;
            rightPileText.text = coinsText;
            var closeSub = closeButton.onClick.join(backClicked).subscribeForOneEvent(NoOpDisposableTracker.instance, _ => hideMe());
            var watchSub = watchAd.onClick.subscribeForOneEvent(NoOpDisposableTracker.instance, _ => {
                hideMe();
                // This completion is attempted right after hideMe starts, so the CloseClicked
                // attempt from the animation's end comes after OkClicked.
                promise.tryComplete(PopupResult.OkClicked);
            });
            
            // Shrinks the popup to zero over 0.33 seconds, then deactivates it and restores unit
            // scale so the next show's From tween ends at full size. Finally it tries to complete
            // with CloseClicked.
            void hideMe() {
                transform
                    .DOScale(Vector3.zero, 0.33f)
                    .OnComplete(() => {
                        gameObject.SetActive(false);
                        transform.localScale = Vector3.one;
                        promise.tryComplete(PopupResult.CloseClicked);
                    })
                    .Play();
            }
    
            fut.onComplete(_ => {
                watchSub.unsubscribe();
                closeSub.unsubscribe();
            });
            
            gameObject.SetActive(true);
            transform
                .DOScale(Vector3.zero, 0.33f)
                .From()
                .Play();
            return fut;
        }

        /** Returns true if was open previously. False otherwise. */
        public bool tryClose() {
            // The active state is read before the push, so the result reflects the popup as it was
            // before the close request.
            var active = gameObject.activeSelf;
            backClicked.push(F.unit);
            return active;
        }
        
        public UIClickForwarder closeButton => _closeButton;
        public UIClickForwarder watchAd => _watchAd;
        public Text rightPileText => _rightPileText;
        public Text leftPileText => _leftPileText;
    }
}
