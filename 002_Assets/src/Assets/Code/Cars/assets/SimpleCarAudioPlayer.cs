/*
 * Plays a car's looping clip through an AudioSource it adds to the car. It mutes the clip whenever
 * global sounds are off, for as long as the car's object lives.
 */
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Components.dispose;
using UnityEngine;

namespace Assets.Code.Cars.assets {
  public class SimpleCarAudioPlayer : ICarAudioPlayer {
    private readonly AudioSource audio;
    private readonly BaseCar car;

    public SimpleCarAudioPlayer(BaseCar car) {
      this.car = car;
      audio = car.gameObject.AddComponent<AudioSource>();
      audio.loop = true;

      Assets.modules.module_sounds.AudioSettings.soundsEnabled.subscribe(
        car.gameObject.asDisposableTracker(),
        isEnabled => audio.volume = isEnabled ? 1 : 0
      );
    }

    /// <summary>
    /// Restarts playback when the clip changes or when forceRestart is true. Passing the clip
    /// already playing with false leaves it running.
    /// </summary>
    public void changeAudioClip(AudioClip clip, bool forceRestart = true) {
      if (audio.clip != clip || forceRestart) {
        audio.clip = clip;
        audio.Play();
      }
    }
  }
}
