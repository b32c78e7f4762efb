/*
 * Runs one looping sound on its own GameObject and keeps adjusting its volume by a target object's
 * distance from the camera. Each LateUpdate multiplies the curve volume for the target's position
 * by volumeMultiplier and by 0 or 1 from the audio setting for the sound's type. Once the target
 * is gone, inactive or cleared by stop, the volume ramps down and the helper destroys its own
 * GameObject.
 */
using System.Collections;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.modules.module_sounds {
  public class ContinuousSoundHelper : MonoBehaviour, IMB_LateUpdate {
    [System.NonSerialized] public float volumeMultiplier = 1f;
    Transform target;
    ContinuousSoundInfo soundInfo;
    AudioSource audio;

    Val<bool> audioEnabled;

    public void init(GameObject go, ContinuousSoundInfo soundInfo, float volumeMultiplier) {
      target = go.transform;
      this.soundInfo = soundInfo;
      this.volumeMultiplier = volumeMultiplier;

      audioEnabled = AudioSettings.audioEnabled(soundInfo.type);
      // The sources are added to the helper's object, not to the target, so the target's distance
      // only affects loudness through calculateVolume.
      audio = soundInfo.play(gameObject, calculateVolume());
    }

    float settingsVolumeMultiplier => audioEnabled.value ? 1 : 0;

    float calculateVolume() =>
      soundInfo.calculateVolume(target.position) * volumeMultiplier * settingsVolumeMultiplier;

    public void LateUpdate() {
      if(target && target.gameObject.activeInHierarchy && audio) {
        audio.volume = calculateVolume();
      }
      else {
        if(audio.volume < 1E-06) {
          Destroy(gameObject);
        }

        // Falls by 10 per unscaled second, so volume 1 reaches 0 in 0.1 s. The object is destroyed
        // on the next frame, when the check above sees the volume under 1e-6.
        audio.volume = Mathf.MoveTowards(audio.volume, 0f, Time.unscaledDeltaTime * 10f);
      }
    }

    public void stop() {
      target = null;
    }

    public void fadeOut(float duration = 0.2f) {
      StartCoroutine(fadeOutEnumerator(duration));
    }

    IEnumerator fadeOutEnumerator(float duration) {
      var startMultiplier = volumeMultiplier;
      // Lerps the multiplier to zero over duration in unscaled time. This only silences the sound;
      // removal still waits for the target to go away or for stop.
      foreach(var progress in new CoroutineInterval(duration.seconds(), TimeScale.UnscaledTime)) {
        volumeMultiplier = Mathf.Lerp(startMultiplier, 0f, progress.value);
        yield return null;
      }

      volumeMultiplier = 0f;
    }

    public static ContinuousSoundHelper playWithVolume(GameObject target, ContinuousSoundInfo soundInfo, float volume) {
      var soundHelper = new GameObject("Continuous Sound").AddComponent<ContinuousSoundHelper>();
      // Music helpers survive scene loads.
      if(soundInfo.type == AudioType.Music) soundHelper.dontDestroyOnLoad();
      soundHelper.init(target, soundInfo, volume);
      return soundHelper;
    }
  }
}
