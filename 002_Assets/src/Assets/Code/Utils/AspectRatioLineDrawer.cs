/*
 * Draws debug guides that mark where the left and right edges of a 4:3 and a 16:9 view fall for
 * this orthographic camera. Awake builds one pair of LineRenderers per aspect under a holder
 * object parented to the camera, and records the world-space size of each aspect's view. Update
 * then moves every pair around the holder's current position each frame, so the guides follow the
 * camera.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  public class AspectRatioLineDrawer : MonoBehaviour, IMB_Update, IMB_Awake {
    readonly ImmutableArray<LineDrawData> drawData = ImmutableArray.Create(
      new LineDrawData(new AspectData(4, 3), Color.blue, 0.03f),
      new LineDrawData(new AspectData(16, 9), Color.red, 0.03f)
    );
    readonly List<BoundData> withBounds = new List<BoundData>();
    Transform lineParent;
    const int lineCount = 2;

    public void Awake() {
      var cam = transform.GetComponent<Camera>();
      lineParent = new GameObject("Debug aspect ratio").transform;
      lineParent.gameObject.layer = (int) unity_setting_handles.Layers.UI;
      lineParent.SetParent(cam.transform);
      // The holder sits (far − near)/2 units in front of the camera, which keeps the lines inside
      // the clip range.
      lineParent.localPosition = Vector3.forward * (cam.farClipPlane - cam.nearClipPlane) / 2;

      var material = new Material(Shader.Find("Particles/Alpha Blended Premultiply"));
      // s is the visible height, and each box's width is s times the aspect ratio; e.g.
      // orthographicSize 5 gives s = 10, so 16:9 gives a 17.78 × 10 box.
      var s = 2 * cam.orthographicSize;

      foreach (var data in drawData) {
        var lines = new LineRenderer[lineCount];
        for (var i = 0; i < lineCount; i++) {
          var line = new GameObject($"Line {data.aspect.w}:{data.aspect.h} {i}").AddComponent<LineRenderer>();
          line.transform.SetParent(lineParent, false);
          line.gameObject.layer = (int) unity_setting_handles.Layers.UI;
          line.startColor = line.endColor = data.color;
          line.material = material;
          line.startWidth = line.endWidth = data.thickness;
          lines[i] = line;
        }

        var bounds = new Vector3(s * data.aspect.ratio, s);
        withBounds.Add(new BoundData(bounds, lines));
      }
    }

    public void Update() {
      foreach (var data in withBounds) {
        debugDrawSideBounds(new Bounds(lineParent.position, data.bounds), data.lines);
      }
    }

    static void debugDrawSideBounds(Bounds bounds, LineRenderer[] lines) {
      var center = bounds.center;
      var extends = bounds.extents;
      var extendY = new Vector3(extends.x, -extends.y, extends.z);

      setLinePos(lines.get(0), center + extends, center + extendY);
      setLinePos(lines.get(1), center - extends, center - extendY);
    }

    /// <summary>
    /// lines.get returns an Option, so a missing index is skipped instead of throwing.
    /// </summary>
    static void setLinePos(Option<LineRenderer> lineOpt, Vector3 start, Vector3 end) {
      foreach (var line in lineOpt) {
        line.SetPosition(0, start);
        line.SetPosition(1, end);
      }
    }

    struct LineDrawData {
      public readonly Color color;
      public readonly float thickness;
      public readonly AspectData aspect;

      public LineDrawData(AspectData aspect, Color color, float thickness) {
        this.aspect = aspect;
        this.color = color;
        this.thickness = thickness;
      }
    }

    struct BoundData {
      public readonly Vector3 bounds;
      public readonly LineRenderer[] lines;

      public BoundData(Vector3 bounds, LineRenderer[] lines) {
        this.bounds = bounds;
        this.lines = lines;
      }
    }

    struct AspectData {
      public readonly int w;
      public readonly int h;
      public readonly float ratio;

      public AspectData(int width, int height) {
        w = width;
        h = height;
        ratio = w / (float) h;
      }
    }
  }
}
