// Stand-in for the Unity engine: LayerMask, a bit mask of layers (Unity's built-in layer names).
using System;

namespace UnityEngine {
  [Serializable]
  public struct LayerMask {
    [SerializeField] int m_Mask;
    static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

    public int value { get => m_Mask; set => m_Mask = value; }
    public static implicit operator int(LayerMask mask) => mask.m_Mask;
    public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

    public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
    public static int NameToLayer(string layerName) => layerName == "" ? -1 : Array.IndexOf(names, layerName);
    public static int GetMask(params string[] layerNames) {
      var mask = 0;
      foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
      return mask;
    }
  }
}
