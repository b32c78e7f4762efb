using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A point on a whole-number grid.</summary>
  [Serializable]
  public struct Point2D : IEquatable<Point2D> {
    public int x, y;

    public Point2D(int x, int y) {
      this.x = x;
      this.y = y;
    }

    /// <summary>The points at most radius steps away on each axis, without this one.</summary>
    public IEnumerable<Point2D> around(uint radius) {
      var r = (int) radius;
      for (var dy = -r; dy <= r; dy++)
        for (var dx = -r; dx <= r; dx++)
          if (dx != 0 || dy != 0) yield return new Point2D(x + dx, y + dy);
    }

    public static Point2D operator +(Point2D a, Point2D b) => new Point2D(a.x + b.x, a.y + b.y);
    public static bool operator ==(Point2D a, Point2D b) => a.Equals(b);
    public static bool operator !=(Point2D a, Point2D b) => !a.Equals(b);

    public bool Equals(Point2D other) => x == other.x && y == other.y;
    public override bool Equals(object obj) => obj is Point2D other && Equals(other);
    public override int GetHashCode() => x * 397 ^ y;
    public override string ToString() => $"({x}, {y})";
  }

  /// <summary>A fraction of a whole, 0 to 1.</summary>
  [Serializable]
  public struct Percentage {
    [SerializeField] float _value;

    public Percentage(float value) { _value = Mathf.Clamp01(value); }

    public float value => _value;
    public override string ToString() => $"{_value * 100}%";
  }

  /// <summary>A position on the screen, in pixels.</summary>
  public struct ScreenPosition : IEquatable<ScreenPosition> {
    public readonly Vector2 position;

    public ScreenPosition(Vector2 position) { this.position = position; }

    public bool Equals(ScreenPosition other) => position.Equals(other.position);
    public override bool Equals(object obj) => obj is ScreenPosition other && Equals(other);
    public override int GetHashCode() => position.GetHashCode();
    public override string ToString() => $"{nameof(ScreenPosition)}({position})";
  }

  /// <summary>An error message.</summary>
  public struct ErrorMsg : IEquatable<ErrorMsg> {
    public readonly string s;

    public ErrorMsg(string s) { this.s = s; }

    /// <summary>With logError, also logged as an error now, with the context object.</summary>
    public ErrorMsg(string s, UnityEngine.Object context, bool logError = false) {
      this.s = s;
      if (logError) Logger.ILogExts.error(Logger.Log.d, s, context);
    }

    public bool Equals(ErrorMsg other) => s == other.s;
    public override bool Equals(object obj) => obj is ErrorMsg other && Equals(other);
    public override int GetHashCode() => s != null ? s.GetHashCode() : 0;
    public override string ToString() => $"{nameof(ErrorMsg)}({s})";
  }

  /// <summary>A mutable box for a value.</summary>
  public interface Ref<A> : Val<A> {
    new A value { get; set; }
  }

  /// <summary>Something that gives a value.</summary>
  public interface Val<out A> {
    A value { get; }
  }

  public sealed class SimpleRef<A> : Ref<A> {
    public A value { get; set; }
    public SimpleRef(A value) { this.value = value; }
    public override string ToString() => $"{nameof(Ref)}({value})";
  }

  public static class Ref {
    public static Ref<A> a<A>(A value) => new SimpleRef<A>(value);
  }

  public static class RefExts {
    public static void clear<A>(this Ref<System.Collections.Immutable.ImmutableHashSet<A>> r) =>
      r.value = System.Collections.Immutable.ImmutableHashSet<A>.Empty;
  }

  /// <summary>A prefab kept by the component that marks it.</summary>
  [Serializable]
  public class TagPrefab<A> where A : UnityEngine.Object {
    [SerializeField] A _prefab;

    public TagPrefab() {}
    public TagPrefab(A prefab) { _prefab = prefab; }

    public A prefab => _prefab;
  }

  public static class TagPrefab {
    public static TagPrefab<A> a<A>(A prefab) where A : UnityEngine.Object => new TagPrefab<A>(prefab);
  }

  /// <summary>The instances of a type that are active now: they tell it when they get enabled and
  /// disabled.</summary>
  public class ActiveInstanceTracker<A> {
    readonly HashSet<A> _active = new HashSet<A>();
    readonly List<Tpl<Act<A>, Act<A>>> listeners = new List<Tpl<Act<A>, Act<A>>>();

    public IReadOnlyCollection<A> active => _active;

    public void onEnable(A a) {
      if (!_active.Add(a)) return;
      foreach (var l in listeners.ToArray()) l._1(a);
    }

    public void onDisable(A a) {
      if (!_active.Remove(a)) return;
      foreach (var l in listeners.ToArray()) l._2?.Invoke(a);
    }

    /// <summary>Calls runOnEnabled for every active instance now and for every one enabled later,
    /// runOnDisabled for every one disabled, until the tracker disposes of it.</summary>
    public void track(dispose.IDisposableTracker tracker, Act<A> runOnEnabled, Act<A> runOnDisabled = null) {
      var listener = F.t(runOnEnabled, runOnDisabled);
      listeners.Add(listener);
      tracker.track(new Reactive.Subscription(() => listeners.Remove(listener)));
      foreach (var a in new List<A>(_active)) runOnEnabled(a);
    }
  }
}
