// Stand-in for the Unity engine: LayerMask, a bit mask of layers.
using System;

namespace UnityEngine {
  [Serializable]
  public struct LayerMask {
    [SerializeField] int m_Mask;

    public int value { get => m_Mask; set => m_Mask = value; }
    public static implicit operator int(LayerMask mask) => mask.m_Mask;
    public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
  }
}
