/*
 * Gives several screen events their constructors and their text forms. Each constructor copies its
 * arguments into the event's fields as they are given. Each ToString writes the type name followed
 * by its fields in parentheses, as name: value pairs.
 */
using Assets.Code.Models;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using Assets.Code.Screens.enums;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;

namespace Assets.Code.Screens.Events {
  // Members the record attributes on these events ask for.

  public partial class ScreenEventFinishedFkrLevel {
    /// <summary>
    /// For example, if levelData prints as X, this gives ScreenEventFinishedFkrLevel(levelData: X);
    /// the three finished-level events below follow the same pattern.
    /// </summary>
    public override string ToString() => $"{nameof(ScreenEventFinishedFkrLevel)}({nameof(levelData)}: {levelData})";
  }

  public partial class ScreenEventFinishedRcLevel {
    public override string ToString() => $"{nameof(ScreenEventFinishedRcLevel)}({nameof(levelData)}: {levelData})";
  }

  public partial class ScreenEventFinishedSolvoNorLevel {
    public override string ToString() => $"{nameof(ScreenEventFinishedSolvoNorLevel)}({nameof(levelData)}: {levelData})";
  }

  public partial class ScreenEventFinishedAdvancedLevel {
    public override string ToString() => $"{nameof(ScreenEventFinishedAdvancedLevel)}({nameof(levelData)}: {levelData})";
  }

  public partial class ScreenEventOpenUrl {
    public ScreenEventOpenUrl(string url, string callSource) {
      this.url = url;
      this.callSource = callSource;
    }

    /// <summary>
    /// Both fields are printed in the same order as the constructor's parameters, separated by a
    /// comma.
    /// </summary>
    public override string ToString() =>
      $"{nameof(ScreenEventOpenUrl)}({nameof(url)}: {url}, {nameof(callSource)}: {callSource})";
  }

  public partial class ScreenEventMoreGamesClicked {
    public ScreenEventMoreGamesClicked(IUsableScreen<ScreensEnum> fromScreen, Option<XPromoGameData> gameToOpen) {
      this.fromScreen = fromScreen;
      this.gameToOpen = gameToOpen;
    }

    public override string ToString() =>
      $"{nameof(ScreenEventMoreGamesClicked)}({nameof(fromScreen)}: {fromScreen}, {nameof(gameToOpen)}: {gameToOpen})";

    public partial struct XPromoGameData {
      /// <summary>
      /// The icon is held as a Future, so this data can be built before the texture exists;
      /// ToString below prints the future itself and does not wait for the texture.
      /// </summary>
      public XPromoGameData(XPromoGridButtonStatefulSettings settings, Future<Texture2D> iconF) {
        this.settings = settings;
        this.iconF = iconF;
      }

      public override string ToString() => $"{nameof(XPromoGameData)}({nameof(settings)}: {settings}, {nameof(iconF)}: {iconF})";
    }
  }
}
