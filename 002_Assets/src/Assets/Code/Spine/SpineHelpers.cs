/*
 * Fills a mesh with two per-vertex colors: color1 goes into the vertex colors and color2's RGB
 * goes into the normals, dropping its alpha.
 */
using UnityEngine;

namespace Assets.Code.Spine
{
    static class SpineHelpers
    {
        public static void setMesh2Colors(this Mesh mesh, Color color1, Color color2)
        {
            var vertexCount = mesh.vertexCount;
            var colors = new Color[vertexCount];
            var normals = new Vector3[vertexCount];

            for (var i = 0; i < vertexCount; i++)
            {
                colors[i] = color1;
                normals[i] = new Vector3(color2.r, color2.g, color2.b);
            }

            mesh.colors = colors;
            mesh.normals = normals;
        }
    }
}
