using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars.assets {
  /// <summary>
  /// The player car's engine sound, set up from its audio data. Pitch and volume can be pinned
  /// from outside (for example while the car is sick); None hands them back to the player.
  /// </summary>
  public class CarAudioPlayer : ICarAudioPlayer {
    public readonly CarAudioDataSO data;
    readonly AudioSource audio;

    public Option<float> forcedPitch = Option<float>.None;
    public Option<float> forcedMaxVolume = Option<float>.None;

    public CarAudioPlayer(CarAudioDataSO data, AudioSource audio) {
      this.data = data;
      this.audio = audio;
      audio.loop = true;
      audio.clip = data.audioClip;
      audio.pitch = data.initialPitch;
      audio.volume = data.volume;
    }

    public void changeAudioClip(AudioClip clip, bool doReset = true) {
      if (audio.clip == clip && !doReset) return;
      audio.clip = clip;
      foreach (var pitch in forcedPitch) audio.pitch = pitch;
      audio.volume = forcedMaxVolume.fold(data.volume, max => Mathf.Min(max, data.volume));
      audio.Play();
    }

    public void playAudio() {
      if (!audio.isPlaying) audio.Play();
    }

    public void stopAudio() => audio.Stop();
  }
}
