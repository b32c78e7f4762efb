/*
 * On start, with probability percentage, flips the object 180 degrees around its local Y axis
 * (ToggleX) or X axis (ToggleY), as randomFlipType selects; None never flips. ToggleX and ToggleY
 * can also be called directly, and calling one twice restores the original rotation.
 */
namespace Assets.Textures.Props.Prehistoric.miniScripts {
    using AdvancedInspector;
    using com.beltelor.TLPLib.Components.Interfaces;
    using UnityEngine;

    public class ToggleAnimation : MonoBehaviour, IMB_Start {
        public void ToggleX() {
            gameObject.transform.Rotate(0, 180f, 0f, Space.Self);
        }
        
        public void ToggleY() {
            gameObject.transform.Rotate(180f, 0f, 0f, Space.Self);
        }

        public void Start() {
            if (Random.value > percentage)
                return;
            
            if (randomFlipType == FlipType.FlipX)
                ToggleX();

            if (randomFlipType == FlipType.FlipY)
                ToggleY();
        }

        public enum FlipType {
            None,
            FlipX,
            FlipY
        }

        [SerializeField] private FlipType randomFlipType;
        [SerializeField, Help(HelpType.PreInfo, "Percentage of random Flip\n0 - 0%. 1 - 100%")] private float percentage = 0.5f;
    }
}
