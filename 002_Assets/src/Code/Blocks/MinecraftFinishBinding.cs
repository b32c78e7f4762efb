/*
 * Holds a serialized portal GameObject and exposes it read-only to other code.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  public class MinecraftFinishBinding: MonoBehaviour {

    [SerializeField, NotNull] GameObject _portal;

    public GameObject portal => _portal;
  }
}
