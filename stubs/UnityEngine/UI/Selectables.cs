// Stand-in for the Unity engine: UnityEngine.UI's controls (Selectable, Button, Toggle, Slider,
// ScrollRect) and layout components. Controls keep their state and invoke their events' listeners
// when it changes; nothing is laid out or scrolled.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  [Serializable]
  public struct ColorBlock {
    public Color normalColor { get; set; }
    public Color highlightedColor { get; set; }
    public Color pressedColor { get; set; }
    public Color disabledColor { get; set; }

    public static ColorBlock defaultColorBlock => new ColorBlock {
      normalColor = Color.white,
      highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1),
      pressedColor = new Color(0.78f, 0.78f, 0.78f, 1),
      disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
    };
  }

  public class Selectable : UIBehaviour {
    public bool interactable { get; set; } = true;
    public Graphic targetGraphic { get; set; }
    public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
    public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
  }

  /// <summary>A click is delivered with OnPointerClick (or by invoking onClick).</summary>
  public class Button : Selectable, IPointerClickHandler {
    [Serializable] public class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

    public virtual void OnPointerClick(PointerEventData eventData) {
      if (eventData.button != PointerEventData.InputButton.Left) return;
      if (IsActive() && interactable) onClick.Invoke();
    }
  }

  /// <summary>A click (OnPointerClick) flips isOn.</summary>
  public class Toggle : Selectable, IPointerClickHandler {
    [Serializable] public class ToggleEvent : UnityEvent<bool> { }

    public Graphic graphic { get; set; }
    public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

    bool _isOn;
    /// <summary>Setting a new value invokes onValueChanged with it.</summary>
    public bool isOn {
      get => _isOn;
      set {
        if (_isOn == value) return;
        _isOn = value;
        onValueChanged.Invoke(value);
      }
    }

    public virtual void OnPointerClick(PointerEventData eventData) {
      if (eventData.button != PointerEventData.InputButton.Left) return;
      if (IsActive() && interactable) isOn = !isOn;
    }
  }

  public class Slider : Selectable {
    [Serializable] public class SliderEvent : UnityEvent<float> { }

    public float minValue { get; set; }
    public float maxValue { get; set; } = 1;
    public SliderEvent onValueChanged { get; set; } = new SliderEvent();

    float _value;
    /// <summary>Kept between minValue and maxValue; a new value invokes onValueChanged.</summary>
    public float value {
      get => _value;
      set {
        var v = Mathf.Clamp(value, minValue, maxValue);
        if (_value == v) return;
        _value = v;
        onValueChanged.Invoke(v);
      }
    }
  }

  public class ScrollRect : UIBehaviour {
    [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

    public RectTransform content { get; set; }
    public Vector2 velocity { get; set; }
    public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
  }

  public class LayoutElement : UIBehaviour {
    public float minWidth { get; set; } = -1;
  }

  public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour {
    public float spacing { get; set; }
  }

  public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
