using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.unity_serialization {
  /// <summary>
  /// An <see cref="Option{A}"/> that Unity can serialize: a flag and a value. Unity cannot
  /// serialize open generic types, so fields use a closed subclass (UnityOptionFloat, ...).
  /// </summary>
  [Serializable]
  public abstract class UnityOption<A> : Ref<Option<A>> {
    [SerializeField] bool _isSome;
    [SerializeField] A _value;

    protected UnityOption() { }
    protected UnityOption(Option<A> value) {
      _isSome = value.isSome;
      _value = value.isSome ? value.__unsafeGetValue : default(A);
    }

    public bool isSome => _isSome;
    public bool isNone => !_isSome;
    public A __unsafeGetValue => _value;
    public Option<A> value {
      get => _isSome ? F.some(_value) : Option<A>.None;
      set {
        _isSome = value.isSome;
        _value = value.isSome ? value.__unsafeGetValue : default(A);
      }
    }

    /// <summary>The value once if set, else nothing (for foreach).</summary>
    public IEnumerator<A> GetEnumerator() => value.GetEnumerator();

    /// <summary>A field the engine has not filled in yet holds None.</summary>
    public static implicit operator Option<A>(UnityOption<A> o) => o == null ? Option<A>.None : o.value;

    public override string ToString() => value.ToString();
  }

  [Serializable] public class UnityOptionGameObject : UnityOption<GameObject> {
  }
  [Serializable] public class UnityOptionTransform : UnityOption<Transform> {
  }
  [Serializable] public class UnityOptionRigidbody2D : UnityOption<Rigidbody2D> {
  }
  [Serializable] public class UnityOptionText : UnityOption<UnityEngine.UI.Text> {
  }
  [Serializable] public class UnityOptionFloat : UnityOption<float> {
  }
  [Serializable] public class UnityOptionUInt : UnityOption<uint> {
    public UnityOptionUInt(Option<uint> value) : base(value) { }
  }
  [Serializable] public class UnityOptionULong : UnityOption<ulong> {
  }
  [Serializable] public class UnityOptionUIntArray : UnityOption<uint[]> {
  }
  [Serializable] public class UnityOptionVector2 : UnityOption<Vector2> {
  }
  [Serializable] public class UnityOptionLayerMask : UnityOption<LayerMask> {
  }
  [Serializable] public class UnityOptionDuration : UnityOption<Data.Duration> {
  }
  [Serializable] public class UnityOptionTag : UnityOption<UnityTag> {
  }

  /// <summary>A tag name (as set in the project's tag list), for inspector fields.</summary>
  [Serializable]
  public struct UnityTag {
    [SerializeField] string _value;
    public string value => _value;
    public override string ToString() => $"{nameof(UnityTag)}({_value})";
  }
}
