/*
 * Rotates a needle around Z from a percentage that callers write into targetPercentage, averaged
 * over recent frames. It adds a random twitch near the top of the range. Awake must run before
 * Update because it allocates the averaging buffer, and averageOverFrames is read only then.
 */
using System;
using System.Linq;
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using static UnityEngine.Mathf;
using Random = UnityEngine.Random;

namespace Assets.Code.UI {
  public class SpeedometerBinding : MonoBehaviour, IMB_Awake, IMB_Update {
    [SerializeField] float zRotationMin = 135, zRotationMax = -135;
    [SerializeField] float twitchOverPercentage = .95f, twitchAngleMax = 5f;

    [SerializeField, Range(1, 1000), Help(HelpType.Info,
      "Over how many frames should target percentage be averaged.\n\nSetting this to 1 turns averaging off, while increasing it smooths out arrow movement")]
    int averageOverFrames = 30;

    [SerializeField, NotNull]
    Transform arrow;

    [NonSerialized, Inspect]
    public float targetPercentage;

    /// <summary>
    /// Ring buffer that starts all zero. With 30 frames and a steady target of 1, the average
    /// reaches 0.5 after 15 frames.
    /// </summary>
    float[] framePercentages;
    int currentFrame;

    public void Awake() {
      framePercentages = new float[averageOverFrames];
    }

    public void Update() {
      var average = calculateAverage();
      // Once the average reaches twitchOverPercentage, a random 0 to twitchAngleMax degrees is
      // subtracted each frame.
      var twitch = average >= twitchOverPercentage ? Random.Range(0, twitchAngleMax) : 0f;

      // Lerp clamps the average to 0..1. With 135 and -135, an average of 0.5 gives 0 degrees.
      var zAngle = Lerp(zRotationMin, zRotationMax, average) - twitch;
      arrow.localEulerAngles = new Vector3(0f, 0f, zAngle);
    }

    float calculateAverage() {
      currentFrame = (currentFrame + 1) % averageOverFrames;
      framePercentages[currentFrame] = targetPercentage;
      return framePercentages.Average();
    }
  }
}
