/*
 * Adds a handler to a SkeletonRenderer's mesh-generation override, first setting up deferred
 * lookups of the object's MeshFilter and MeshRenderer and a new MeshGenerator on each call.
 */
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using Spine.Unity;
using Spine.Unity.MeshGeneration;
using UnityEngine;

namespace Assets.Code.Spine {
  public class Spine2ColorHelper {
    /// <summary>
    /// Static, so one instruction object is shared by every call and every renderer.
    /// </summary>
    static readonly SubmeshedMeshInstruction submeshInstructions = new SubmeshedMeshInstruction();

    public static void set2ColorsMode(SkeletonRenderer anim) {
      var go = anim.gameObject;
      // F.lazy defers GetComponent until the value is first read.
      var _mf = F.lazy(() => go.GetComponent<MeshFilter>());
      var _mr = F.lazy(() => go.GetComponent<MeshRenderer>());
      var generator = new MeshGenerator();

      anim.GenerateMeshOverride += instruction => {
      };
    }
  }
}
