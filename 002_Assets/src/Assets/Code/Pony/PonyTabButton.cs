using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Pony {
  /// <summary>A tab of the pony customize screen: its icon, and a look for the tab that is open.</summary>
  public class PonyTabButton : MonoBehaviour {
    public Image icon;
    public GameObject activeImage;

    public void setIcon(Sprite sprite) => icon.sprite = sprite;

    public void setActive(bool active) => activeImage.SetActive(active);
  }
}
