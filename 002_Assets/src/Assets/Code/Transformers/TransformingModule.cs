/*
 * Groups three public references set in the inspector: a target-area Rigidbody2D, a Spine skeleton
 * animation and a non-seeking direction Transform.
 */
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Transformers {
    public class TransformingModule : MonoBehaviour {
        [NotNull]
        public Rigidbody2D colliderTargetArea;

        [NotNull]
        public SkeletonAnimation transformationAnimation;

        [NotNull]
        public Transform nonSeekingDirection;
    }
}
