/*
 * Switches a SkeletonAnimation on only while some camera renders the object: OnWillRenderObject
 * enables it and sets the flag, and LateUpdate disables it if no render callback came since the
 * previous LateUpdate.
 */
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  [RequireComponent(typeof(SkeletonAnimation))]
  public class SpineAnimateOnlyVisible : MonoBehaviour {
    SkeletonAnimation skeletonAnimation;
    bool render = true;

    [UsedImplicitly]  // SkeletonAnimation must initialize before us
    void Start() { skeletonAnimation = GetComponent<SkeletonAnimation>(); }

    [UsedImplicitly]
    void LateUpdate() {
      // OnWillRenderObject runs during rendering, after LateUpdate, so the flag here reflects the
      // previous frame's render.
      if (!render) skeletonAnimation.enabled = false;
      render = false;
    }

    [UsedImplicitly]
    void OnWillRenderObject() {
      skeletonAnimation.enabled = true;
      render = true;
    }
  }
}
