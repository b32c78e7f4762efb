/*
 * Stretches each wire transform between a point on previousObject and a point on this object. The
 * wire is centred on the midpoint, turned along the span and scaled on X to the span's length. It
 * runs at Start and is skipped when previousObject is unset.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Utils
{
    [AdvancedInspectorAttribute(true)]
    public class ChainWires : MonoBehaviour
    {
        [Expandable(false)]
        public Transform previousObject;
        public Data[] wires;

        void Start()
        {
            align();
        }

        [Inspect]
        void align()
        {
            if(previousObject == null)
                return;

            foreach (var wire in wires)
            {
                Vector3 middlePos = previousObject.TransformPoint(wire.otherPosition);
                Vector3 pos = transform.TransformPoint(wire.position);
                Vector3 middle = middlePos + (pos - middlePos) * 0.5f;
                wire.wire.position = middle;
                // The −90° turn about Y maps the wire's local X axis onto the look direction, so X
                // lies along the span.
                wire.wire.rotation = Quaternion.LookRotation(pos - middlePos) * Quaternion.Euler(0, -90f, 0);

                Vector3 scale = wire.wire.localScale;
                // scaleX is the X scale per unit of span; e.g. 0.5 over a 4-unit span gives 2.
                scale.x = wire.scaleX * (pos - middlePos).magnitude;
                wire.wire.localScale = scale;
            }
        }

        [System.Serializable]
        public class Data
        {
            [Expandable(false)]
            public Transform wire;
            public Vector3 position;
            public Vector3 otherPosition;
            public float scaleX;
        }
    }
}
