/*
 * On Awake, assigns the required SkeletonAnimation a skeleton data asset picked at random from the
 * list.
 */
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.validations;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.MiniScripts.Util {
  [RequireComponent(typeof(SkeletonAnimation))]
  internal class RandomSkeletonData: MonoBehaviour, IMB_Awake {
    [SerializeField, NonEmpty] SkeletonDataAsset[] dataAsset;

    public void Awake() {
      // Integer Random.Range excludes its upper bound, so three assets give index 0, 1 or 2.
      GetComponent<SkeletonAnimation>().skeletonDataAsset =
          dataAsset[Random.Range(0, dataAsset.Length)];
    }
  }
}
