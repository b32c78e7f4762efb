/*
 * Level-start event that reuses the base's level parameters and adds a Google Analytics form with
 * action "Started" and the level label.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;

namespace Assets.Code.Init {
  public class AE_LevelStarted : AE_LevelEvent, IConvertableToGAEvent {
    public override string eventName { get { return "level_started"; } }

    public AE_LevelStarted(string levelLabel) : base(levelLabel) {}

    public GAEvent toGA() {
      return new GAEvent(eventName, "Started", levelLabel);
    }
  }
}
