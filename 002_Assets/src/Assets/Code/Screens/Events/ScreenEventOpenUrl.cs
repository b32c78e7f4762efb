/*
 * Screen event for a button click asking to open url, tagged with its callSource.
 */
using GenerationAttributes;

namespace Assets.Code.Screens.Events {
    [Record]
    public partial class ScreenEventOpenUrl : ScreenEventSimpleButtonClicked {
        public readonly string url;
        // Who has triggered this open.
        public readonly string callSource;
    }
}
