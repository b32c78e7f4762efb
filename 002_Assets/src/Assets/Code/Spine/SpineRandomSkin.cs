/*
 * Replaces this object's skeleton with a fresh one and applies a random skin.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine
{
    [RequireComponent(typeof(SkeletonAnimation))]
    public class SpineRandomSkin : MonoBehaviour
    {
        void Start()
        {
            var skeletonAnimation = GetComponent<SkeletonAnimation>();

            var skins = skeletonAnimation.skeleton.data.skins;

            // The int overload excludes the maximum, so index 0 is never picked; with 3 skins n is
            // 1 or 2.
            var n = Random.Range(1, skins.Count);
            var skeletonData = skeletonAnimation.skeleton.data;
            skeletonAnimation.skeleton = new global::Spine.Skeleton(skeletonData);
            skeletonAnimation.skeleton.SetSkin(skins.Items[n]);
        }
    }
}
