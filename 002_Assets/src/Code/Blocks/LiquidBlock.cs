/*
 * A block always reported as moving, with a read-only pressure direction shown in the inspector.
 */
using AdvancedInspector;

namespace Code.Blocks {
  public class LiquidBlock : Block {
    public enum Pressure : byte { None, ToLeft, ToRight }

    [Inspect, ReadOnly] public Pressure pressure;

    public override bool isMovingBlock => true;
  }
}
