/*
 * Turns a sprite into a Unity mesh whose vertex colors encode wind data, and keeps one shared
 * material built from the "Sprites/Windy" shader. Red and green get position-based values from 0
 * to 255, and blue gets the shift byte. Meshes are cached by sprite, type and shift, so equal
 * requests share one mesh. Callers either get the cached mesh or have it rebuilt in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets {
    public static class WindySpriteHelper {
        /// <summary>
        /// Cache key. Equals and GetHashCode both use all three fields, so two requests match only
        /// when sprite, type and shift are all equal.
        /// </summary>
        public struct WindySpriteData {
            public readonly Sprite sprite;
            public readonly WindySprite.Type type;
            public readonly byte shift;

            public WindySpriteData(Sprite sprite, WindySprite.Type type, byte shift) {
                this.sprite = sprite;
                this.type = type;
                this.shift = shift;
            }

            public bool Equals(WindySpriteData other) {
                return Equals(sprite, other.sprite) && type == other.type && shift == other.shift;
            }

            public override bool Equals(object obj) {
                if (obj is null) return false;
                return obj is WindySpriteData data && Equals(data);
            }

            public override int GetHashCode() {
                unchecked {
                    var hashCode = (sprite != null ? sprite.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^ (int) type;
                    hashCode = (hashCode * 397) ^ shift.GetHashCode();
                    return hashCode;
                }
            }
        }

        /// <summary>
        /// Entries are only ever added here. Rebuilds reuse the same Mesh object, so the dictionary
        /// holds one mesh per distinct key.
        /// </summary>
        static readonly Dictionary<WindySpriteData, Mesh> cache = new Dictionary<WindySpriteData, Mesh>();
        static Material defaultMaterial;

        private static void generateMesh(WindySpriteData spriteData, Mesh mesh) {
            var s = spriteData.sprite;

            // Sprite vertices are 2D and its triangle indices are ushort, so both are converted to
            // the types Mesh expects.
            mesh.vertices = s.vertices.Select(v => (Vector3) v).ToArray();
            mesh.triangles = s.triangles.Select(t => (int) t).ToArray();
            mesh.uv = s.uv;

            // Reads the assigned vertices back once, so both loops below work on the same Vector3
            // array.
            var vertices = mesh.vertices;
            var colors = new Color32[vertices.Length];

            var bounds = s.bounds;
            var minY = bounds.min.y;
            var minX = bounds.min.x;
            // Dividing the size by 255 makes (value - min) / scale span 0 to 255. For example,
            // min.y = -1 and size.y = 2 give scaleY of about 0.00784, so a vertex at y = 0 gets
            // red 127.
            var scaleY = bounds.size.y / 255;
            var scaleX = bounds.size.x / 255;

            // Circular: red is the distance from the sprite origin, scaled so the farthest vertex
            // gets 255. Green is the 0 to 255 horizontal position multiplied by red / 256, so a
            // vertex with red 255 at the right edge gets 254. For a type that is neither circular
            // nor linear, colors stay at their default of all zeros.
            if (spriteData.type == WindySprite.Type.CIRCULAR) {
                var maxD = 0f;
                for (var a = 0; a < vertices.Length; ++a)
                    maxD = Mathf.Max(maxD, vertices[a].magnitude);
                maxD /= 255f;
                for (var a = 0; a < vertices.Length; ++a) {
                    colors[a].r = (byte) (vertices[a].magnitude / maxD);
                    colors[a].g = (byte) ((vertices[a].x - minX) / scaleX * colors[a].r / 256f);
                    colors[a].b = spriteData.shift;
                }
            } else if (spriteData.type == WindySprite.Type.LINEAR) {
                for (var a = 0; a < vertices.Length; ++a) {
                    colors[a].r = (byte)((vertices[a].y - minY) / scaleY);
                    colors[a].g = (byte)((vertices[a].x - minX) / scaleX);
                    colors[a].b = spriteData.shift;
                }
            }
            
            mesh.colors32 = colors;
            // HideAndDontSave keeps this generated mesh out of the hierarchy and out of saved
            // scenes.
            mesh.hideFlags = HideFlags.HideAndDontSave;
        }

        public static Material getDefaultMaterial() {
            // Unity's bool check on an Object is also false for a destroyed material, so a
            // destroyed default material is recreated here.
            if (!defaultMaterial) {
                defaultMaterial = new Material(Shader.Find("Sprites/Windy"));
                defaultMaterial.hideFlags = HideFlags.HideAndDontSave;
            }

            return defaultMaterial;
        }

        /// <summary>
        /// Builds and caches the mesh on first request. It rebuilds in place when forced, or on
        /// every call in the editor outside play mode, so sprite edits show up there. Holders of
        /// the returned Mesh see the rebuild because the object stays the same.
        /// </summary>
        public static Mesh getModifiedMesh(WindySpriteData spriteData, bool force) {
            if (!cache.TryGetValue(spriteData, out var m)) {
                m = new Mesh();
                generateMesh(spriteData, m);
                cache.Add(spriteData, m);
            }

            if (force || Application.isEditor && !Application.isPlaying) {
                m.Clear();
                generateMesh(spriteData, m);
            }

            return m;
        }

        /// <summary>
        /// Clears and rebuilds every cached mesh in place from its key.
        /// </summary>
        public static void regenerateAll() {
            foreach (var kvp in cache) {
                kvp.Value.Clear();
                generateMesh(kvp.Key, kvp.Value);
            }
        }
    }
}
