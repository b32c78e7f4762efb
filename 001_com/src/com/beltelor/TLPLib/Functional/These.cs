namespace com.beltelor.TLPLib.Functional {
  /// <summary>This (A), That (B), or both.</summary>
  public readonly struct These<A, B> {
    readonly A _thisValue;
    readonly B _thatValue;
    readonly bool hasThis, hasThat;

    public These(A thisValue) { _thisValue = thisValue; _thatValue = default; hasThis = true; hasThat = false; }
    public These(B thatValue) { _thisValue = default; _thatValue = thatValue; hasThis = false; hasThat = true; }
    public These(A thisValue, B thatValue) {
      _thisValue = thisValue; _thatValue = thatValue; hasThis = true; hasThat = true;
    }

    public Option<A> thisValue => hasThis ? new Option<A>(_thisValue) : Option<A>.None;
    public Option<B> thatValue => hasThat ? new Option<B>(_thatValue) : Option<B>.None;

    public override string ToString() =>
      hasThis && hasThat ? $"Both({_thisValue}, {_thatValue})" : hasThis ? $"This({_thisValue})" : $"That({_thatValue})";
  }
}
