/*
 * Base component for car part visuals. It renumbers the sorting orders of all child renderers into
 * one block starting at a given order, and exposes the colourable sprite and Spine fragments and
 * the UI layout settings.
 */
using System.Linq;
using AdvancedInspector;
using JetBrains.Annotations;
using Smooth.Pools;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class CarPartSpritesBase : MonoBehaviour {
    public int remapSortingOrders(Option<int> sortingLayerOpt, int baseOrder) {
      var result = 0;
      using (var lst = ListPool<Renderer>.Instance.BorrowDisposable()) {
        var children = lst.value;
        // Includes inactive renderers, so hidden ones keep their relative order too.
        GetComponentsInChildren<Renderer>(includeInactive: true, results: children);
        if (children.Any()) {
          var min = children.Min(a => a.sortingOrder);
          var max = children.Max(a => a.sortingOrder);
          // Returns the first order after the block: orders 3 to 7 with base 10 become 10 to 14,
          // and 15 is returned. With no renderers the result stays 0.
          result = baseOrder + max - min + 1;
          
          foreach (var renderer in children) {
            renderer.sortingOrder = baseOrder + renderer.sortingOrder - min;
            foreach (var sl in sortingLayerOpt) {
              renderer.sortingLayerID = sl;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Defaults to a 2 by 2 rect centred on the origin.
    /// </summary>
    [SerializeField] private Rect _uiPositioningRect = new Rect(-1, -1, 2, 2);
    public Rect uiPositioningRect => _uiPositioningRect;
    protected enum EditorTab { Runtime, Editor }
    [SerializeField, NotNull, Tab(EditorTab.Runtime)] private SpriteRenderer[] _primaryColorFragments = F.emptyArray<SpriteRenderer>();
    public SpriteRenderer[] primaryColorFragments => _primaryColorFragments;
    [SerializeField, NotNull, Tab(EditorTab.Runtime)] private SpriteRenderer[] _secondaryColorFragments = F.emptyArray<SpriteRenderer>();
    public SpriteRenderer[] secondaryColorFragments => _secondaryColorFragments;
    [SerializeField] private ColorableFragmentsSpine[] _spineFragments = F.emptyArray<ColorableFragmentsSpine>();
    public ColorableFragmentsSpine[] spineFragments => _spineFragments;
    [SerializeField] private bool _enableUiShadow = true;
    public bool enableUiShadow => _enableUiShadow;
  }
}
