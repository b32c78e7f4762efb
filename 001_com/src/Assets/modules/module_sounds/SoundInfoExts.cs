/*
 * Extension methods that play a SoundInfo, in the active scene by default, and do nothing when the
 * asset is missing. Unity's bool check also treats a destroyed asset as missing.
 */
using com.beltelor.TLPLib.Functional;
using UnityEngine.Audio;

namespace Assets.modules.module_sounds {
  public static class SoundInfoExts {
    public static void playIfSet(
      this SoundInfo sound, float volume = 1f, AudioMixerGroup mixerGroup = null
    ) {
      playIfSet(sound, SoundInfo.PlayIn.activeScene, volume, mixerGroup);
    }

    public static void playIfSet(
      this SoundInfo sound, SoundInfo.PlayIn playIn, float volume = 1f, 
      AudioMixerGroup mixerGroup = null
    ) {
      if(sound) sound.play(playIn, volume, 0, mixerGroup);
    }

    public static void playIfSet(this Option<SoundInfo> sound) {
      // Runs only when the option holds a value.
      foreach(var x in sound) x.play(volume: 1);
    }
  }
}
