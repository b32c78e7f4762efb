/*
 * Screen event raised by a more-games button click. It records the screen it came from and,
 * optionally, one game to open.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using GenerationAttributes;
using Assets.modules.screen_controller;
using Assets.Code.Screens.enums;
using UnityEngine;

namespace Assets.Code.Screens.Events {
    [Record]
    public partial class ScreenEventMoreGamesClicked : ScreenEventSimpleButtonClicked {
        // Screen on which event was fired.
        public readonly IUsableScreen<ScreensEnum> fromScreen;
        /// <summary>
        /// None when the one-argument constructor is used, meaning no specific game was chosen.
        /// </summary>
        public readonly Option<XPromoGameData> gameToOpen;

        public ScreenEventMoreGamesClicked(IUsableScreen<ScreensEnum> fromScreen) : this(fromScreen, Option<XPromoGameData>.None) { }
        /// <summary>
        /// Wraps the game with some(), so both constructors end in the one taking fromScreen and an
        /// Option.
        /// </summary>
        public ScreenEventMoreGamesClicked(IUsableScreen<ScreensEnum> fromScreen, XPromoGameData gameToOpen)
        : this(fromScreen, gameToOpen.some()) { }

        [Record]
        public partial struct XPromoGameData {
            public readonly XPromoGridButtonStatefulSettings settings;
            /// <summary>
            /// A Future, so the event can be raised before the icon texture has loaded.
            /// </summary>
            public readonly Future<Texture2D> iconF;
        }
    }
}
