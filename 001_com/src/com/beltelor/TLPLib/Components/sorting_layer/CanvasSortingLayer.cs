using UnityEngine;

namespace com.beltelor.TLPLib.Components.sorting_layer {
  /// <summary>A sorting layer picked in the inspector.</summary>
  public class SortingLayerReference : ScriptableObject {
    [SerializeField] int _sortingLayerId;
    [SerializeField] int _orderInLayer;

    public void applyTo(Canvas canvas) {
      canvas.overrideSorting = true;
      canvas.sortingLayerID = _sortingLayerId;
      canvas.sortingOrder = _orderInLayer;
    }
  }

  /// <summary>Puts this object's canvas on a sorting layer of its own.</summary>
  [RequireComponent(typeof(Canvas))]
  public class CanvasSortingLayer : MonoBehaviour {
    [SerializeField] SortingLayerReference _sortingLayer;

    public void Awake() {
      if (_sortingLayer) _sortingLayer.applyTo(GetComponent<Canvas>());
    }

    public void setSortingLayerOverride(SortingLayerReference sortingLayer) {
      _sortingLayer = sortingLayer;
      sortingLayer.applyTo(GetComponent<Canvas>());
    }
  }
}
