/*
 * Applies one color to every slot named in the list, once, when the object starts. It then calls
 * the renderer's LateUpdate so the new colors appear right away.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

namespace Assets.Code.Spine
{
    [RequireComponent(typeof(SkeletonRenderer))]
    public class SpineMultipleSlotColor : MonoBehaviour
    {
        public Color color = Color.white;
        [SpineSlot]
        public string[] targetSlot;

        void Start()
        {
            SkeletonRenderer skeleton = GetComponent<SkeletonRenderer>();
            foreach (string targetSlotName in targetSlot)
            {
                Slot slot = skeleton.skeleton.FindSlot(targetSlotName);
                slot.SetColor(color);
            }
            skeleton.LateUpdate();
        }
    }
}
