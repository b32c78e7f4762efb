using System;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>How a car of the advanced (stunt) game handles, as its select screen compares the cars.</summary>
  [Serializable]
  public struct CarAdvancedStats {
    public float acceleration, maxSpeed, tilt, wheelsFriction;
    /// <summary>The picture of the car's button on the select screen.</summary>
    public Sprite buttonImage;
  }

  /// <summary>A car of the advanced game: it is unlocked with stars won in levels, and shows its stats.</summary>
  [CreateAssetMenu(menuName = "Game/Advanced Car")]
  public class AdvancedCarBinding : CarBinding {
    [SerializeField] CarAdvancedStats _stats;
    [SerializeField] int _unlockStars;

    public CarAdvancedStats stats => _stats;
    /// <summary>Stars needed to unlock the car.</summary>
    public int unlockStars => _unlockStars;
  }
}
