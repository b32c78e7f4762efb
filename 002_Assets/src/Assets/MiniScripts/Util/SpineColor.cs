/*
 * In Start, tints the referenced Spine skeleton with the serialized color.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.MiniScripts.Util {
  class SpineColor : MonoBehaviour, IMB_Start {
    [SerializeField, NotNull]
    SkeletonAnimation skeletonAnimation;
    [SerializeField] Color color;

    public void Start() {
      // Because this runs in Start, every object's Awake has already run.
      skeletonAnimation.Skeleton.SetColor(color);
    }
  }
}
