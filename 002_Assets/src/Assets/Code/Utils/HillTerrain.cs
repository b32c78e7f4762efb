/*
 * Streams endless hill terrain with two path terrains that leapfrog each other as the camera moves
 * along X. terrain1 always holds the lower segment and terrain2 the upper one, and lastGenerated
 * is the right edge of terrain2.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils
{
	public class HillTerrain : MonoBehaviour
	{	

		public HillGeneratorBase generator;
		public Ferr2DT_PathTerrain terrain1;
		public Ferr2DT_PathTerrain terrain2;
		
		public float size = 100f;
		public float spacing = 10f;

		float lastGenerated;
		
		public void Start()
		{
			generateTerrain(terrain1, 0);
			generateTerrain(terrain2, size);
			lastGenerated = size * 2;
		}

		void generateTerrain(Ferr2DT_PathTerrain terrain, float offset)
		{
			using (new ProfiledScope("generateSegment"))
				generator.generateSegment(terrain.Path.pathVerts, offset, offset + size, spacing);
			using (new ProfiledScope("terrain.Build"))
				terrain.Build(false);
		}

		public void FixedUpdate()
		{
			var cam = Camera.main;
			if (cam == null) return;
			float pos = cam.transform.position.x;
			// With size 100 and lastGenerated 200, passing x = 150 rebuilds terrain1 at 200–300
			// and swaps them. Then dropping below 133.3 rebuilds the upper one at 0–100. The gap
			// between the two thresholds stops the terrain from rebuilding back and forth.
			if (pos > lastGenerated - size / 2)
			{
				generateTerrain(terrain1, lastGenerated);
				lastGenerated += size;
				swapTerrans();
			}
			else if (pos < lastGenerated - size * (1f + 2f / 3))
			{
				lastGenerated -= size;
				generateTerrain(terrain2, lastGenerated - size * 2);
				swapTerrans();
			}
		}

		private void swapTerrans()
		{
			var tmp = terrain1;
			terrain1 = terrain2;
			terrain2 = tmp;
		}
	}
}
