using System;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// How a block type is mined: the tool it takes, and the colour its count is shown in.
  /// </summary>
  [Serializable]
  public class Mineable {
    [SerializeField] MiningTools.MiningTool _mineableWith;
    [SerializeField] Color _color = Color.white;

    public MiningTools.MiningTool mineableWith => _mineableWith;
    public Color color => _color;

    public override string ToString() => $"{nameof(Mineable)}(mineableWith: {mineableWith}, color: {color})";
  }

  [Serializable] public class UnityOptionMineable : UnityOption<Mineable> { }
}
