/*
 * Component front end that runs at most one ContinuousSoundHelper at a time, optionally starting
 * it on enable, and stops or fades it on request. stop and fadeOut drop the helper reference,
 * which lets a new play begin while the old helper finishes fading on its own.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.modules.module_sounds {
  public class ContinuousSoundPlayer : MonoBehaviour, IMB_OnEnable, IMB_OnDisable {
    [SerializeField]
    ContinuousSoundInfo soundInfo;

    [SerializeField]
    bool playOnEnable;

    [SerializeField]
    bool stopOnDisable;

    [SerializeField]
    float defaultPlayVolume = 1f;

    ContinuousSoundHelper playingAudio;
    bool playInAllScenes;

    public void init(
      ContinuousSoundInfo soundInfo, bool playOnEnable = false, bool playInAllScenes = false
    ) {
      this.soundInfo = soundInfo;
      this.playOnEnable = playOnEnable;
      this.playInAllScenes = playInAllScenes;
      if(playInAllScenes) {
        // Keeps this object alive across scene loads, and playWithTarget does the same for every
        // helper it starts.
        DontDestroyOnLoad(gameObject);
      }
    }

    public void play() {
      playWithVolume(defaultPlayVolume);
    }

    public void playWithVolume(float volume) {
      playWithTarget(gameObject, volume);
    }

    public void playWithTarget(GameObject target, float volume = 1f) {
      // Unity's bool check also treats a helper that destroyed itself as absent, so playing works
      // again after that.
      if(playingAudio) return;
      playingAudio = ContinuousSoundHelper.playWithVolume(target, soundInfo, volume);
      if(playInAllScenes) {
        DontDestroyOnLoad(playingAudio.gameObject);
      }
    }

    public void fadeOut() {
      if(playingAudio) {
        playingAudio.fadeOut();
        playingAudio = null;
      }
    }

    public void stop() {
      if(playingAudio) {
        playingAudio.stop();
        playingAudio = null;
      }
    }

    public void OnEnable() {
      if(playOnEnable) play();
    }

    public void OnDisable() {
      if(stopOnDisable) stop();
    }

    public void setVolume(float volume) {
      // Has no effect after stop or fadeOut, because both drop the reference.
      if(playingAudio) {
        playingAudio.volumeMultiplier = volume;
      }
    }
  }
}
