/*
 * When enabled, sets a Spine SkeletonAnimation to a random name from animationNames, one frame
 * later via ASync.NextFrame. It uses the assigned skeletonAnimation or else one on this object,
 * and logs the object's parent chain when neither exists.
 */
using Spine.Unity;
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;

namespace Assets.Textures.Props.Zombie_Race.miniScripts
{
    class SpineChangeAnimationOnEnable : MonoBehaviour, IMB_OnEnable
    {
        public SkeletonAnimation skeletonAnimation;

        [SpineAnimation]
        public string[] animationNames;

        public void OnEnable() {
            // With no assigned animation, falls back to a SkeletonAnimation on this same object.
            if (!skeletonAnimation) {
                var sa = gameObject.GetComponent<SkeletonAnimation>();
                if (sa) {
                    WaitForNextFrame(sa);
                    return;
                } else {
                    Debug.LogError("No skeleton animation for : " + getRecursiveNames(gameObject.transform));
                }
            } else {
                WaitForNextFrame(skeletonAnimation);
            }
        }

        private void WaitForNextFrame(SkeletonAnimation sa) {
            // The int Random.Range excludes its max, so the index is in [0, Length).
            ASync.NextFrame(this, () => sa.AnimationName = animationNames[Random.Range(0, animationNames.Length)]);
        }

        /// <summary>
        /// Builds the name from this object up to the root, such as "Wheel &lt;- Car &lt;- Level".
        /// </summary>
        private string getRecursiveNames(Transform transform) {
            if (transform.parent == null) {
                return transform.gameObject.name;
            } else {
                return transform.gameObject.name + " <- " + getRecursiveNames(transform.parent);
            }
        }
    }
}
