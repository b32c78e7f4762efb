/*
 * Densifies a polyline into an immutable point list by sampling each segment through
 * Ferr2D_Path.HermiteGetPt at fixed steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections.Immutable;

namespace Assets.modules.puzzle
{
    public static class PolylineExts
    {

        public static ImmutableList<Vector2> roundPoly(this IList<Vector2> verts)
        {
            var b = ImmutableList.CreateBuilder<Vector2>();
            for (var i = 0; i < verts.Count - 1; i++)
            {
                // Twenty samples per segment, t = 0 to 0.95; t = 1 is left to the next segment's
                // start, so 4 vertices give 3*20+1 = 61 points.
                for (var j = 0; j < 20; j++)
                {
                    b.Add(Ferr2D_Path.HermiteGetPt(verts, i, j / (float)20));

                }
            }
            // Adds the final vertex, which no sample reaches; an empty list throws here.
            b.Add(verts.Last());
            return b.ToImmutable();
        }
    }
}
