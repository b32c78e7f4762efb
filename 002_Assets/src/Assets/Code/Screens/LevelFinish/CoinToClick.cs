/*
 * Animated coin on the level-finish screen: waitToBeClicked starts a spray effect, explode pulses
 * the inner transform and then swaps the spray for an explosion, and reset undoes both so the coin
 * can be reused.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish
{
    public class CoinToClick : MonoBehaviour
    {
        [NotNull] public Transform forMovingLocally;
        [SerializeField][NotNull] private Transform forPulse;
        [SerializeField][NotNull] private ParticleSystem explosion;
        [SerializeField][NotNull] private ParticleSystem spray;
        [SerializeField][NotNull] private Image coinImage;

        public void setCoinSprite(Sprite sprite) { coinImage.sprite = sprite; }

        private static void pulse(Transform objectTransform, Duration duration) 
        {
            // Splits the time into grow, hold and shrink thirds; for 300 ms each part is 0.1 s,
            // ending with the transform at zero scale.
            var singleDuration = duration.seconds / 3;
            var first = objectTransform.DOScale(Vector3.one * 1.3f, singleDuration).SetEase(Ease.OutQuad);
            var second = objectTransform.DOScale(Vector3.zero, singleDuration).SetEase(Ease.OutQuad);
            DOTween.Sequence().Append(first).AppendInterval(singleDuration).Append(second).Play();
        }

        public void explode() 
        { 
            var animationDuration = 300.millis();
            pulse(forPulse, animationDuration);
            // Waits 0.4 s, just past the 300 ms pulse, so the explosion starts once the coin has
            // shrunk.
            ASync.WithDelay(0.4f, () => 
            {
                spray.Stop();
                explosion.Play();
            }, this, TimeScale.Unity); 
        }

        public void reset()
        {
            transform.localScale = Vector3.one;
            forPulse.localScale = Vector3.one;
            spray.Stop(); 
            explosion.Stop();
        }

        public void waitToBeClicked() { spray.Play(); }
    }
}
