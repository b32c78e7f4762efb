using UnityEngine;

namespace Assets.Code.Cars.assets {
  /// <summary>Plays a car's looping engine sound.</summary>
  public interface ICarAudioPlayer {
    /// <summary>Switches the loop to this clip; the same clip restarts only when forced.</summary>
    void changeAudioClip(AudioClip clip, bool forceRestart = true);
  }
}
