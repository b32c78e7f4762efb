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
    Color32[] pixels;

    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
    /// <summary>
    /// The format and mipChain arguments are ignored here, unlike Unity, which keeps them. Pixels
    /// are always held as Color32.
    /// </summary>
    public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
      this.width = width;
      this.height = height;
      pixels = new Color32[width * height];
    }

    public void SetPixels(Color[] colors) { pixels = Array.ConvertAll(colors, c => (Color32) c); }
    public void SetPixels32(Color32[] colors) { pixels = (Color32[]) colors.Clone(); }
    public Color32[] GetPixels32() => (Color32[]) pixels.Clone();
    /// <summary>Nothing is rendered, so the pixels read back are blank.</summary>
    public void ReadPixels(Rect source, int destX, int destY) { }
    public void Apply(bool updateMipmaps = true) { }

    /// <summary>The pixels as an RGBA PNG file (rows bottom-up as Unity keeps them).</summary>
    public byte[] EncodeToPNG() {
      var raw = new System.IO.MemoryStream();
      for (var y = height - 1; y >= 0; y--) {
        raw.WriteByte(0);
        for (var x = 0; x < width; x++) {
          var c = pixels[y * width + x];
          raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
        }
      }
      var packed = new System.IO.MemoryStream();
      using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Optimal, true))
        raw.WriteTo(z);
      var png = new System.IO.MemoryStream();
      png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
      var header = new byte[13];
      System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
      System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
      header[8] = 8; header[9] = 6;
      pngChunk(png, "IHDR", header);
      pngChunk(png, "IDAT", packed.ToArray());
      pngChunk(png, "IEND", new byte[0]);
      return png.ToArray();
    }

    static void pngChunk(System.IO.Stream png, string type, byte[] data) {
      var buf = new byte[4];
      System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(buf, data.Length);
      png.Write(buf);
      var typeAndData = new byte[4 + data.Length];
      System.Text.Encoding.ASCII.GetBytes(type, 0, 4, typeAndData, 0);
      data.CopyTo(typeAndData, 4);
      png.Write(typeAndData);
      var crc = 0xFFFFFFFFu;
      foreach (var b in typeAndData) {
        crc ^= b;
        for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
      }
      System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(buf, ~crc);
      png.Write(buf);
    }
  }

  public class RenderTexture : Texture {
    public static RenderTexture active { get; set; }

    /// <summary>
    /// The depth argument is ignored here, unlike Unity, which uses it for the texture's depth
    /// buffer.
    /// </summary>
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
    /// <summary>The rect in units, around the pivot.</summary>
    public Bounds bounds => new Bounds(
      new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
      new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)
    );

    /// <summary>The sprite's mesh: one quad over its rect, in units around the pivot.</summary>
    public Vector2[] vertices {
      get {
        float x0 = -pivot.x / pixelsPerUnit, y0 = -pivot.y / pixelsPerUnit;
        float x1 = x0 + rect.width / pixelsPerUnit, y1 = y0 + rect.height / pixelsPerUnit;
        return new[] { new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x0, y0), new Vector2(x1, y0) };
      }
    }
    public ushort[] triangles => new ushort[] { 0, 1, 3, 3, 2, 0 };
    public Vector2[] uv {
      get {
        float w = texture != null && texture.width > 0 ? texture.width : 1, h = texture != null && texture.height > 0 ? texture.height : 1;
        float u0 = rect.x / w, v0 = rect.y / h, u1 = rect.xMax / w, v1 = rect.yMax / h;
        return new[] { new Vector2(u0, v1), new Vector2(u1, v1), new Vector2(u0, v0), new Vector2(u1, v0) };
      }
    }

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
    public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
    public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
  }

  public class Material : Object {
    public Shader shader { get; set; }
    public Texture mainTexture { get; set; }
    public Vector2 mainTextureOffset { get; set; }
    public Color color { get; set; } = Color.white;
    /// <summary>Properties by id; a list, so that Instantiate gives the copy its own values.</summary>
    readonly List<(int id, object value)> values = new List<(int, object)>();

    void set(int id, object value) { values.RemoveAll(v => v.id == id); values.Add((id, value)); }

    public void SetFloat(int nameID, float value) { set(nameID, value); }
    public void SetVector(string name, Vector4 value) { set(Shader.PropertyToID(name), value); }
    public void SetVector(int nameID, Vector4 value) { set(nameID, value); }

    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source) {
      shader = source.shader;
      mainTexture = source.mainTexture;
      color = source.color;
      mainTextureOffset = source.mainTextureOffset;
      values.AddRange(source.values);
      name = source.name;
    }
  }

  public sealed class MaterialPropertyBlock {
    readonly Dictionary<int, object> values = new Dictionary<int, object>();

    public void Clear() { values.Clear(); }
    public void SetTexture(string name, Texture value) { values[Shader.PropertyToID(name)] = value; }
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

    public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }

    public void Clear() {
      vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0];
      colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0];
    }
  }

  public sealed class MeshFilter : Component {
    Mesh _sharedMesh;
    bool ownMesh;
    public Mesh sharedMesh { get => _sharedMesh; set { _sharedMesh = value; ownMesh = false; } }

    /// <summary>As in Unity, reading it gives this filter its own copy of the shared mesh.</summary>
    public Mesh mesh {
      get {
        if (!ownMesh) { _sharedMesh = _sharedMesh == null ? new Mesh() : Instantiate(_sharedMesh); ownMesh = true; }
        return _sharedMesh;
      }
      set { _sharedMesh = value; ownMesh = true; }
    }
  }

  public class Renderer : Component {
    public bool enabled { get; set; } = true;
    public int sortingOrder { get; set; }
    public int sortingLayerID { get; set; }
    MaterialPropertyBlock propertyBlock;

    Material[] slots = new Material[0];
    bool ownMaterials;

    public Material sharedMaterial {
      get => slots.Length > 0 ? slots[0] : null;
      set { if (slots.Length == 0) slots = new Material[1]; slots[0] = value; }
    }

    /// <summary>
    /// As in Unity, reading it gives this renderer its own copies of the shared materials.
    /// </summary>
    public Material[] materials {
      get {
        if (!ownMaterials) {
          slots = Array.ConvertAll(slots, m => m == null ? null : new Material(m));
          ownMaterials = true;
        }
        return (Material[]) slots.Clone();
      }
      set { slots = (Material[]) value.Clone(); ownMaterials = true; }
    }

    public Material material {
      get => slots.Length > 0 ? materials[0] : null;
      set { sharedMaterial = value; ownMaterials = true; }
    }

    public void SetPropertyBlock(MaterialPropertyBlock properties) { propertyBlock = properties; }
  }

  public sealed class SpriteRenderer : Renderer {
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
  }

  public sealed class MeshRenderer : Renderer { }

  public sealed class LineRenderer : Renderer {
    public float startWidth { get; set; } = 1;
    public float endWidth { get; set; } = 1;
    public Color startColor { get; set; } = Color.white;
    public Color endColor { get; set; } = Color.white;
    Vector3[] positions = new Vector3[0];
    public int positionCount {
      get => positions.Length;
      set => Array.Resize(ref positions, value);
    }
    public void SetPosition(int index, Vector3 position) { positions[index] = position; }
  }

  public sealed class Camera : Behaviour {
    public int cullingMask { get; set; } = -1;
    public float orthographicSize { get; set; } = 5;
    public bool orthographic { get; set; }
    public float fieldOfView { get; set; } = 60;
    public float nearClipPlane { get; set; } = 0.3f;
    public float farClipPlane { get; set; } = 1000;
    float? _aspect;
    /// <summary>The screen's width over its height, unless set.</summary>
    public float aspect { get => _aspect ?? (float) Screen.width / Screen.height; set => _aspect = value; }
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

    /// <summary>Half the view's height at the given distance in front of the camera.</summary>
    float halfHeight(float distance) =>
      orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

    /// <summary>A screen point (pixels, z = distance from the camera) in world space.</summary>
    public Vector3 ScreenToWorldPoint(Vector3 position) {
      var h = halfHeight(position.z);
      var local = new Vector3(
        (2 * position.x / Screen.width - 1) * h * aspect, (2 * position.y / Screen.height - 1) * h, position.z
      );
      return transform.position + transform.rotation * local;
    }

    /// <summary>A world point in viewport space: (0, 0) bottom left, (1, 1) top right, z = distance.</summary>
    public Vector3 WorldToViewportPoint(Vector3 position) {
      var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      var h = halfHeight(local.z);
      return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
    }

    /// <summary>
    /// Unity draws the camera's view into targetTexture here. This stub draws nothing, so pixels
    /// read back after it stay blank.
    /// </summary>
    public void Render() { }
  }

  public sealed class Canvas : Behaviour {
    public Camera worldCamera { get; set; }
    public bool overrideSorting { get; set; }
    public int sortingOrder { get; set; }
    public int sortingLayerID { get; set; }
    /// <summary>
    /// Unity rebuilds the layout of every canvas here. This stub does nothing.
    /// </summary>
    public static void ForceUpdateCanvases() { }
  }
}

namespace UnityEngine.Rendering {
  public sealed class SortingGroup : Behaviour {
    public int sortingOrder { get; set; }
    public int sortingLayerID { get; set; }
  }
}
