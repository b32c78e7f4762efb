// Stand-in for DOTween (DG.Tweening.Core): the tweener of one value, read through a getter and
// written through a setter, and the getter and setter delegates.
using System;

namespace DG.Tweening.Core {
  public delegate T DOGetter<out T>();
  public delegate void DOSetter<in T>(T pNewValue);

  public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct {
    public T2 startValue, endValue;
    public TPlugOptions plugOptions;
    public DOGetter<T1> getter;
    public DOSetter<T1> setter;

    // How this kind of value is read, added up and placed between start and end.
    internal Func<T1, T2> read;
    internal Func<T2, T2, T2> add;
    internal Func<TweenerCore<T1, T2, TPlugOptions>, float, T1> evaluate;
    internal Action<TweenerCore<T1, T2, TPlugOptions>> prepare;

    bool startSet;

    internal override void startup() {
      if (!startSet) {
        startValue = read(getter());
        if (isRelative) endValue = add(startValue, endValue);
        startSet = true;
      }
      prepare?.Invoke(this);
      startupDone = true;
    }

    internal override void apply(int loopIndex, float position, bool forward, bool fireCallbacks) {
      var fraction = duration <= 0 ? 1 : position / duration;
      if (loopType == LoopType.Yoyo && loopIndex % 2 == 1) fraction = 1 - fraction;
      setter(evaluate(this, ease(fraction)));
    }

    internal override void changeStartValue(object newStartValue) {
      startValue = (T2) newStartValue;
      startSet = true;
    }

    // The target jumps to the end value now and the tween brings it back to where it was.
    internal override void from() {
      var current = read(getter());
      var fromValue = isRelative ? add(current, endValue) : endValue;
      startValue = fromValue;
      endValue = current;
      isRelative = false;
      startSet = true;
      setter(evaluate(this, 0));
    }
  }
}
