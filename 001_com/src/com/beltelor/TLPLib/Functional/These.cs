/*
 * These<A, B> records a this value, a that value or both, with one flag per side. thisValue and
 * thatValue expose each side as an Option. thiz().t<B>() builds a this-only value and lets the
 * that type be given later.
 */
namespace com.beltelor.TLPLib.Functional {
  /// <summary>This (A), That (B), or both.</summary>
  public readonly struct These<A, B> {
    readonly A _thisValue;
    readonly B _thatValue;
    /// <summary>
    /// default(These) has both flags false, and ToString then prints That with the default B.
    /// </summary>
    readonly bool hasThis, hasThat;

    public These(A thisValue) { _thisValue = thisValue; _thatValue = default; hasThis = true; hasThat = false; }
    public These(A thisValue, B thatValue) {
      _thisValue = thisValue; _thatValue = thatValue; hasThis = true; hasThat = true;
    }

    public Option<A> thisValue => hasThis ? new Option<A>(_thisValue) : Option<A>.None;
    public Option<B> thatValue => hasThat ? new Option<B>(_thatValue) : Option<B>.None;

    public override string ToString() =>
      hasThis && hasThat ? $"Both({_thisValue}, {_thatValue})" : hasThis ? $"This({_thisValue})" : $"That({_thatValue})";
  }

  /// <summary>The this side of a These whose that type is named later: <c>a.thiz().t&lt;B&gt;()</c>.</summary>
  public readonly struct TheseThis<A> {
    readonly A value;
    public TheseThis(A value) { this.value = value; }
    public These<A, B> t<B>() => new These<A, B>(value);
  }

  public static class TheseExts {
    public static TheseThis<A> thiz<A>(this A a) => new TheseThis<A>(a);
  }
}
