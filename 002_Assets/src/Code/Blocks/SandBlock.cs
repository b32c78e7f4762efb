/*
 * A block type that reports itself as a moving block.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;

namespace Code.Blocks {
  public class SandBlock : Block {
    public override bool isMovingBlock => true;
  }
}
