using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>Component wrapper that plays one sound effect each time it is asked to.</summary>
  public class SoundEffectPlayer : MonoBehaviour {
    [SerializeField, NotNull] SoundInfo soundInfo;
    [SerializeField] float volume = 1f;

    public void play() => soundInfo.play(volume);
  }
}
