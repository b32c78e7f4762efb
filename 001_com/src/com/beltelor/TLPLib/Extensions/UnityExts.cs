using System;
using System.Collections.Generic;
using System.Reflection;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace com.beltelor.TLPLib.Extensions {
  public static class ColorExts {
    public static Color withAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);

    /// <summary>The colour in HSV, kept in a Color: r is the hue, g the saturation, b the value.</summary>
    public static Color RGBToHSV(this Color c) {
      Color.RGBToHSV(c, out var h, out var s, out var v);
      return new Color(h, s, v, c.a);
    }

    /// <summary>Back from a colour made by <see cref="RGBToHSV"/>.</summary>
    public static Color HSVToRGB(this Color hsv) => Color.HSVToRGB(hsv.r, hsv.g, hsv.b).withAlpha(hsv.a);

    /// <summary>On a colour made by <see cref="RGBToHSV"/>: the value and the saturation multiplied.</summary>
    public static Color mult(this Color hsv, float value, float saturation) =>
      new Color(hsv.r, hsv.g * saturation, hsv.b * value, hsv.a);
  }

  public static class SpriteExts {
    /// <summary>The sprite replaced with one of the texture, keeping the pivot.</summary>
    public static void replaceSpriteTexture(this SpriteRenderer renderer, Texture2D texture) =>
      renderer.sprite = spriteOf(texture, renderer.sprite);
    public static void replaceSpriteTexture(this Image image, Texture2D texture) =>
      image.sprite = spriteOf(texture, image.sprite);

    static Sprite spriteOf(Texture2D texture, Sprite old) {
      var pivot = old ? new Vector2(old.pivot.x / old.rect.width, old.pivot.y / old.rect.height) : new Vector2(0.5f, 0.5f);
      return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot);
    }
  }

  public static class PointerEventDataExts {
    /// <summary>Where the pointer is in the rectangle's local space.</summary>
    public static Vector2 screenPointToLocalPointInRectangle(this PointerEventData data, RectTransform rt) {
      RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, data.position, data.pressEventCamera, out var local);
      return local;
    }
  }

  public static class GraphicExts {
    public static void applyAlpha(this Graphic g, float alpha) => g.color = g.color.withAlpha(alpha);
  }

  public static class VectorExts {
    public static Vector3 withX(this Vector3 v, float x) => new Vector3(x, v.y, v.z);
    public static Vector3 withY(this Vector3 v, float y) => new Vector3(v.x, y, v.z);
    public static Vector3 withZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);
    public static Vector3 addX(this Vector3 v, float x) => new Vector3(v.x + x, v.y, v.z);
    public static Vector3 addZ(this Vector3 v, float z) => new Vector3(v.x, v.y, v.z + z);
    public static Vector2 addY(this Vector2 v, float y) => new Vector2(v.x, v.y + y);
    /// <summary>The angle in degrees from this vector to the other, counterclockwise positive.</summary>
    public static float signedAngle(this Vector2 from, Vector2 to) =>
      (float) (Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / Math.PI);

    /// <summary>The vector with the given components replaced.</summary>
    public static Vector3 with3(this Vector3 v, Option<float> x = default, Option<float> y = default, Option<float> z = default) =>
      new Vector3(x.getOrElse(v.x), y.getOrElse(v.y), z.getOrElse(v.z));
  }

  public static class GameObjectExts {
    /// <summary>The component of the type on the object, added first if it has none.</summary>
    public static A EnsureComponent<A>(this GameObject go) where A : Component {
      var a = go.GetComponent<A>();
      return a ? a : go.AddComponent<A>();
    }

    /// <summary>Calls the action on the transform of the object and of everything below it.</summary>
    public static void doRecursively(this GameObject go, Act<Transform> action) {
      action(go.transform);
      foreach (Transform child in go.transform) child.gameObject.doRecursively(action);
    }

    public static Option<A> GetComponentOption<A>(this GameObject go) where A : Component {
      var a = go.GetComponent<A>();
      return a ? F.some(a) : Option<A>.None;
    }

    /// <summary>As GetComponentOption; None for a destroyed object too.</summary>
    public static Option<A> GetComponentSafe<A>(this GameObject go) where A : Component =>
      go ? go.GetComponentOption<A>() : Option<A>.None;

    public static Option<A> GetComponentInChildrenOption<A>(this GameObject go) where A : Component {
      var a = go.GetComponentInChildren<A>();
      return a ? F.some(a) : Option<A>.None;
    }

    /// <summary>The first component of the type on the object or below it; inactive ones too if asked.</summary>
    public static A getComponentInChildren<A>(this GameObject go, bool includeInactive) where A : Component {
      var all = go.GetComponentsInChildren<A>(includeInactive);
      return all.Length == 0 ? null : all[0];
    }

    /// <summary>Clicks the object's button as a tap on it would.</summary>
    public static void simulateDefaultButtonClick(this GameObject go) {
      var button = go.GetComponent<Button>();
      if (button && button.interactable) button.onClick.Invoke();
    }

    public static void setLayerRecursively(this GameObject go, int layer) {
      go.layer = layer;
      foreach (Transform child in go.transform) child.gameObject.setLayerRecursively(layer);
    }

    /// <summary>The clicks the object gets from the UI.</summary>
    public static com.beltelor.TLPLib.Reactive.IObservable<Unit> uiClick(this GameObject go) =>
      go.EnsureComponent<UIClickForwarder>().onClick.map(_ => F.unit);
  }

  public static class ComponentExts {
    public static com.beltelor.TLPLib.Reactive.IObservable<Unit> uiClick(this Component c) => c.gameObject.uiClick();

    public static Option<A> GetComponentOption<A>(this Component c) where A : Component =>
      c.gameObject.GetComponentOption<A>();

    public static Option<A> GetComponentInChildrenOption<A>(this Component c) where A : Component =>
      c.gameObject.GetComponentInChildrenOption<A>();

    public static void dontDestroyOnLoad(this Component c) => Object.DontDestroyOnLoad(c.gameObject);

    /// <summary>A copy of the object (as Object.Instantiate makes), placed as asked.</summary>
    public static A clone<A>(
      this A self, Vector3? pos = null, Quaternion? rot = null, Transform parent = null,
      int? siblingIndex = null, bool? setActive = null, bool worldPositionStays = false
    ) where A : Component {
      var cloned = parent ? Object.Instantiate(self, parent, worldPositionStays) : Object.Instantiate(self);
      if (pos.HasValue) cloned.transform.position = pos.Value;
      if (rot.HasValue) cloned.transform.rotation = rot.Value;
      if (siblingIndex.HasValue) cloned.transform.SetSiblingIndex(siblingIndex.Value);
      if (setActive.HasValue) cloned.gameObject.SetActive(setActive.Value);
      return cloned;
    }
  }

  public static class Texture2DExts {
    public static bool isSupported(TextureFormat format) => SystemInfo.SupportsTextureFormat(format);

    public static Sprite toSprite(this Texture2D texture) =>
      Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
  }

  public static class SceneExts {
    /// <summary>The components of the type on every object of the scene, inactive ones too.</summary>
    public static IEnumerable<A> findComponentsOfTypeAll<A>(this UnityEngine.SceneManagement.Scene scene) where A : Component {
      foreach (var root in scene.GetRootGameObjects())
        foreach (var a in root.GetComponentsInChildren<A>(true)) yield return a;
    }
  }

  public static class FieldInfoExts {
    /// <summary>Whether the engine would serialize the field: public or [SerializeField], not static,
    /// readonly or [NonSerialized].</summary>
    public static bool isSerializable(this FieldInfo field) =>
      !field.IsStatic && !field.IsInitOnly && !field.IsNotSerialized &&
      (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null);
  }

  public static class TypeExts {
    public static bool canBeUnityComponent(this Type type) => typeof(Component).IsAssignableFrom(type);

    /// <summary>The instance fields of the type and of its base types, private ones too.</summary>
    public static IEnumerable<FieldInfo> getAllFields(this Type type) {
      const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
      for (var t = type; t != null; t = t.BaseType) {
        foreach (var field in t.GetFields(flags)) yield return field;
      }
    }
  }

  public static class ByteArrayExts {
    /// <summary>The first 8 bytes (of a GUID) as a number.</summary>
    public static ulong guidAsULong(this byte[] bytes) => BitConverter.ToUInt64(bytes, 0);
  }
}
