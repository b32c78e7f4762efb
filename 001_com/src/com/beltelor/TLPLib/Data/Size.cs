/*
 * A width and height pair whose equality compares both fields. Its hash mixes them as width * 397
 * XOR height.
 */
using System;

namespace com.beltelor.TLPLib.Data {
  /// <summary>A width and a height, in whole units (pixels).</summary>
  [Serializable]
  public struct Size : IEquatable<Size> {
    public readonly int width, height;

    public Size(int width, int height) {
      this.width = width;
      this.height = height;
    }

    public bool Equals(Size other) => width == other.width && height == other.height;
    public override bool Equals(object obj) => obj is Size other && Equals(other);
    /// <summary>
    /// Multiplication binds before XOR. For example, Size(1, 2) hashes to 397 ^ 2 = 399.
    /// </summary>
    public override int GetHashCode() => width * 397 ^ height;
    public override string ToString() => $"{nameof(Size)}({width}x{height})";
  }
}
