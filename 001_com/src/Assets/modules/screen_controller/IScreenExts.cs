/*
 * Extension helpers for screens: one builds the name used for analytics, the other checks a
 * screen's type against a collection.
 */
using System.Linq;
using com.beltelor.TLPLib.Extensions;
using System.Collections.Generic;
using System;
using com.beltelor.TLPLib.Attributes;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.modules.screen_controller {
  public static class IScreenExts {
    /// <summary>
    /// Combines the base screen name with the suffix, with a space as the separator.
    /// </summary>
    public static string analyticsScreenName(this IScreen screen) {
      return screen.baseScreenName.joinOpt(screen.nameSuffix, " ");
    }
    
    public static bool isScreenNameInList<ScreenType, C>(
      this IScreen<ScreenType> screen, C list
    ) where C : IEnumerable<ScreenType> {
      // Contains uses ScreenType's default equality.
      return list.Contains(screen.screenType);
    }
  }
}
