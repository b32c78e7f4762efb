using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>Component wrapper that plays one sound effect each time it is asked to.</summary>
  public class SoundEffectPlayer : MonoBehaviour {
    [SerializeField, NotNull] SoundInfo soundInfo;
    [SerializeField] float volume = 1f;

    public void play() => soundInfo.play(volume);

    /// <summary>Plays the sound from the given point of the world.</summary>
    public void playAtPosition(Vector3 position) => soundInfo.play(volume).setPosition(position);
  }
}
