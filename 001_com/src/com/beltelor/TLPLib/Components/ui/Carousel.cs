using System.Collections.Generic;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Components.Swiping;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.TLPLib.Components.ui {
  public interface ICarouselItem {
    GameObject gameObject { get; }
  }

  /// <summary>A plain game object as a carousel page.</summary>
  public struct CarouselGameObject : ICarouselItem {
    public GameObject gameObject { get; }
    public CarouselGameObject(GameObject gameObject) { this.gameObject = gameObject; }
    public static implicit operator CarouselGameObject(GameObject gameObject) => new CarouselGameObject(gameObject);
  }

  /// <summary>
  /// Pages laid out in a row with the selected one in the middle. The selected page, its
  /// neighbours and the pages further away each get their own spacing and scale. Changing the
  /// page moves the row smoothly unless it is set instantly.
  /// </summary>
  public class Carousel<A> : MonoBehaviour, IMB_Update where A : ICarouselItem {
    public float
      SpaceBetweenSelectedAndAdjacentPages = 300,
      SpaceBetweenOtherPages = 300,
      SelectedPageItemsScale = 1,
      AdjacentToSelectedPageItemsScale = 1,
      OtherPagesItemsScale = 1;
    /// <summary>Going past the last page leads to the first one and the other way round.</summary>
    public bool wrapCarouselAround;
    /// <summary>Pages further than this from the middle are deactivated.</summary>
    public Option<float> disableDistantElements = Option<float>.None;
    [SerializeField] float _moveSpeedPagesPerSecond = 5;

    readonly List<A> elements = new List<A>();
    readonly IRxRef<int> _page = RxRef.a(0);
    readonly Subject<Unit> _movementComplete = new Subject<Unit>();
    /// <summary>The page shown in the middle, as a fraction while moving.</summary>
    float currentPosition;

    public IRxVal<int> page => _page;
    public IObservable<Unit> movementComplete => _movementComplete;
    public int elementsCount => elements.Count;
    public bool isMoving => System.Math.Abs(currentPosition - _page.value) > 0.001f;

    /// <summary>Changes the pages; without animate the row jumps to the selected page.</summary>
    public void editElements(System.Action<List<A>> edit, bool animate = true) {
      edit(elements);
      if (_page.value >= elements.Count) _page.value = System.Math.Max(0, elements.Count - 1);
      if (!animate) currentPosition = _page.value;
      forceUpdate();
    }

    int clampPage(int index) {
      if (elements.Count == 0) return 0;
      if (wrapCarouselAround) return ((index % elements.Count) + elements.Count) % elements.Count;
      return Mathf.Clamp(index, 0, elements.Count - 1);
    }

    public void setPageAnimated(int index) => _page.value = clampPage(index);

    public void setPageInstantly(int index) {
      _page.value = clampPage(index);
      currentPosition = _page.value;
      forceUpdate();
    }

    public void nextPage() => setPageAnimated(_page.value + 1);
    public void prevPage() => setPageAnimated(_page.value - 1);

    /// <summary>Swiping left brings the next page, swiping right the previous one.</summary>
    public void handleCarouselSwipe(SwipeDirection direction) {
      if (direction == SwipeDirection.Left) nextPage();
      else if (direction == SwipeDirection.Right) prevPage();
    }

    public void Update() {
      if (!isMoving) return;
      var step = _moveSpeedPagesPerSecond * Time.deltaTime;
      var target = (float) _page.value;
      currentPosition = System.Math.Abs(target - currentPosition) <= step
        ? target : currentPosition + System.Math.Sign(target - currentPosition) * step;
      forceUpdate();
      if (!isMoving) _movementComplete.push(F.unit);
    }

    /// <summary>Places and scales every page for the current position.</summary>
    public void forceUpdate() {
      var count = elements.Count;
      for (var i = 0; i < count; i++) {
        var go = elements[i].gameObject;
        if (!go) continue;
        var d = i - currentPosition;
        if (wrapCarouselAround && count > 0) {
          if (d > count / 2f) d -= count;
          else if (d < -count / 2f) d += count;
        }
        var absD = System.Math.Abs(d);
        var x = absD <= 1
          ? d * SpaceBetweenSelectedAndAdjacentPages
          : System.Math.Sign(d) * (SpaceBetweenSelectedAndAdjacentPages + (absD - 1) * SpaceBetweenOtherPages);
        var scale = absD <= 1
          ? Mathf.Lerp(SelectedPageItemsScale, AdjacentToSelectedPageItemsScale, absD)
          : Mathf.Lerp(AdjacentToSelectedPageItemsScale, OtherPagesItemsScale, System.Math.Min(absD - 1, 1));
        var t = go.transform;
        t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
        t.localScale = Vector3.one * scale;
        foreach (var limit in disableDistantElements) go.SetActive(System.Math.Abs(x) <= limit);
      }
    }
  }

  public class Carousel : Carousel<CarouselGameObject> { }
}
