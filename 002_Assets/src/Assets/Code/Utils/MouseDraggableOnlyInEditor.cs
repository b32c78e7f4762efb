/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Assets.Code.Utils {
class MouseDraggableOnlyInEditor : MonoBehaviour {
}
}
