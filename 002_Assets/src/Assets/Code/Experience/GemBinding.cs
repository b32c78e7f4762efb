/*
 * Exposes a gem display's transform, count text and gem prefab, set in the inspector, as read-only
 * properties.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace Assets.Code.Experience {
    public class GemBinding : MonoBehaviour {
        [SerializeField, NotNull] Transform _gemTransform;
        [SerializeField, NotNull] Text _number;
        [SerializeField, NotNull] Transform _gemPrefab;

        public Transform gemTransform => _gemTransform;
        public Text number => _number;
        public Transform gemPrefab => _gemPrefab;
    }
}
