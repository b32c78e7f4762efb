/*
 * Scrolls a line renderer's texture along x over time at the serialized speed.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code {
  public class LineRendererOffsetAnimator : MonoBehaviour, IMB_Update {
    [SerializeField] [NotNull] LineRenderer lineRenderer;
    [SerializeField] float speed;

    public void Update() {
      // For example, speed 0.5 at time 3 gives x 0.5.
      lineRenderer.material.mainTextureOffset = new Vector2(speed * Time.time % 1, 1);
    }
  }
}
