/*
 * Asset for a looping sound with an optional one-shot intro, plus the distance curve that
 * continuous players use for volume. play starts the intro right away and schedules the loop to
 * begin when the intro ends.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.modules.module_sounds {
  [CreateAssetMenu]
  [AdvancedInspector]
  public class ContinuousSoundInfo : SoundInfoBase {
    [SerializeField] AudioClip optionalPreloop;

    [SerializeField] AudioClip loop;

    [SerializeField] AnimationCurve curve;

    [SerializeField] float maxDistance = 50f;

    public AudioSource play(GameObject go, float volume) {
      var preloopLength = 0f;
      if(optionalPreloop) {
        preloopLength = optionalPreloop.length;
        internalPlay(optionalPreloop, go.AddComponent<AudioSource>(), 1f, volume);
      }

      var source = go.AddComponent<AudioSource>();
      internalPlay(loop, source, 1f, volume, true, preloopLength);
      // Only the loop's source is returned, so later volume updates don't reach the intro.
      return source;
    }

    public float calculateVolume(Vector3 position) => calculateVolume(position, curve, maxDistance);

    public static float calculateVolume(Vector3 position, AnimationCurve curve, float maxDistance) {
      // The Vector2 cast ignores z. For example, a camera at (0,0,-10) and a position at (30,40,0)
      // are 50 apart, which with maxDistance 50 samples the curve at 1. Results under 0.02 become
      // 0.
      var distance = ((Vector2) (CameraFinder.mainCameraPos - position)).magnitude;
      var volume = curve.Evaluate(distance / maxDistance);
      if(volume < 0.02) volume = 0;
      return volume;
    }

    static class CameraFinder {
      static Camera camera;
      static Camera mainCamera {
        get {
          // Caches Camera.main once found. Unity's null check makes a destroyed cached camera
          // count as missing, so it is looked up again.
          if(camera == null && Camera.main != null) {
            camera = Camera.main;
          }

          return camera;
        }
      }

      public static Vector3 mainCameraPos => mainCamera ? mainCamera.transform.position : Vector3.zero;
    }
  }
}
