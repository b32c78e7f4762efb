using UnityEngine;

namespace Assets.Code.Screens.PlayUI.Modules {
  /// <summary>
  /// The play screen's rocket boost controls, for cars that carry a rocket boost; the play screen
  /// may have one (see RocketBoostModuleOption). The files read none of its members yet.
  /// </summary>
  public class RocketBoostModule : MonoBehaviour {}
}
