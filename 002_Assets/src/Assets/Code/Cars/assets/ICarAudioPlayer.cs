using UnityEngine;

namespace Assets.Code.Cars.assets {
  /// <summary>Plays a car's looping engine sound.</summary>
  public interface ICarAudioPlayer {
  }
}
