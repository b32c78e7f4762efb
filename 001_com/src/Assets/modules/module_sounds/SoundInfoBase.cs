/*
 * Shared base for sound assets that configures and starts an AudioSource with the asset's mixer
 * group and audio type.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.modules.module_sounds {
  public abstract class SoundInfoBase : ScriptableObject {
    [SerializeField] AudioMixerGroup group;
    [SerializeField] AudioType _type;
    public AudioType type => _type;

    protected void internalPlay(
      AudioClip clip, AudioSource audio, float pitch = 1, 
      float volume = 1, bool loop = false, float delay = 0, AudioMixerGroup mixerGroup = null
    ) {
      audio.clip = clip;
      audio.outputAudioMixerGroup = mixerGroup ? mixerGroup : group;
      audio.pitch = pitch;
      audio.loop = loop;
      // A disabled audio type still plays, silently, at volume 0. Positive delays are scheduled on
      // the DSP clock; a zero or negative delay starts at once.
      audio.volume = AudioSettings.audioEnabled(_type).value ? volume : 0;
      if(delay > 0f) {
        audio.PlayScheduled(UnityEngine.AudioSettings.dspTime + delay);
      } else {
        audio.Play();
      }
    }
  }
}
