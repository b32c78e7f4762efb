/*
 * Chains tweeners into one DOTween sequence by appending each in enumeration order.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace com.beltelor.ObroVia.Utils {
  public static class DOTweenUtils {
    public static Sequence sequence(this IEnumerable<Tweener> tweeners) {
      // An empty input yields an empty sequence.
      return tweeners.Aggregate(DOTween.Sequence(), (s, t) => s.Append(t));
    }
  }
}
