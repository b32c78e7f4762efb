using System;
using com.beltelor.TLPLib.Data;

namespace Assets.Blocks.ConsumableItems {
  /// <summary>A serializable reference to the golden duck prefab.</summary>
  [Serializable] public class GoldenDuckBehaviourPrefab : TagPrefab<GoldenDuckBehaviour> { }
}
