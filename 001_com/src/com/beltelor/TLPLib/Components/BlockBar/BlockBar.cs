using System;
using com.beltelor.TLPLib.Components.gradient;
using UnityEngine;

namespace com.beltelor.TLPLib.Components.BlockBar {
  /// <summary>A bar made of blocks, of which the first ones are shown as enabled.</summary>
  public class BlockBar<A> : MonoBehaviour where A : Component {
    [SerializeField] A[] _elements = new A[0];

    public A[] elements => _elements;
    public int elementCount => _elements.Length;

    public class Init : IDisposable {
      readonly BlockBar<A> backing;
      readonly Action<A, bool> setActive;

      public int enabledCount { get; private set; }

      /// <param name="setActive">Shows a block as enabled (true) or disabled.</param>
      public Init(BlockBar<A> backing, Action<A, bool> setActive) {
        this.backing = backing;
        this.setActive = setActive;
      }

      /// <summary>Enables the first count blocks and disables the rest.</summary>
      public void setEnabledCount(int count) {
        enabledCount = Mathf.Clamp(count, 0, backing._elements.Length);
        for (var i = 0; i < backing._elements.Length; i++) setActive(backing._elements[i], i < enabledCount);
      }

      public virtual void Dispose() { }
    }
  }

  /// <summary>A block bar of gradient blocks that shows a fraction as the share of blocks shown.</summary>
  public class GradientSimpleBlockBar : BlockBar<GradientSimple> {
    public new class Init : BlockBar<GradientSimple>.Init {
      readonly GradientSimpleBlockBar backing;

      public Init(GradientSimpleBlockBar backing) : base(backing, (el, active) => el.gameObject.SetActive(active)) {
        this.backing = backing;
      }

      /// <summary>0 shows no block, 1 all of them.</summary>
      public void setProgress(float progress) =>
        setEnabledCount(Mathf.RoundToInt(Mathf.Clamp01(progress) * backing.elements.Length));
    }
  }
}
