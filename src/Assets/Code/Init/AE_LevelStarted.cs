/*
 * Marks the start of a level. GA gets the action "Started" with the level label, and the Firebase
 * parameters come unchanged from the base class.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;

namespace Assets.Code.Init {
  public class AE_LevelStarted : AE_LevelEvent, IConvertableToGAEvent {
    public override string eventName => "level_started";

    public AE_LevelStarted(string levelLabel) : base(levelLabel) {}

    public GAEvent toGA() => new GAEvent(eventName, "Started", levelLabel);
  }
}
