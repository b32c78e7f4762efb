/*
 * Publishes two global fog gradient textures and the fog distance values to all shaders, and
 * allows only one active instance at a time. OnEnable claims the static instance slot, creates the
 * textures, binds them globally, selects the vertex or pixel keyword and fills the textures.
 * OnDisable undoes all of this, but only for the instance that claimed the slot. In the editor,
 * Update refills the keywords and textures every frame so inspector edits show at once, and it
 * also builds a preview texture that blends the two gradients.
 */
using System;
using AdvancedInspector;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.Shaders {
  [ExecuteInEditMode]
  public class LORVARELFog : MonoBehaviour {
    /// <summary>
    /// A 100 by 1 clamped RGBA texture paired with a colour array on the CPU side. The array is
    /// written first and then uploaded by applyTexture.
    /// </summary>
    private class GradientTexture {
      public const int TEXTURE_SIZE = 100;

      public readonly Texture2D texture;
      public readonly Color[] colors;

      public GradientTexture() {
        var size = TEXTURE_SIZE;
        texture = new Texture2D(size, 1, TextureFormat.RGBA32, false) {wrapMode = TextureWrapMode.Clamp};
        colors = new Color[size];
      }

      public void fillTexture(Color color) {
        for(var i = 0; i < TEXTURE_SIZE; i++) colors[i] = color;
        applyTexture();
      }

      public void fillTexture(Gradient gradient) {
        // Samples the gradient evenly from 0 to 1 across the width: i = 0 gives 0 and i = 99 gives
        // 99 / 99 = 1.
        for(var i = 0; i < TEXTURE_SIZE; i++) colors[i] = gradient.Evaluate(i / (float)(TEXTURE_SIZE - 1));
        applyTexture();
      }

      public void applyTexture() {
        texture.SetPixels(colors);
        texture.Apply();
      }
    }

    private const string GROUP_EDITOR = "Editor only";
    [SerializeField] private float min;
    [SerializeField] private float max = 1200;

    [SerializeField]                    private bool useNormal = true;
    [SerializeField]                    private Gradient normal = new Gradient();
    [SerializeField]                    private bool useMultiply = true;
    [SerializeField]                    private Gradient multiply = new Gradient();
    [Inspect, Group(GROUP_EDITOR, Expandable = false)] 
    [Help(HelpType.Info, HelpPosition.Above, "Use this to check if all assets in the scene have correct shader")]
    private bool forceRed;
    [Inspect, Group(GROUP_EDITOR)] 
    [Help(HelpType.Info, HelpPosition.Above, "Use this to calculate fog per pixel instead of per vertex. Use this to display sample texture more accurately in the scene")]
    private bool perPixelFog;

    /// <summary>
    /// Holds the one active fog. A second instance that is enabled finds this set and disables
    /// itself.
    /// </summary>
    private static LORVARELFog instance;

    private Option<GradientTexture> normalGTOpt, multiplyGTOpt, editorPreviewOpt;
    private Option<MeshRenderer> editorPreviewMesh;

    private const string LORVAREL_FOG_VERTEX_KEYWORD = "LORVAREL_FOG_VERTEX";
    private const string LORVAREL_FOG_PIXEL_KEYWORD = "LORVAREL_FOG_PIXEL";
    private const string LORVAREL_FOG_GRADIENT_NORMAL = "_LORVAREL_Fog_Gradient_Normal";
    private const string LORVAREL_FOG_GRADIENT_MULTIPLY = "_LORVAREL_Fog_Gradient_Multiply";

    private void OnEnable() {
      if (instance) {
        Log.d.error(string.Format("Multiple {0} instances can not be active. Behaviour disabled automatically.", typeof(LORVARELFog).Name), this);
        // Using enabled = false here because en editor we dont want this object to get deactivated;
        enabled = false;
        return;
      }

      instance = this;

      var normalGt = new GradientTexture();
      var multiplyGt = new GradientTexture();
      Shader.SetGlobalTexture(LORVAREL_FOG_GRADIENT_NORMAL, normalGt.texture);
      Shader.SetGlobalTexture(LORVAREL_FOG_GRADIENT_MULTIPLY, multiplyGt.texture);
      setupKeywords();

      // The options are set only after both textures exist. Update treats multiplyGTOpt being set
      // as its sign that setup has run.
      normalGTOpt = normalGt.some(); multiplyGTOpt = multiplyGt.some();
      update(normalGt, multiplyGt);
    }

    /// <summary>
    /// Disabling both keywords first leaves exactly one of them enabled, matching the current
    /// perPixelFog value.
    /// </summary>
    private void setupKeywords() {
      disableKeywords();
      Shader.EnableKeyword(perPixelFog ? LORVAREL_FOG_PIXEL_KEYWORD : LORVAREL_FOG_VERTEX_KEYWORD);
    }

    private static void disableKeywords() {
      Shader.DisableKeyword(LORVAREL_FOG_VERTEX_KEYWORD);
      Shader.DisableKeyword(LORVAREL_FOG_PIXEL_KEYWORD);
    }

    private void OnDisable() {
      // A disabled duplicate never claimed the slot, so it must not clear the globals set by the
      // active instance.
      if (instance == this) {
        instance = null;
        disableKeywords();
        Shader.SetGlobalTexture(LORVAREL_FOG_GRADIENT_NORMAL, null);
        Shader.SetGlobalTexture(LORVAREL_FOG_GRADIENT_MULTIPLY, null);
        foreach (var opt in normalGTOpt) destroy(opt.texture);
        foreach (var opt in multiplyGTOpt) destroy(opt.texture);
        foreach (var opt in editorPreviewOpt) destroy(opt.texture);
        normalGTOpt = normalGTOpt.none;
        multiplyGTOpt = multiplyGTOpt.none;
        editorPreviewOpt = editorPreviewOpt.none;
      }
    }

    private static void destroy(Object obj) {
      // Object.Destroy cannot be used outside play mode, so edit mode uses DestroyImmediate
      // instead.
      if (Application.isPlaying) Object.Destroy(obj);
      else Object.DestroyImmediate(obj);
    }

    private void Update() {
      if (Application.isEditor && multiplyGTOpt.isSome) {
        setupKeywords();
        update(normalGTOpt.get, multiplyGTOpt.get);
      }
    }

    private void update(GradientTexture normalGT, GradientTexture multiplyGT) {
      Shader.SetGlobalFloat("_LORVAREL_Fog_Min", min);
      // Shaders receive the start distance and the length of the range. With the defaults min 0
      // and max 1200, the size is 1200.
      Shader.SetGlobalFloat("_LORVAREL_Fog_Size", max - min);

      if (useNormal) normalGT.fillTexture(normal);
      else normalGT.fillTexture(new Color(0,0,0,0));

      // This runs after the normal fill and overwrites it with solid red.
      if (forceRed) normalGT.fillTexture(Color.red);

      if(useMultiply) multiplyGT.fillTexture(multiply);
      else multiplyGT.fillTexture(new Color(0.5f,0.5f,0.5f));

      if (Application.isEditor) {
        if (editorPreviewOpt.isNone) editorPreviewOpt = new GradientTexture().some();
        var editorPreview = editorPreviewOpt.get;
        // The bound of 100 equals TEXTURE_SIZE. Each preview texel is the doubled multiply colour
        // blended toward the normal colour by the normal alpha: alpha 0 shows only the multiply
        // colour, and alpha 1 shows only the normal colour.
        for (var i = 0; i < 100; i++) {
          editorPreview.colors[i] = Color.Lerp(multiplyGT.colors[i] * 2, normalGT.colors[i], normalGT.colors[i].a);
        }
        editorPreview.applyTexture();
      }
    }
  }
}
