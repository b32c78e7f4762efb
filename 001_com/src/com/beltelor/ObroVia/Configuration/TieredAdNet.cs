/*
 * Holds eight values of one type in fixed slots _1 to _8, and map builds a new holder by passing
 * each value and its zero-based slot index to a function. The static TieredAdNet.a factory lets
 * the type argument be inferred from the values.
 */
using com.beltelor.TLPLib.Extensions;

namespace com.beltelor.ObroVia.Configuration {
  public class TieredAdNet<A> {
    public readonly A _1;
    public readonly A _2;
    public readonly A _3;
    public readonly A _4;
    public readonly A _5;
    public readonly A _6;
    public readonly A _7;
    public readonly A _8;

    public TieredAdNet(A _1, A _2, A _3, A _4, A _5, A _6, A _7, A _8) {
      this._1 = _1;
      this._2 = _2;
      this._3 = _3;
      this._4 = _4;
      this._5 = _5;
      this._6 = _6;
      this._7 = _7;
      this._8 = _8;
    }

    public TieredAdNet<B> map<B>(Fn<A, int, B> mapper) {
      // Arguments are evaluated left to right, so mapper sees _1 with 0 first and _8 with 7 last,
      // and slot _3, for instance, gets index 2.
      return TieredAdNet.a(mapper.Invoke(this._1, 0), mapper.Invoke(this._2, 1), mapper.Invoke(this._3, 2), mapper.Invoke(this._4, 3), mapper.Invoke(this._5, 4), mapper.Invoke(this._6, 5), mapper.Invoke(this._7, 6), mapper.Invoke(this._8, 7));
    }

    public override string ToString() {
      return "TieredAdNet[" + $"{nameof(this._1)}: {this._1}, " + $"{nameof(this._2)}: {this._2}, " + $"{nameof(this._3)}: {this._3}, " + $"{nameof(this._4)}: {this._4}, " + $"{nameof(this._5)}: {this._5}, " + $"{nameof(this._6)}: {this._6}, " + $"{nameof(this._7)}: {this._7}, " + $"{nameof(this._8)}: {this._8}" + "]";
    }
  }

  public static class TieredAdNet {
    public static TieredAdNet<A> a<A>(A _1, A _2, A _3, A _4, A _5, A _6, A _7, A _8) {
      return new TieredAdNet<A>(_1, _2, _3, _4, _5, _6, _7, _8);
    }
  }
}
