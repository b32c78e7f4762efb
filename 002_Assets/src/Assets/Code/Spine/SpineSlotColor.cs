/*
 * Tints one named slot of this object's skeleton once at start.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine
{
    [RequireComponent(typeof(SkeletonRenderer))]
    public class SpineSlotColor : MonoBehaviour
    {
        public Color color = Color.white;

        [SpineSlot] public string targetSlot;

        void Start()
        {
            var skeletonRenderer = GetComponent<SkeletonRenderer>();
            skeletonRenderer.skeleton.FindSlot(targetSlot).SetColor(color);
            // Called directly so the renderer picks up the new color without waiting for its own
            // LateUpdate.
            skeletonRenderer.LateUpdate();
        }
    }
}
