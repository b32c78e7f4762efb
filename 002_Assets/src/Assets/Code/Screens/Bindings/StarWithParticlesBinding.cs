/*
 * Drives a star's tween, particles and delayed sound. animate replays the tween from the start,
 * plays the particles and plays the sound after soundEffectDelay seconds. setActive pauses the
 * tween and jumps it to the one-second point or rewinds it, with no particles or sound.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using Assets.modules.module_sounds;

namespace Assets.Code.Screens.Bindings {
  public class StarWithParticlesBinding : MonoBehaviour, IMB_OnEnable {
    public DOTweenAnimation animation;
    public ParticleSystem particles;
    public SoundInfo soundEffect;
    public float soundEffectDelay;

    public void animate() {
      animation.DORestart(false);
      animation.DOPlay();
      particles.Play();
      ASync.WithDelay(soundEffectDelay, () => {
        if (soundEffect) soundEffect.play();
      });
    }

    public void setActive(bool active) {
      animation.DOPause();
      if (active) animation.DOGoto(1, false);
      else animation.DORewind();
    }

    /// <summary>
    /// Clears leftover particles whenever the object is enabled again.
    /// </summary>
    public void OnEnable() {
      particles.Clear();
    }
  }
}
