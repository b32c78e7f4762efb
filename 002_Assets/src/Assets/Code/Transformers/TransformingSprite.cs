/*
 * Holds GameObject arrays, filled in the inspector, for the untransformed and transformed states.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Transformers {
    public class TransformingSprite : MonoBehaviour {
        [NotNull]
        public GameObject[] untransformedGOs;

        [NotNull]
        public GameObject[] transformedGOs;
    }
}
