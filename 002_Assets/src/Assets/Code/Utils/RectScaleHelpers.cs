/*
 * Scales a UI item evenly so its rectangle fits inside a parent rectangle, centres it on the
 * parent's origin, and can push it against one edge. It also moves the item and its children to
 * the UI layer.
 */
using System;
using System.Linq;
using UnityEngine;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.Utils
{
    public static class RectScaleHelpers
    {
        public enum Alignment : byte
        {
            Center,
            Top,
            Bottom,
            Left,
            Right
        }

        public static void fitRescaleUIElement(
            Rect parentRect, Rect itemCalculatedRect, Transform scalableItem,
            Alignment alignment = Alignment.Center
        )
        {
            var widthScale = itemCalculatedRect.width / parentRect.width;
            var heightScale = itemCalculatedRect.height / parentRect.height;
            // The larger ratio wins so both sides fit; parent 200×100 and item 400×100 give ratios
            // 2 and 1, so the factor is 0.5 and the item becomes 200×50.
            var scaleFactor = 1 / Math.Max(heightScale, widthScale);

            // localScale is multiplied rather than set, so repeated calls compound.
            scalableItem.localScale *= scaleFactor;

            var alignmentOffset = calculateOffset(parentRect, itemCalculatedRect, scaleFactor, alignment);
            // Subtracting the scaled centre puts the item's centre at the local origin; the
            // Vector2 result sets local z to 0.
            scalableItem.localPosition = -itemCalculatedRect.center * scaleFactor + alignmentOffset;
            scalableItem.gameObject.setLayerRecursively((int)unity_setting_handles.Layers.UI);
        }

        private static Vector2 calculateOffset(
            Rect parentRect,
            Rect itemCalculatedRect,
            float scaleFactor,
            Alignment alignment
        )
        {
            // For Bottom in the example above this is (100/2 − 100/2 × 0.5) = 25 down, so the
            // item's lower edge meets the parent's.
            Vector2 calculate(Vector2 axis, float parentValue, float itemValue) =>
                axis * (parentValue / 2 - itemValue / 2 * scaleFactor);

            switch (alignment)
            {
                case Alignment.Bottom:
                    return calculate(Vector2.down, parentRect.height, itemCalculatedRect.height);
                case Alignment.Top:
                    return calculate(Vector2.up, parentRect.height, itemCalculatedRect.height);
                case Alignment.Left:
                    return calculate(Vector2.left, parentRect.width, itemCalculatedRect.width);
                case Alignment.Right:
                    return calculate(Vector2.right, parentRect.width, itemCalculatedRect.width);
                case Alignment.Center:
                    return Vector2.zero;
                default:
                    throw new Exception($"Unknown alignment {alignment}");
            }
        }
    }
}
