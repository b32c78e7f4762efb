/*
 * Lets the inspector choose an easing curve. The enum member is what gets serialized, and the ease
 * property turns the stored member into the matching shared curve from Eases each time it is read.
 */
using System;
using UnityEngine;

namespace com.beltelor.TLPLib.Tween.fun_tween.serialization.eases {
  public enum SimpleSerializedEase : byte {
    Linear, QuadIn, QuadOut, QuadInOut, CubicIn, CubicOut, QuartIn, QuartOut, SineIn, SineOut, SineInOut,
    CircularIn, CircularOut, ExpoIn, ExpoOut, ExpoInOut, BackIn, BackOut, ElasticOut, BounceIn, BounceOut,
    /// <summary>
    /// Default has the same value as Linear, so a new or zeroed field means linear.
    /// </summary>
    Default = Linear
  }

  /// <summary>An <see cref="Ease"/> picked in the inspector.</summary>
  [Serializable]
  public class SerializedEase {
    /// <summary>
    /// Unity stores an enum by its number, so inserting a member before others changes which curve
    /// already saved data picks.
    /// </summary>
    [SerializeField] SimpleSerializedEase _simple;

    public SerializedEase(SimpleSerializedEase simple) { _simple = simple; }

    public Ease ease {
      get {
        // Linear has no case of its own. It, and any stored number that is not a member, falls to
        // the default branch and yields the linear curve.
        switch (_simple) {
          case SimpleSerializedEase.QuadIn: return Eases.quadIn;
          case SimpleSerializedEase.QuadOut: return Eases.quadOut;
          case SimpleSerializedEase.QuadInOut: return Eases.quadInOut;
          case SimpleSerializedEase.CubicIn: return Eases.cubicIn;
          case SimpleSerializedEase.CubicOut: return Eases.cubicOut;
          case SimpleSerializedEase.QuartIn: return Eases.quartIn;
          case SimpleSerializedEase.QuartOut: return Eases.quartOut;
          case SimpleSerializedEase.SineIn: return Eases.sineIn;
          case SimpleSerializedEase.SineOut: return Eases.sineOut;
          case SimpleSerializedEase.SineInOut: return Eases.sineInOut;
          case SimpleSerializedEase.CircularIn: return Eases.circularIn;
          case SimpleSerializedEase.CircularOut: return Eases.circularOut;
          case SimpleSerializedEase.ExpoIn: return Eases.expoIn;
          case SimpleSerializedEase.ExpoOut: return Eases.expoOut;
          case SimpleSerializedEase.ExpoInOut: return Eases.expoInOut;
          case SimpleSerializedEase.BackIn: return Eases.backIn;
          case SimpleSerializedEase.BackOut: return Eases.backOut;
          case SimpleSerializedEase.ElasticOut: return Eases.elasticOut;
          case SimpleSerializedEase.BounceIn: return Eases.bounceIn;
          case SimpleSerializedEase.BounceOut: return Eases.bounceOut;
          default: return Eases.linear;
        }
      }
    }

    /// <summary>
    /// Shows the stored member's name, not the curve.
    /// </summary>
    public override string ToString() => _simple.ToString();
  }
}
