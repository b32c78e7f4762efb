// Stand-in for spine-unity (Spine.Unity, Spine.Unity.MeshGeneration): the skeleton components,
// their data and atlas assets, the inspector attributes and the colour helpers. The components
// keep the skeleton and its animation state and step the state every frame; no mesh is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity {
  public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

  public interface ISkeletonAnimation {
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateComplete;
  }

  public class SkeletonDataAsset : ScriptableObject {
    // The stand-in reads no exported file: the data is what the host or a test puts here.
    public SkeletonData skeletonData = new SkeletonData();

    public SkeletonData GetSkeletonData(bool quiet) => skeletonData;

    public AnimationStateData GetAnimationStateData() => new AnimationStateData(skeletonData);
  }

  public class SpineAtlasAsset : ScriptableObject {
    public List<AtlasRegion> regions = new List<AtlasRegion>();

    public Atlas GetAtlas() => new Atlas(regions);

    // A quad the size of the region (in pixels times scale), with the region's UVs; the material
    // is the region's page's.
    public Mesh GenerateMesh(string name, Mesh mesh, out Material material, float scale = 0.01f) {
      var region = GetAtlas().FindRegion(name);
      material = null;
      if (region == null) return mesh;
      material = region.page?.rendererObject as Material;
      if (mesh == null) mesh = new Mesh();
      var hw = region.width * scale / 2;
      var hh = region.height * scale / 2;
      mesh.vertices = new[] {
        new Vector3(-hw, -hh, 0), new Vector3(-hw, hh, 0), new Vector3(hw, hh, 0), new Vector3(hw, -hh, 0)
      };
      mesh.uv = new[] {
        new Vector2(region.u, region.v2), new Vector2(region.u, region.v),
        new Vector2(region.u2, region.v), new Vector2(region.u2, region.v2)
      };
      mesh.triangles = new[] { 0, 1, 2, 2, 3, 0 };
      return mesh;
    }
  }

  public class SkeletonRendererInstruction { }
  public delegate void InstructionDelegate(SkeletonRendererInstruction instruction);

  public class MeshGenerator { }

  public class SkeletonRenderer : MonoBehaviour {
    public SkeletonDataAsset skeletonDataAsset;
    [NonSerialized] public Skeleton skeleton;
    public Skeleton Skeleton {
      get { Initialize(false); return skeleton; }
    }

    // Called instead of the mesh generation; the stand-in generates none in any case.
    public event InstructionDelegate GenerateMeshOverride;

    protected SkeletonDataAsset initializedWith;

    void Awake() => Initialize(false);

    // Builds the skeleton from the data asset (again when overwrite is set or the asset changed).
    public virtual void Initialize(bool overwrite) {
      if (!overwrite && skeleton != null && initializedWith == skeletonDataAsset) return;
      skeleton = null;
      initializedWith = skeletonDataAsset;
      if (skeletonDataAsset == null) return;
      skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
    }

    public virtual void LateUpdate() => Initialize(false);
  }

  public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation {
    public float timeScale = 1;
    public bool loop;
    public AnimationState state;

    [SerializeField] string _animationName;

    public event UpdateBonesDelegate UpdateLocal;
    public event UpdateBonesDelegate UpdateComplete;

    // Setting it plays that animation on track 0 (looping as `loop` says); empty stops track 0.
    public string AnimationName {
      get { return _animationName; }
      set {
        Initialize(false);
        _animationName = value;
        if (state == null) return;
        if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
        else state.SetAnimation(0, value, loop);
      }
    }

    public override void Initialize(bool overwrite) {
      if (!overwrite && skeleton != null && initializedWith == skeletonDataAsset) return;
      base.Initialize(overwrite);
      state = null;
      if (skeleton == null) return;
      state = new AnimationState(skeletonDataAsset.GetAnimationStateData());
      if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
    }

    public virtual void Update() => Update(Time.deltaTime);

    public virtual void Update(float deltaTime) {
      Initialize(false);
      if (state == null) return;
      state.Update(deltaTime * timeScale);
      state.Apply(skeleton);
      UpdateLocal?.Invoke(this);
      UpdateComplete?.Invoke(this);
    }
  }

  public static class SkeletonExtensions {
    public static Color GetColor(this Skeleton s) => new Color(s.r, s.g, s.b, s.a);

    public static void SetColor(this Skeleton skeleton, Color color) {
      skeleton.r = color.r; skeleton.g = color.g; skeleton.b = color.b; skeleton.a = color.a;
    }

    public static void SetColor(this Slot slot, Color color) {
      slot.r = color.r; slot.g = color.g; slot.b = color.b; slot.a = color.a;
    }
  }

  // Inspector pickers for the names of a skeleton's animations, slots, skins and events, and of
  // an atlas's regions.
  public abstract class SpineAttributeBase : PropertyAttribute {
    public string dataField = "";
    public string startsWith = "";
  }

  public class SpineAnimation : SpineAttributeBase {
    public SpineAnimation(string startsWith = "", string dataField = "") {
      this.startsWith = startsWith;
      this.dataField = dataField;
    }
  }

  public class SpineSkin : SpineAttributeBase {
    public SpineSkin(string startsWith = "", string dataField = "") {
      this.startsWith = startsWith;
      this.dataField = dataField;
    }
  }

  public class SpineEvent : SpineAttributeBase {
    public SpineEvent(string startsWith = "", string dataField = "") {
      this.startsWith = startsWith;
      this.dataField = dataField;
    }
  }

  public class SpineSlot : SpineAttributeBase {
    public SpineSlot(string startsWith = "", string dataField = "") {
      this.startsWith = startsWith;
      this.dataField = dataField;
    }
  }

  public class SpineAtlasRegion : PropertyAttribute {
    public string atlasAssetField;

    public SpineAtlasRegion(string atlasAssetField = "") { this.atlasAssetField = atlasAssetField; }
  }
}

namespace Spine.Unity.MeshGeneration {
  public class SubmeshedMeshInstruction { }
}
