/*
 * Maps screen types to fixed sorted sets of screen tags and looks them up either by a screen's
 * screenType or by the type directly.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.TLPLib.Extensions;

namespace Assets.Code.Screens {
  public static class ScreenTags {
    /// <summary>
    /// Only four screen types appear here, and BuyBox gets the enum's default value rather than
    /// navigateBack.
    /// </summary>
    static readonly Dictionary<ScreensEnum, ImmutableSortedSet<ScreenTag>> tags =
      new Dictionary<ScreensEnum, ImmutableSortedSet<ScreenTag>> {
        {ScreensEnum.Start, ImmutableSortedSet.Create(ScreenTag.navigateBack)},
        {ScreensEnum.LevelSelect, ImmutableSortedSet.Create(ScreenTag.navigateBack)},
        {ScreensEnum.MiniGames, ImmutableSortedSet.Create(ScreenTag.navigateBack)},
        {ScreensEnum.BuyBox, ImmutableSortedSet.Create(default(ScreenTag))},
      };

    public static ImmutableSortedSet<ScreenTag> tagsFor(IUsableScreen<ScreensEnum> screen) =>
      tagsFor(screen.screenType);

    /// <summary>
    /// A type missing from the table, such as PuzzleSolve, yields the empty set instead of failing.
    /// </summary>
    public static ImmutableSortedSet<ScreenTag> tagsFor(ScreensEnum screen) =>
      tags.getOrElse(screen, ImmutableSortedSet<ScreenTag>.Empty);
  }
}
