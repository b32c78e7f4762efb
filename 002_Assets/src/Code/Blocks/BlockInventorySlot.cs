/*
 * A UI inventory slot that shows one block type's sprite and count text. It exposes its border
 * toggle and canvas for a carousel. Each click is reported as the slot's current optional block
 * type.
 */
using com.beltelor.TLPLib.Binding;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Blocks {
  public class BlockInventorySlot : MonoBehaviour, ICarouselItem {
    [SerializeField] [NotNull] private Image blockRepresentation;
    [SerializeField] [NotNull] private Text blockCountText;
    [SerializeField] [NotNull] private UIClickForwarder clickForwarder;
    [SerializeField] [NotNull] private ToggleBinding _border;
    /// <summary>
    /// None until setBlockType is called, so a click on an unassigned slot emits None.
    /// </summary>
    public Option<BlockType> type { get; private set; } = Option<BlockType>.None;
    
    [SerializeField] [NotNull] private Canvas _canvas;
    private IObservable<Option<BlockType>> __clickedOn;
    /// <summary>
    /// Built lazily on first access and then reused. The map reads type when the click happens, so
    /// a later setBlockType is reflected in later clicks.
    /// </summary>
    public IObservable<Option<BlockType>> clickedOn => __clickedOn ?? (__clickedOn = clickForwarder.onClick.map(_ => type));
    GameObject ICarouselItem.gameObject => gameObject; // gameObject isn't final on Component

    public void setBlockAmount(uint blockAmount) { 
      blockCountText.text = blockAmount.ToString();
    }

    public void setFullInventoryText() { 
      blockCountText.text = "max";
    }

    public void setBlockType(BlockType type) {
      this.type = type.some();
      
      // The text color changes only when the block type has a mineable value; otherwise the
      // previous color stays.
      foreach (var mineable in type.mineable.value) {
        blockCountText.color = mineable.color;
      }

      blockRepresentation.sprite = type.UIRepresentation;
      blockRepresentation.preserveAspect = true;
    }

    public ToggleBinding border => _border;
    public Canvas canvas => _canvas;
  }
}
