// Stand-in for the Unity engine: UnityEngine.UI's graphics (Graphic, MaskableGraphic, Image, Text,
// RawImage) and mesh effects (BaseMeshEffect, Shadow, Outline, VertexHelper, UIVertex). Nothing is
// drawn: each graphic holds what is set on it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  public abstract class Graphic : UIBehaviour {
    static Material _defaultGraphicMaterial;
    public static Material defaultGraphicMaterial =>
      _defaultGraphicMaterial ?? (_defaultGraphicMaterial = new Material(Shader.Find("UI/Default")));

    public virtual Color color { get; set; } = Color.white;
    public virtual Material material { get; set; }
    public RectTransform rectTransform => transform as RectTransform;

    /// <summary>Nothing is drawn, so there is nothing to redraw.</summary>
    public virtual void SetAllDirty() { }
  }

  public abstract class MaskableGraphic : Graphic { }

  public class Image : MaskableGraphic {
    public Sprite sprite { get; set; }
    public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    float _fillAmount = 1;
    public bool preserveAspect { get; set; }
  }

  public class RawImage : MaskableGraphic {
    public Texture texture { get; set; }

    /// <summary>Sizes the rect to the texture's pixel size.</summary>
    public void SetNativeSize() {
      if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
    }
  }

  public class Text : MaskableGraphic {
    public virtual string text { get; set; } = "";
  }

  public struct UIVertex {
    public Vector3 position;
    public Color32 color;
  }

  /// <summary>The vertices of a graphic's mesh, as triangles three vertices at a time.</summary>
  public class VertexHelper {
    readonly List<UIVertex> triangles = new List<UIVertex>();

    public void Clear() { triangles.Clear(); }
    public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(triangles); }
    public void AddUIVertexTriangleStream(List<UIVertex> verts) { triangles.AddRange(verts); }
  }

  public abstract class BaseMeshEffect : UIBehaviour {
    /// <summary>Nothing is drawn, so there is no mesh to change.</summary>
    public virtual void ModifyMesh(VertexHelper vh) { }
  }

  public class Shadow : BaseMeshEffect {
    public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
    public bool useGraphicAlpha { get; set; } = true;

    protected Shadow() { }

    /// <summary>Puts a shadow copy of the vertices start..end in front of them, as Unity does.</summary>
    protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y) {
      var needed = verts.Count + end - start;
      if (verts.Capacity < needed) verts.Capacity = needed;
      for (var i = start; i < end; ++i) {
        var vt = verts[i];
        verts.Add(vt);
        var v = vt.position;
        v.x += x;
        v.y += y;
        vt.position = v;
        var newColor = color;
        if (useGraphicAlpha) newColor.a = (byte) (newColor.a * verts[i].color.a / 255);
        vt.color = newColor;
        verts[i] = vt;
      }
    }
  }
}
