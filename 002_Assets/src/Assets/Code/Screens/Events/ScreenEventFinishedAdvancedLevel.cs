/*
 * Screen event carrying LevelCompletedAdvancedData for a level that has just finished.
 */
using GenerationAttributes;
using Assets.Code.Models;

namespace Assets.Code.Screens.Events {
    [Record]
    public partial class ScreenEventFinishedAdvancedLevel : ScreenEvent {
        public readonly LevelCompletedAdvancedData levelData;
    }
}
