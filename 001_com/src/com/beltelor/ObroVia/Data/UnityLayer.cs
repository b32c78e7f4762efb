/*
 * Pairs a layer name with its index, precomputes a one-bit mask, and converts implicitly to the
 * index.
 */
namespace com.beltelor.ObroVia.Data {
  public struct UnityLayer {
    public readonly string name;
    public readonly int index;
    public readonly int mask;

    public UnityLayer(string name, int index) {
      this.name = name;
      this.index = index;
      // Index 3 gives mask 8.
      mask = 1 << index;
    }

    public static implicit operator int(UnityLayer layer) => layer.index;
  }
}
