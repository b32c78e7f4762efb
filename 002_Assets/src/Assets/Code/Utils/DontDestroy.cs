/*
 * Keeps the object carrying this component alive across scene loads.
 */
using UnityEngine;

namespace Assets.Code.Utils {
class DontDestroy : MonoBehaviour {
  void Awake() => DontDestroyOnLoad(this);
}
}
