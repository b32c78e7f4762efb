using System;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Init {
  /// <summary>Look of a UI graphic: its color and, for an image, its sprite.</summary>
  [Serializable]
  public class GraphicStyle {
    [SerializeField] Color _color = Color.white;
    [SerializeField] Sprite _sprite;

    public void applyStyle(Graphic graphic) {
      graphic.color = _color;
      if (_sprite && graphic is Image image) image.sprite = _sprite;
    }
  }
}
