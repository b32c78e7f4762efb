/*
 * On Start, hands subSegments, width, the segment transforms and this object's MeshFilter to a
 * RopeMeshGenerator, then calls its update every LateUpdate.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(MeshFilter))]
  public class SimpleRopeGenerator : MonoBehaviour, IMB_Start, IMB_LateUpdate {
    [SerializeField] int subSegments = 5;
    [SerializeField] float width = 1f;
    [SerializeField] Transform[] segments;

    RopeMeshGenerator ropeMeshGenerator;
    public void Start() {
      var meshFilter = GetComponent<MeshFilter>();
      // The settings are read only here, so changing them later does not affect the existing
      // generator.
      ropeMeshGenerator =
        new RopeMeshGenerator(subSegments, width, segments, meshFilter);
    }

    public void LateUpdate() {
      // Depends on Start having run first, since ropeMeshGenerator is null until then; in
      // LateUpdate, segment moves made during this frame's Update calls are already applied.
      ropeMeshGenerator.update();
    }
  }
}
