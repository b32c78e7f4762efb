/*
 * Drives one AudioSource passed in by the caller for background music, using two reactive chains.
 * One chain carries the volume together with the mixer group; the other carries the clip together
 * with the global music-enabled flag. changeVolume, changeClip and changeMixerGroup only write
 * into those streams, and the subscriptions do all the work on the source. Both subscriptions are
 * registered with the tracker, so Dispose detaches them and the source stops reacting.
 */
using System;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Audio;


namespace Assets.modules.module_sounds {
  public class BackgroundMusicPlayer : IDisposable {
    [CanBeNull] public readonly AudioClip defaultClip;
    readonly IDisposableTracker tracker = new DisposableTracker();

    /// <summary>
    /// Has no starting value, so the mixer group only ever comes from changeMixerGroup.
    /// </summary>
    readonly Subject<AudioMixerGroup> newMixerGroup = new Subject<AudioMixerGroup>();

    public void Dispose() {
      tracker.Dispose();
    }

    public BackgroundMusicPlayer(AudioClip defaultClip, float defaultVolume, AudioSource source) {
      this.defaultClip = defaultClip;

      currentVolume = RxRef.a(defaultVolume);

      currentClip = RxRef.a(defaultClip);

      currentVolume
      .zip(newMixerGroup, F.t)
      .subscribe(tracker, tpl => {
        var (volume, mixerGroup) = tpl;
        source.volume = volume;
        source.outputAudioMixerGroup = mixerGroup;
      });

      currentClip.zip(AudioSettings.musicEnabled, F.t).subscribe(tracker, tpl => {
        var (currentAudioClip, musicEnabled) = tpl;
        // Reapplies the latest volume whenever the clip or the music setting changes. Then it
        // either restarts the clip from the beginning with Play or halts it when music is off.
        source.volume = currentVolume.value;
        source.clip = currentAudioClip;
        if(musicEnabled) {
          source.Play();
        }
        else {
          source.Stop();
        }
      });
    }
    
    readonly IRxRef<AudioClip> currentClip;

    readonly IRxRef<float> currentVolume;
    
    [PublicAPI]
    public void changeClip([NotNull] AudioClip clip) {
      currentClip.value = clip;
    }

    [PublicAPI]
    public void changeVolume(float volume) {
      currentVolume.value = volume;
    }

    [PublicAPI]
    public void changeMixerGroup(AudioMixerGroup group) {
      newMixerGroup.push(group);
    }
  }
}
