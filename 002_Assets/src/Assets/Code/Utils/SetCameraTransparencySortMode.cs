/*
 * On Start, applies the configured transparency sort mode to the assigned camera.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils {
  public class SetCameraTransparencySortMode : MonoBehaviour, IMB_Start {
    /// <summary>
    /// Must be assigned in the inspector, because Start uses it without a null check.
    /// </summary>
    [SerializeField, NotNull] Camera camera;
    [SerializeField] TransparencySortMode sortMode;

    public void Start() { camera.transparencySortMode = sortMode; }
  }
}
