using System;

namespace com.beltelor.TLPLib.Functional {
  /// <summary>The type with one value: what a function returns when it returns nothing.</summary>
  public struct Unit : IEquatable<Unit> {
    public static readonly Unit instance = new Unit();

    public bool Equals(Unit other) => true;
    public override bool Equals(object obj) => obj is Unit;
    public override int GetHashCode() => 0;
    public override string ToString() => "()";
  }
}
