using Code.Blocks;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>The play UI of the block mining game.</summary>
  public class MinecraftPlayUI : StandardPlayUIBase {
    public new abstract class Init : StandardPlayUIBase.Init {
      protected Init() : base(climbRateEnabled: false) {}

      /// <summary>What the mining level does once it has loaded.</summary>
      public class LoadingFinishedInit {
        /// <summary>Whether the player's touches mine blocks or place them.</summary>
        public enum InteractionMode : byte { Mining, Placing }

        /// <summary>The player works on a block that can be mined: the block, and how it is mined.</summary>
        public class MiningInteraction {
          public readonly Block block;
          public readonly Mineable mineable;

          public MiningInteraction(Block block, Mineable mineable) {
            this.block = block;
            this.mineable = mineable;
          }

          public override string ToString() =>
            $"{nameof(MiningInteraction)}({nameof(block)}: {block}, {nameof(mineable)}: {mineable})";
        }
      }
    }
  }
}
