using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Triggers {
  /// <summary>A speech bubble: the text it shows and the animation that pops it up.</summary>
  public class TextBubbleBinding : MonoBehaviour {
    [SerializeField, NotNull] Text _text;
    [SerializeField, NotNull] DOTweenAnimation _popupAnim;

    public Text text => _text;
    public DOTweenAnimation popupAnim => _popupAnim;
  }
}
