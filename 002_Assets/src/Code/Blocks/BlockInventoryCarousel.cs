/*
 * A carousel of inventory slots that exposes its serialized main-item click forwarder as
 * read-only.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.ui;
using UnityEngine;

namespace Code.Blocks {
    public class BlockInventoryCarousel : Carousel<BlockInventorySlot> {
        [SerializeField] private UIClickForwarder _mainItem;
        public UIClickForwarder mainItem => _mainItem;
    }
}
