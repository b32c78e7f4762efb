/*
 * Plays a ChainBackgroundAudio list back to back by alternating two AudioSources on this object.
 * While one source plays, the other is already scheduled on the DSP clock to start when the first
 * ends. The chain must hold at least one clip, and init must run before the first Update.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Logger;
using UnityEngine;


namespace Assets.modules.module_sounds {
  public class ChainBackgroundPlayer : MonoBehaviour, IMB_Update {
    private ChainBackgroundAudio chainSO;
    private int chainIndex;
    private AudioSource currentSource, nextSource;

    public void init(ChainBackgroundAudio chainSO) {
      this.chainSO = chainSO;
      currentSource = createAudioSource();
      nextSource = createAudioSource();

      playNext(currentSource, 0f);
      playNext(nextSource, currentSource.clip.length);
    }

    AudioSource createAudioSource() {
      var source = gameObject.AddComponent<AudioSource>();
      source.loop = false;
      return source;
    }

    void playNext(AudioSource audio, float delay) {
      audio.clip = chainSO.chain[chainIndex];
      audio.PlayScheduled(UnityEngine.AudioSettings.dspTime + delay);
      chainIndex++;
      if(chainIndex >= chainSO.chain.Length) chainIndex = 0;
    }

    public void Update() {
      // The current source has finished, so the other one is now playing. This reloads the
      // finished source with the following clip, scheduled for the other source's remaining time
      // (an 8 s clip at 3 s leaves 5 s), and then swaps their roles.
      if(!currentSource.isPlaying) {
        playNext(currentSource, nextSource.clip.length - nextSource.time);
        swap();
      }
    }

    void swap() {
      var swap = currentSource;
      currentSource = nextSource;
      nextSource = swap;
    }
  }
}
