/*
 * Separator row for a dynamic vertical layout. Init wraps a disposable separator instance, sets
 * its label when it is built, and gives the layout the separator's root RectTransform. Disposing
 * the Init disposes the wrapped instance.
 */
using Smooth.Dispose;
using com.beltelor.TLPLib.Components.ui;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.CarCustomization {
  public class VerticalLayoutSeparator : MonoBehaviour {
    [SerializeField, NotNull] RectTransform baseTransform;
    [SerializeField, NotNull] Text text;

    public class Init : DynamicVerticalLayout.IElementView, System.IDisposable {
      readonly Disposable<VerticalLayoutSeparator> backing;
      
      public Init(Disposable<VerticalLayoutSeparator> backing, string text) {
        this.backing = backing;
        // The label is set only here, because Init offers no way to change it later.
        backing.value.text.text = text;
      }

      public void Dispose() { backing.Dispose(); }

      public RectTransform rectTransform { get { return backing.value.baseTransform; } }
    }
  }
}
