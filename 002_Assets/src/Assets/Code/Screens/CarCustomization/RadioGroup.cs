using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.dispose;

namespace Assets.Code.Screens.CarCustomization {
  /// <summary>
  /// Tab buttons of which one is on at a time: all are shown, a click turns the clicked one on, the
  /// others off, and runs the clicked one's action. Clicking the one that is on does nothing.
  /// </summary>
  public class RadioGroup : IDisposable {
    readonly ImmutableList<AnimatedToggleBinding.Init> elements;
    readonly DisposableTracker tracker = new DisposableTracker();
    AnimatedToggleBinding.Init selected;

    public RadioGroup(IEnumerable<AnimatedToggleBinding.Init> elements, AnimatedToggleBinding.Init initial) {
      this.elements = elements.ToImmutableList();
      foreach (var element in this.elements) {
        var e = element;
        e.show();
        e.onClick.subscribe(tracker, _ => { if (e != selected) select(e); });
      }
      select(initial);
    }

    void select(AnimatedToggleBinding.Init element) {
      selected = element;
      foreach (var e in elements) e.setSelected(e == element);
      element.onSelected();
    }

    public void Dispose() => tracker.Dispose();
  }
}
