using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// Generate physically simulatable rope.
  /// 
  /// Generates a chain of [body] rigidbodies (with position at relative x:0, y: 0)
  /// and connects first and last body to [startPoint] and [endPoint] via distance joints.
  /// </summary>
  [RequireComponent(typeof(MeshFilter))]
  public class PhysicalRopeGenerator : MonoBehaviour, IMB_Start, IMB_Update {
    /// <summary>
    /// Distance between links.
    /// Should be equal to [body] collider's bounding box.size.
    /// </summary>
    public float distance = 5f;
    public int segments;
    /// <summary>Amount of vertex pairs in a single segment.</summary>
    public int subSegments = 5;
    public float width = 1f;
    public Transform startPoint, endPoint;
    /// <summary>
    /// Body prefab.
    /// Can be [startPoint] or [endPoint] in which case it gets reused in code.
    /// </summary>
    public Rigidbody2D body;

    RopeMeshGenerator ropeMeshGenerator;

    public void Start() {
      // Without a body no mesh generator is built, so Update does nothing for this rope.
      if (!body) {
        if (Log.d.isWarn()) Log.d.warn($"Body not assigned to rope: {name}");
      }
      else {
        var meshFilter = GetComponent<MeshFilter>();
        var bodies = generateBodys();
        ropeMeshGenerator = new RopeMeshGenerator(subSegments, width, bodies, meshFilter);
      }
    }

    public void Update() {
      if (ropeMeshGenerator != null) ropeMeshGenerator.update();
    }

    Transform[] generateBodys() {
      // Slot 0 holds the start point, slot segments+1 the end point and the links sit in between;
      // for example segments 3 gives an array of 5.
      var bodies = new Transform[segments+2];

      bodies[0] = startPoint;
      bodies[segments+1] = endPoint;

      // opt turns a missing Rigidbody2D into None, so the loops below run only when the end point
      // has one.
      var spStart = startPoint.GetComponent<Rigidbody2D>().opt();
      var spEnd = endPoint.GetComponent<Rigidbody2D>().opt();
      foreach (var body in spStart) bodies[0] = body.transform;
      foreach (var body in spEnd) bodies[segments+1] = body.transform;

      Rigidbody2D prev = null;
      // Generate bodies from start to end
      for (var i = 1; i <= segments; i++) {
        // The last link is the [body] object itself rather than a copy, so that scene object
        // becomes one of the links.
        var instantiatedBody = 
          i == segments ? body : Instantiate(body);

        bodies[i] = instantiatedBody.transform;

        // The first link hangs from the start: on the start point's world position when it has no
        // body, otherwise on that body relative to it.
        if (i == 1) {
          var distance = createJoint(instantiatedBody, this.distance);
          distance.connectedAnchor = startPoint.position;
          foreach (var spStartBody in spStart) {
            distance.connectedBody = spStartBody;
            distance.connectedAnchor = spStartBody.transform.position - startPoint.position;
          }
        }
        else createJoint(instantiatedBody, this.distance).connectedBody = prev;
        // With segments 1 the single link gets both the start joint and the end joint.
        if (i == segments) {
          var distance = createJoint(instantiatedBody, this.distance);
          distance.connectedAnchor = endPoint.position;
          foreach (var spEndBody in spEnd) {
            distance.connectedBody = spEndBody;
            distance.connectedAnchor = spEndBody.transform.position - endPoint.position;
          }
        }
        // Passing false keeps the local position, so every link sits at the prefab's local origin
        // under the body's parent.
        instantiatedBody.transform.SetParent(body.transform.parent, false);
        prev = instantiatedBody;
      }

      return bodies;
    }

    /// <summary>
    /// Create distance joint on [body] with given [distance].
    /// </summary>
    static DistanceJoint2D createJoint(Rigidbody2D body, float distance) {
      var joint = body.gameObject.AddComponent<DistanceJoint2D>();
      // Auto configuration is off so the anchors and distance set here are not recomputed from
      // current positions.
      joint.autoConfigureConnectedAnchor = false;
      joint.autoConfigureDistance = false;
      joint.distance = distance;
      // The joint only stops links from moving further apart than distance and lets them come
      // closer, so it behaves like a rope.
      joint.maxDistanceOnly = true;
      return joint;
    }
  }
}
