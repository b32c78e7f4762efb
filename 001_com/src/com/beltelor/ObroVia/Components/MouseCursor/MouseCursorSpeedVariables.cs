/*
 * A designer-editable asset, created from the asset menu, holding an animation curve and minimum
 * and maximum cursor movement speeds.
 */
using AdvancedInspector;
using UnityEngine;

namespace com.beltelor.ObroVia.Components.MouseCursor {
    [CreateAssetMenu (menuName = "Mouse Cursor Speed")]
    [AdvancedInspector(true)]
    [System.Serializable]
    public class MouseCursorSpeedVariables : ScriptableObject {
        public AnimationCurve animCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        public float minCursorMovementSpeed = 15;
        public float maxCursorMovementSpeed = 35;
    }
}
