/*
 * Converts an ad event to the lowercase label used when reporting it: shown, clicked or closed.
 */
using System;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;
using static com.beltelor.TLPLib.Functional.F;

namespace com.beltelor.ObroVia.AdNetworks {
  public static class AdEvent_ {
    public static string asStr(this AdEvent evt) {
      switch (evt) {
        case AdEvent.Shown: return "shown";
        case AdEvent.Clicked: return "clicked";
        case AdEvent.Closed: return "closed";
        // Any other value, such as an undefined integer cast to AdEvent, throws rather than
        // yielding a label.
        default: throw new ArgumentOutOfRangeException(nameof(evt), evt, null);
      }
    }
  }
}
