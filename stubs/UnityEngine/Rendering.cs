// Stand-in for the Unity engine: rendering (Camera, renderers, Sprite, textures, Material, Shader,
// Mesh, Canvas). Nothing is drawn: each object holds the values set on it; new textures and sprites
// are blank art.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public enum TextureFormat { RGB24 = 3, RGBA32 = 4, DXT5 = 12, PVRTC_RGBA4 = 33, ETC2_RGBA8 = 47, ASTC_RGBA_8x8 = 51, ATC_RGBA8 = 36 }
  public enum TextureWrapMode { Repeat, Clamp }
  public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

  public class Texture : Object {
    public virtual int width { get; set; }
    public virtual int height { get; set; }
    public TextureWrapMode wrapMode { get; set; }
  }

  public class Texture2D : Texture {
    public readonly TextureFormat format;
    Color[] pixels;

    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
      this.width = width;
      this.height = height;
      format = textureFormat;
      pixels = new Color[width * height];
    }

    public void SetPixels(Color[] colors) { pixels = (Color[]) colors.Clone(); }
    public Color[] GetPixels() => (Color[]) pixels.Clone();
    /// <summary>Nothing is rendered, so the pixels read back are blank.</summary>
    public void ReadPixels(Rect source, int destX, int destY) { }
    public void Apply() { }
  }

  public class RenderTexture : Texture {
    public static RenderTexture active { get; set; }

    public RenderTexture(int width, int height, int depth) {
      this.width = width;
      this.height = height;
    }
  }

  public sealed class Sprite : Object {
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public Vector2 pivot { get; private set; }
    public float pixelsPerUnit { get; private set; } = 100;
    public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

    Sprite() { }

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
      new Sprite { texture = texture, rect = rect, pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y), pixelsPerUnit = pixelsPerUnit };
  }

  public sealed class Shader : Object {
    static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
    static readonly HashSet<string> keywords = new HashSet<string>();
    static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

    Shader() { }

    /// <summary>No shader is built into the stand-in, so every name finds a blank one.</summary>
    public static Shader Find(string name) => new Shader { name = name };

    public static int PropertyToID(string name) {
      if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
      return id;
    }

    public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
    public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
    public static bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
    public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
  }

  public class Material : Object {
    public Shader shader { get; set; }
    public Texture mainTexture { get; set; }
    public Color color { get; set; } = Color.white;

    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source) {
      shader = source.shader;
      mainTexture = source.mainTexture;
      color = source.color;
      name = source.name;
    }
  }

  public sealed class MaterialPropertyBlock {
    readonly Dictionary<int, object> values = new Dictionary<int, object>();

    public void Clear() { values.Clear(); }
    public void SetTexture(string name, Texture value) { values[Shader.PropertyToID(name)] = value; }
    public void SetTexture(int nameID, Texture value) { values[nameID] = value; }
  }

  public sealed class Mesh : Object {
    public Vector3[] vertices { get; set; } = new Vector3[0];
    public Vector3[] normals { get; set; } = new Vector3[0];
    public Vector2[] uv { get; set; } = new Vector2[0];
    public Color[] colors { get; set; } = new Color[0];
    public Color32[] colors32 { get; set; } = new Color32[0];
    public int[] triangles { get; set; } = new int[0];
    public int vertexCount => vertices.Length;

    public Mesh() { }
  }

  public sealed class MeshFilter : Component {
    public Mesh sharedMesh { get; set; }
    /// <summary>As in Unity, reading it gives this filter its own mesh.</summary>
    public Mesh mesh {
      get => sharedMesh ?? (sharedMesh = new Mesh());
      set => sharedMesh = value;
    }
  }

  public class Renderer : Component {
    public bool enabled { get; set; } = true;
    public int sortingOrder { get; set; }
    public int sortingLayerID { get; set; }
    public string sortingLayerName { get; set; } = "Default";
    public Material sharedMaterial { get; set; }
    public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    MaterialPropertyBlock propertyBlock;

    /// <summary>As in Unity, reading it gives this renderer its own copy of the shared material.</summary>
    public Material material {
      get {
        if (sharedMaterial != null && !ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
        return sharedMaterial;
      }
      set { sharedMaterial = value; ownMaterial = true; }
    }
    bool ownMaterial;

    public void SetPropertyBlock(MaterialPropertyBlock properties) { propertyBlock = properties; }
    public void GetPropertyBlock(MaterialPropertyBlock dest) { }
  }

  public sealed class SpriteRenderer : Renderer {
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
    public bool flipX { get; set; }
    public bool flipY { get; set; }
  }

  public sealed class MeshRenderer : Renderer { }

  public sealed class LineRenderer : Renderer {
    Vector3[] positions = new Vector3[0];
    public int positionCount {
      get => positions.Length;
      set => Array.Resize(ref positions, value);
    }
    public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    public void SetPositions(Vector3[] positions) { this.positions = (Vector3[]) positions.Clone(); }
  }

  public sealed class TrailRenderer : Renderer {
    public void Clear() { }
  }

  public sealed class Camera : Behaviour {
    public float orthographicSize { get; set; } = 5;
    public bool orthographic { get; set; }
    public float fieldOfView { get; set; } = 60;
    public float aspect { get; set; } = 16f / 9;
    public Color backgroundColor { get; set; }
    public RenderTexture targetTexture { get; set; }
    public TransparencySortMode transparencySortMode { get; set; }

    /// <summary>The first enabled camera tagged MainCamera.</summary>
    public static Camera main {
      get {
        foreach (var c in allCameras) if (c.CompareTag("MainCamera")) return c;
        return null;
      }
    }

    public static Camera[] allCameras =>
      Array.FindAll(FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled);

    public void Render() { }
  }

  public sealed class Canvas : Behaviour {
    public int sortingOrder { get; set; }
    public int sortingLayerID { get; set; }
    public static void ForceUpdateCanvases() { }
  }

  public sealed class CanvasGroup : Component {
    public float alpha { get; set; } = 1;
    public bool interactable { get; set; } = true;
    public bool blocksRaycasts { get; set; } = true;
  }

  public sealed class CanvasRenderer : Component { }

  public sealed class Font : Object { }
}

namespace UnityEngine.Rendering {
  public sealed class SortingGroup : Behaviour {
    public int sortingOrder { get; set; }
    public int sortingLayerID { get; set; }
    public string sortingLayerName { get; set; } = "Default";
  }
}
