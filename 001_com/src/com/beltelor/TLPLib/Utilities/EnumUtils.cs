using System;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Utilities {
  public static class EnumUtils {
    /// <summary>Every value the enum defines, in declaration order.</summary>
    public static A[] GetValues<A>() where A : struct => (A[]) Enum.GetValues(typeof(A));

    /// <summary>The value if the enum defines it (a cast from a number may give one it does not).</summary>
    public static Option<A> checkOpt<A>(A a) where A : struct =>
      Enum.IsDefined(typeof(A), a) ? F.some(a) : F.none<A>();
  }
}
