// Stand-in for Smooth.Foundation's comparers (Smooth.Collections): the default equality comparer of
// a type, handed on to .NET's.
using System.Collections.Generic;

namespace Smooth.Collections {
  public static class EqComparer<T> {
    public static readonly IEqualityComparer<T> Default = EqualityComparer<T>.Default;
  }
}
