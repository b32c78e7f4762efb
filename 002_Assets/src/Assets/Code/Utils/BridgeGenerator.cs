/*
 * Builds a chain of hinged Rigidbody2D links from startPoint to endPoint at Start, using body as
 * the template. For N segments, N − 1 clones are made, and the template itself becomes the last
 * link. Each link hinges at −anchor to the previous link's +anchor. The first link attaches to
 * startPoint, or to startObject, and the last link attaches to endPoint or to endObject.
 */
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
  public class BridgeGenerator : MonoBehaviour {
    [SerializeField] int segments;
    [NotNull] [SerializeField] Transform startPoint;
    [NotNull] [SerializeField] Transform endPoint;
    [SerializeField] Vector2 anchor = new Vector2(1, 0);
    [NotNull] [SerializeField] Rigidbody2D body;
    [SerializeField] UnityOptionRigidbody2D startObject;
    [SerializeField] UnityOptionRigidbody2D endObject;
    
    void Start() {
      if (!body) {
        Log.d.error("Body not assigned to bridge: " + name);
        return;
      }

      var oldBody = default(Rigidbody2D);
      var negAnchor = new Vector2(-anchor.x, -anchor.y);
      // With zero or fewer segments the loop never runs; with one segment the template gets both
      // the start joint and the end joint.
      for (var i = 1; i <= segments; i++) {
        var currentBody = body;
        if (i != segments) {
          currentBody = Instantiate(body);
        }

        if (i == 1) {
          var jointStart = currentBody.gameObject.AddComponent<HingeJoint2D>();
          jointStart.autoConfigureConnectedAnchor = false;
          jointStart.anchor = negAnchor;
          // With no connected body the connected anchor is a world position; when startObject is
          // set, it is replaced by startPoint in that body's local space.
          jointStart.connectedAnchor = startPoint.position;
          
          foreach (var o in startObject.value) {
            jointStart.connectedBody = o;
            jointStart.connectedAnchor = o.transform.InverseTransformPoint(startPoint.position);
          }
        }
        else {
          var joint = currentBody.gameObject.AddComponent<HingeJoint2D>();
          joint.autoConfigureConnectedAnchor = false;
          joint.connectedBody = oldBody;
          joint.anchor = negAnchor;
          joint.connectedAnchor = anchor;
        }

        if (i == segments) {
          if (endObject.isSome) {
            var o = endObject.value.__unsafeGetValue;
            // In this case the joint is added to the end object itself, with the last link as its
            // connected body.
            var joint = o.gameObject.AddComponent<HingeJoint2D>();
            joint.autoConfigureConnectedAnchor = false;
            joint.connectedBody = currentBody;
            joint.anchor = o.transform.InverseTransformPoint(endPoint.position);
            joint.connectedAnchor = anchor;
          }
          else {
            var jointEnd = currentBody.gameObject.AddComponent<HingeJoint2D>();
            jointEnd.autoConfigureConnectedAnchor = false;
            jointEnd.anchor = anchor;
            jointEnd.connectedAnchor = endPoint.position;
          }
        }

        currentBody.transform.SetParent(body.transform.parent, false);
        oldBody = currentBody;
      }
    }
  }
}
