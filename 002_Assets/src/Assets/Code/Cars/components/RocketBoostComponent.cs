using UnityEngine;

namespace Assets.Code.Cars.components {
  /// <summary>Marks a car that carries a rocket boost; the car may have one (see RocketBoostComponentOption).</summary>
  public class RocketBoostComponent : MonoBehaviour {}
}
