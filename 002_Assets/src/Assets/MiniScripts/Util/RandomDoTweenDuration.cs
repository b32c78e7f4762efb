/*
 * On Awake, gives each listed DOTween animation a duration drawn from the float range between from
 * and to.
 */
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.MiniScripts.Util {
  class RandomDoTweenDuration: MonoBehaviour, IMB_Awake {
    [SerializeField, NotNull] DOTweenAnimation[] animations;
    [SerializeField] float from, to;

    public void Awake() {
      foreach (var animation in animations) {
        // Each animation gets its own draw, so durations usually differ across animations.
        animation.duration = Random.Range(from, to);
      }
    }
  }
}
