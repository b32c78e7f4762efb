/*
 * Places elements in rows inside a RectTransform, top to bottom, and creates views only for
 * elements that have one. Init makes two passes. The first records each element's top-left offset,
 * starting a new row when the next width would overflow, and resizes the container to fit. The
 * second creates and sizes the views at those offsets.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Components.ui {
  /// <summary>
  /// Lays elements out top to bottom in rows: each element takes a fraction of the container's
  /// width and rows fill left to right. Elements with a view get it created under the container;
  /// the others only take up space.
  /// </summary>
  public class DynamicVerticalLayout : MonoBehaviour {
    [SerializeField] RectTransform _container;
    [SerializeField] float _spacing, _padding;

    public interface IElementData {
      float height { get; }
      Percentage width { get; }
      Option<IElementWithViewData> asElementWithView { get; }
    }

    public interface IElementWithViewData : IElementData {
      IElementView createItem(Transform parent);
    }

    public interface IElementView : IDisposable {
      RectTransform rectTransform { get; }
    }

    public class Init : IDisposable {
      readonly List<IElementView> views = new List<IElementView>();

      /// <param name="renderLatestItemsFirst">Views are created from the last element to the first.</param>
      public Init(DynamicVerticalLayout backing, IEnumerable<IElementData> elements, bool renderLatestItemsFirst = false) {
        // Without a container, this cast needs the object's own transform to be a RectTransform.
        var container = backing._container ? backing._container : (RectTransform) backing.transform;
        var containerWidth = container.rect.width;
        var placed = new List<Tuple<IElementData, Vector2>>();
        // y grows downward from the top edge and starts below the top padding; offsets are stored
        // as -y.
        float x = 0, y = backing._padding, rowHeight = 0;
        foreach (var e in elements) {
          var w = e.width.value * containerWidth;
          // The x > 0 test lets an element wider than the container sit alone on its row. The
          // 0.001 slack keeps, for example, two 50% elements in a 600-wide container on one row
          // despite float rounding.
          if (x > 0 && x + w > containerWidth + 0.001f) {
            y += rowHeight + backing._spacing;
            x = 0;
            rowHeight = 0;
          }
          placed.Add(Tuple.Create(e, new Vector2(x, -y)));
          x += w;
          rowHeight = Mathf.Max(rowHeight, e.height);
        }
        // With no elements, this is twice the padding.
        var totalHeight = y + rowHeight + backing._padding;
        container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalHeight);

        // Reversing changes only the order in which views are created, not where they are placed.
        if (renderLatestItemsFirst) placed.Reverse();
        foreach (var p in placed) {
          foreach (var withView in p.Item1.asElementWithView) {
            var view = withView.createItem(container);
            var rt = view.rectTransform;
            // A top-left anchor and pivot make anchoredPosition an offset from the container's
            // top-left corner, matching the recorded (x, -y).
            rt.anchorMin = rt.anchorMax = new Vector2(0, 1);
            rt.pivot = new Vector2(0, 1);
            rt.anchoredPosition = p.Item2;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, p.Item1.width.value * containerWidth);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, p.Item1.height);
            views.Add(view);
          }
        }
      }

      /// <summary>
      /// Clearing the list makes a second Dispose do nothing.
      /// </summary>
      public void Dispose() {
        foreach (var view in views) view.Dispose();
        views.Clear();
      }
    }
  }
}
