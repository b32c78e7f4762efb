/*
 * Turns forwarded UI clicks into a stream of this component's color.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  public class ClickableColor : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder forwarder;
    [SerializeField] Color _color = Color.white;

    public Color color => _color;

    IObservable<Color> __colorClicked;
    /// <summary>
    /// Built on first read and reused afterwards; each click emits the color held at click time.
    /// </summary>
    public IObservable<Color> colorClicked => __colorClicked ?? (__colorClicked = forwarder.onClick.map(_ => color));
  }
}
