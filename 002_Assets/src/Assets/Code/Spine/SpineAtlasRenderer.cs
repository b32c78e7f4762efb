/*
 * Draws one Spine atlas region as a mesh on this object, using two vertex colours. Awake adds the
 * MeshFilter and MeshRenderer and calls refresh. Every setter stores its value and calls refresh
 * again, which rebuilds the mesh and material.
 */
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.Spine {
  public class SpineAtlasRenderer : MonoBehaviour {
    [SerializeField] SpineAtlasAsset atlasAsset;
    [SerializeField, SpineAtlasRegion] string atlasRegion;
    [SerializeField] Color color1;
    [SerializeField] Color color2;

    MeshFilter mf;
    MeshRenderer mr;
    /// <summary>
    /// Null until setMaterialPrototype is called; while null, the atlas material is used unchanged.
    /// </summary>
    Material materialPrototype;

    [UsedImplicitly]
    void Awake() {
      mf = gameObject.AddComponent<MeshFilter>();
      mr = gameObject.AddComponent<MeshRenderer>();
      refresh();
    }

    void refresh() {
      Material material;
      // Builds a new mesh on every refresh.
      mf.mesh = atlasAsset.GenerateMesh(atlasRegion, null, out material);
      mf.mesh.setMesh2Colors(color1, color2);

      // The conversion needs both values, so a missing atlas material or prototype keeps the
      // material as returned.
      if (material != null && materialPrototype != null)
        material = SpineAttachmentMaterial.convertMaterial(material, materialPrototype);

      mr.material = material;
    }

    public void set2Colors(Color color1, Color color2) {
      this.color1 = color1;
      this.color2 = color2;
      refresh();
    }

    public void setAtlasRegion(string atlasRegion) {
      this.atlasRegion = atlasRegion;
      refresh();
    }

    public void setMaterialPrototype(Material materialPrototype) {
      this.materialPrototype = materialPrototype;
      refresh();
    }
  }
}
