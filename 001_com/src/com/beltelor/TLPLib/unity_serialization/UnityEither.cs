using System;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.unity_serialization {
  /// <summary>
  /// An <see cref="Either{A,B}"/> that Unity can serialize: which side is held, and both sides'
  /// fields (only the held one is used). Fields use a closed subclass.
  /// </summary>
  [Serializable]
  public abstract class UnityEither<A, B> {
    [SerializeField] bool _isA;
    [SerializeField] A _a;
    [SerializeField] B _b;

    protected UnityEither() { }
    protected UnityEither(Either<A, B> either) {
      _isA = either.isLeft;
      if (_isA) _a = either.__unsafeGetLeft;
      else _b = either.__unsafeGetRight;
    }

    /// <summary>Inspector label of the A side.</summary>
    protected virtual AdvancedInspector.Description isADescription { get; } =
      new AdvancedInspector.Description("Is " + typeof(A).Name);

    public Either<A, B> value => _isA ? Either<A, B>.Left(_a) : Either<A, B>.Right(_b);

    public override string ToString() => value.ToString();
  }
}
