using UnityEngine;

namespace com.beltelor.TLPLib.Attributes {
  /// <summary>Shows an int field as a choice of the project's physics layers in the inspector.</summary>
  public class LayerAttribute : PropertyAttribute { }
}
