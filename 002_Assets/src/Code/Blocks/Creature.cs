using UnityEngine;

namespace Code.Blocks {
  /// <summary>
  /// A creature roaming the mining level. Its prefabs are listed in AllCreatures and in the
  /// creature spawner upgrades; spawners and the spawner item clone them into the level.
  /// </summary>
  public class Creature : MonoBehaviour { }
}
