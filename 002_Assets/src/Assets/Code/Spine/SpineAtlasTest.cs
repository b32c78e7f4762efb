/*
 * Shows an atlas region on a quad, then copies the atlas texture and sets alpha to 255 across the
 * region's pixel rectangle, so the region's transparent pixels show their stored colours.
 */
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  public class SpineAtlasTest : MonoBehaviour {
    [SerializeField]
    SpineAtlasAsset atlasAsset;

    [SerializeField, SpineAtlasRegion]
    string atlasRegion;

    MeshFilter mf;
    MeshRenderer mr;

    [UsedImplicitly]
    void Awake() {
      mf = gameObject.AddComponent<MeshFilter>();
      mr = gameObject.AddComponent<MeshRenderer>();

      var region = atlasAsset.GetAtlas().FindRegion(atlasRegion);

      Material material;
      mf.mesh = atlasAsset.GenerateMesh(atlasRegion, null, out material);
      mr.material = material;

      // Instantiate copies the texture, so the edit below leaves the atlas asset's shared texture
      // unchanged.
      var texture = Instantiate((Texture2D) material.mainTexture);
      var pixels = texture.GetPixels32();
      // UV to pixel: u = 0.25 on a 1024-wide texture gives column 256.
      var startX = (int) (region.u * texture.width);
      var startY = (int) (region.v * texture.height);
      var endX = (int) (region.u2 * texture.width);
      var endY = (int) (region.v2 * texture.height);

      for (var i = startX; i < endX; i++) {
        // v and v2 can come in either order, so the row range uses their min and max.
        for (var j = Mathf.Min(startY, endY); j < Mathf.Max(startY, endY); j++) {
          // Pixels are stored row by row: pixel (i, j) is at i + j × width.
          var idx = i + j * texture.width;
          var originalPixel = pixels[idx];
          originalPixel.a = 0xFF;
          pixels[idx] = originalPixel;
        }
      }

      texture.SetPixels32(pixels);
      texture.Apply(updateMipmaps: true);
      material.mainTexture = texture;
    }
  }
}
