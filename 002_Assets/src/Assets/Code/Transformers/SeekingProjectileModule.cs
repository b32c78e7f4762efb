/*
 * Holds two references assigned in the Unity inspector: a Transform for the shooting direction and
 * a Rigidbody2D target area. Other code reads them through get-only properties.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Transformers {
    public class SeekingProjectileModule : MonoBehaviour {
        /// <summary>
        /// NotNull only informs JetBrains code analysis; nothing here checks at runtime that the
        /// inspector slot was filled.
        /// </summary>
        [SerializeField]
        [NotNull]
        private Transform _shootingDirection;

        [SerializeField]
        [NotNull]
        private Rigidbody2D _colliderTargetArea;

        public Transform shootingDirection {
            get { return _shootingDirection; }
        }

        public Rigidbody2D colliderTargetArea {
            get { return _colliderTargetArea; }
        }
    }
}
