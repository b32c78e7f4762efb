/*
 * Shows one pony item as an icon button. Setting item draws the item's atlas region with its two
 * colors and material, scaled by its icon scale, while other calls toggle the equipped marker, the
 * free or premium lock badges and a sparkle effect. Clearing item blanks the icon and hides both
 * lock badges.
 */
using Assets.Code.Screens;
using static Assets.Code.Screens.PonyCustomizeScreen;
using Assets.Code.Spine;
using UnityEngine;

namespace Assets.Code.Pony {
  public class PonyItemButton : MonoBehaviour {
    public enum LockType { UNLOCKED, GET_FREE, GET_PREMIUM }

    public SpineAtlasRenderer atlasRenderer;
    public GameObject equippedImage;
    public GameObject getFreeImage;
    public GameObject getPremiumImage;
    public ParticleSystem sparkles;

    private ItemWithColor _item;

    public ItemWithColor item {
      get { return _item; }
      set {
        _item = value;
        if (_item == null) {
          atlasRenderer.setAtlasRegion(string.Empty);
          setLockType(LockType.UNLOCKED);
        } else {
          atlasRenderer.setAtlasRegion(_item.item.atlasRegion);
          atlasRenderer.set2Colors(_item.colorData.colorDark, _item.colorData.colorLight);
          atlasRenderer.setMaterialPrototype(_item.colorData.material);

          // Base factor 20 times iconScale: an iconScale of 0.5 gives a local scale of 10 on every
          // axis.
          atlasRenderer.transform.localScale = Vector3.one * 20f * _item.item.iconScale;
        }
      }
    }

    public void setEquipped(bool equiped) {
      equippedImage.SetActive(equiped);
    }

    public void setLockType(LockType lockType) {
      getFreeImage.SetActive(lockType == LockType.GET_FREE);
      getPremiumImage.SetActive(lockType == LockType.GET_PREMIUM);
    }

    public void sparkle() {
      if (sparkles) sparkles.Play();
    }
  }
}
