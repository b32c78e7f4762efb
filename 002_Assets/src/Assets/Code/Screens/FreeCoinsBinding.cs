/*
 * Holds the coin text and image of a free-coins view, exposed as read-only properties.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class FreeCoinsBinding : MonoBehaviour {
    [SerializeField, NotNull] private Text _coinText;
    [SerializeField, NotNull] private Image _image;

    public Text coinText { get { return _coinText; } }
    public Image image { get { return _image; } }
  }
}
