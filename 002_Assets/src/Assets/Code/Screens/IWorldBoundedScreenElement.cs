using Assets.Code.Models;

namespace Assets.Code.Screens {
  /// <summary>A part of a world-bound screen that is told which world the screen was made for.</summary>
  public interface IWorldBoundedScreenElement {
    void init(WorldModel world);
  }
}
