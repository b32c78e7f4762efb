using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Where the screens part is in loading a level: the scene of the level it has loaded, and the
  /// car it put in it, if any.
  /// </summary>
  public struct LoadState {
    public readonly Option<string> levelScene;
    public readonly Option<GameObject> levelCar;

    public LoadState(Option<string> levelScene, Option<GameObject> levelCar) {
      this.levelScene = levelScene;
      this.levelCar = levelCar;
    }

    public override string ToString() =>
      $"{nameof(LoadState)}({nameof(levelScene)}: {levelScene}, {nameof(levelCar)}: {levelCar})";
  }
}
