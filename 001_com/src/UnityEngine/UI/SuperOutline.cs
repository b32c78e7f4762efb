/*
 * Draws a UI outline by repeating the graphic's vertices count times around an ellipse. The
 * ellipse has radii effectDistance, is centred on offset, and is tinted with effectColor through
 * Shadow's ApplyShadow.
 */
using UnityEngine;
using Smooth.Pools;

namespace UnityEngine.UI
{
	public class SuperOutline : Shadow
	{

		public Vector2 offset = Vector2.zero;
		public int count = 8;

		protected SuperOutline()
		{}

        public override void ModifyMesh(VertexHelper vh) {
            if (!IsActive()) {
              return;
            }

            // Taken from a pool and returned after the mesh is rebuilt, so no list is allocated on
            // each rebuild.
            var vertices = ListPool<UIVertex>.Instance.Borrow();
            vh.GetUIVertexStream(vertices);

            // Clamping prevents division by zero below. Example: count 8 gives angle π/4, one copy
            // every 45 degrees.
            count = Mathf.Clamp(count, 1, 100);
            float angle = (Mathf.PI * 2 ) / count;

            int start = 0;
            int end = vertices.Count;

            for (int i = 0; i < count; i++) {
              float myAngle = angle * i;
              ApplyShadow(vertices, effectColor, start, vertices.Count, 
                          offset.x + Mathf.Cos(myAngle) * effectDistance.x,
                          offset.y + Mathf.Sin(myAngle) * effectDistance.y);
              start = end;
              end = vertices.Count;
            }
            
            // Replaces the mesh with the expanded triangle stream.
            vh.Clear();
            vh.AddUIVertexTriangleStream(vertices);
            ListPool<UIVertex>.Instance.Release(vertices);
          }
	}
}
