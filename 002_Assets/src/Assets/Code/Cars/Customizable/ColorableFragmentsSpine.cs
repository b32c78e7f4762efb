using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>Marks a Spine skeleton of a car part whose slots take the part's colors.</summary>
  public class ColorableFragmentsSpine : MonoBehaviour {
  }
}
