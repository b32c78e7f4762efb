/*
 * Holds the layout settings for a car selection carousel, plus the nested pricing model for
 * unlocking new cars. The settings cover item scales for the selected page, its neighbours and all
 * other pages, the spacing between pages, items per page and wrap-around. The struct is
 * Serializable and its fields are public and writable, so a serializer can fill it as well as the
 * constructor, which copies each argument unchanged.
 */
using System;

#pragma warning disable 660, 661
namespace Assets.Code.Configuration {
  [Serializable]
  public struct CarSelectCfg {
    public bool wrapCarouselAround;
    public float selectedPageItemsScale;
    public float adjacentToSelectedPageItemsScale;
    public float otherPagesItemsScale;
    /// <summary>
    /// This spacing applies only between the selected page and the pages next to it;
    /// spaceBetweenOtherPages covers every other gap.
    /// </summary>
    public int spaceBetweenSelectedAndAdjacentPages;
    public int spaceBetweenOtherPages;
    /// <summary>
    /// Unsigned, so it cannot be negative, but nothing here rejects zero.
    /// </summary>
    public uint itemsPerPage;
    /// <summary>
    /// Being a struct, the model is stored by value and copied along with this config.
    /// </summary>
    public NewCarUnlockingModelCfg newCarUnlockingModel;

    public CarSelectCfg(
      bool wrapCarouselAround, float selectedPageItemsScale, float adjacentToSelectedPageItemsScale,
      float otherPagesItemsScale, int spaceBetweenSelectedAndAdjacentPages, int spaceBetweenOtherPages,
      uint itemsPerPage, NewCarUnlockingModelCfg newCarUnlockingModel
    ) {
      this.wrapCarouselAround = wrapCarouselAround;
      this.selectedPageItemsScale = selectedPageItemsScale;
      this.adjacentToSelectedPageItemsScale = adjacentToSelectedPageItemsScale;
      this.otherPagesItemsScale = otherPagesItemsScale;
      this.spaceBetweenSelectedAndAdjacentPages = spaceBetweenSelectedAndAdjacentPages;
      this.spaceBetweenOtherPages = spaceBetweenOtherPages;
      this.itemsPerPage = itemsPerPage;
      this.newCarUnlockingModel = newCarUnlockingModel;
    }

    public override string ToString() {
      return
        "CarSelectCfg[" +
        "itemsPerPage: " + itemsPerPage + ", " +
        "spaceBetweenSelectedAndAdjacentPages: " + spaceBetweenSelectedAndAdjacentPages + ", " +
        "spaceBetweenOtherPages: " + spaceBetweenOtherPages + ", " +
        "selectedPageItemsScale: " + selectedPageItemsScale + ", " +
        "adjacentToSelectedPageItemsScale: " + adjacentToSelectedPageItemsScale + ", " +
        "otherPagesItemsScale: " + otherPagesItemsScale + ", " +
        "wrapCarouselAround: " + wrapCarouselAround + ", " +
        "newCarUnlockingModel: " + newCarUnlockingModel + ", " +
        "]";
    }
  }
}
#pragma warning restore 660, 661
