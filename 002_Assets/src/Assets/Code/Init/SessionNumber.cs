/*
 * An equatable value wrapper around an unsigned session count, where a count of 1 marks the first
 * session.
 */
using System;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Init {
  /** Session number. **/
  public struct SessionNumber : IEquatable<SessionNumber> {
    public readonly uint no;

    public SessionNumber(uint no) { this.no = no; }

    /// <summary>
    /// Only the value 1 counts as first; 0 is not first.
    /// </summary>
    public bool isFirst { get { return no == 1; } }

    public override string ToString() {
      return "SessionNumber(no: " + no + ")";
    }

    public bool Equals(SessionNumber other) { return no == other.no; }
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is SessionNumber && Equals((SessionNumber) obj);
    }
    /// <summary>
    /// Zero XOR the value leaves just the bits of no, so equal numbers always hash equally.
    /// </summary>
    public override int GetHashCode() { return unchecked(0 * 397) ^ (int) no; }
    public static bool operator ==(SessionNumber left, SessionNumber right) { return left.Equals(right); }
    public static bool operator !=(SessionNumber left, SessionNumber right) { return !left.Equals(right); }
  }
}
