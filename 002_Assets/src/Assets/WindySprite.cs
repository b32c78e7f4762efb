/*
 * Draws a sprite as a generated mesh with the default windy material and adds a MeshFilter and
 * MeshRenderer if they are missing. The mesh is rebuilt when the component is enabled and cleared
 * when it is disabled. The random shift goes into the mesh data.
 */
using UnityEngine;

namespace Assets {
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	public class WindySprite : MonoBehaviour {
		public enum Type {
			NONE,
			LINEAR,
			CIRCULAR,
		}


		const HideFlags FLAGS = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;

		public Sprite sprite;
		public Type type = Type.LINEAR;

		MeshRenderer mr;
		MeshFilter mf;

		// This one is needed because somehow windy sprite animation will fire
		// at exactly the same time for different game objects.
		byte shift;

		internal void OnEnable() {
			// Range with int arguments excludes 4, so the shift is 0, 63, 126 or 189.
			shift = (byte) (UnityEngine.Random.Range(0, 4) * 63);
			regenerate();
		}

		public void regenerate(bool force = false) {
			// A single static block is shared by all instances and cleared before each use.
			if (block == null) {
				block = new MaterialPropertyBlock();
			}
			clean();

			// The mesh has already been cleared, so an object with no sprite shows nothing.
			if (sprite == null) return;

			// Get material
			var mat = WindySpriteHelper.getDefaultMaterial();

			var go = gameObject;

			// Get components
			if (mf == null || mr == null) {
				mf = go.GetComponent<MeshFilter>();
				if (mf == null) {
					mf = go.AddComponent<MeshFilter>();
				}

				mr = go.GetComponent<MeshRenderer>();

				if (mr == null) {
					mr = go.AddComponent<MeshRenderer>();
				}

			}

			mf.sharedMesh = WindySpriteHelper.getModifiedMesh(new WindySpriteHelper.WindySpriteData(sprite, type, shift), force);
			mr.sharedMaterial = mat;
			block.Clear();
			block.SetTexture("_MainTex", sprite.texture);
			mr.SetPropertyBlock(block);
			// Clears only the HideInHierarchy bit and keeps the other flags.
			mr.hideFlags = mr.hideFlags & ~HideFlags.HideInHierarchy;
		}

		internal void OnDisable() {
			clean();
		}

		void clean() {
			if (mf != null) {
				mf.sharedMesh = null;
			}
		}
		
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		static void setFlags(Object obj) {
			obj.hideFlags = FLAGS;
		}
		
		static MaterialPropertyBlock block;
	}
}
